/*
 * Tests that run GEZEL source through the Badger converter end to end and check the VHDL it
 * writes. Each test builds a Configuration and passes source text to convert. convert parses and
 * verifies the text through model, runs ConversionContext into a fresh temporary folder, reads
 * back every file in ConversionSetup.ConversionResult.FilesWritten and deletes the folder. The
 * asserts then look for exact lines in the normalised text. Generated signal and constant names
 * carry numbers, so those spots are matched with regular expressions using \d+.
 */
using System.Collections.Generic;
using System.IO;
using Peltatro.Badger.ErrorHandling;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;
using Xunit;

namespace Peltatro.Badger.Tests
{
    /// <summary>
    /// Parses and verifies GEZEL text, converts it with ConversionContext into a fresh folder and
    /// checks the lines of the written VHDL that carry each job.
    /// </summary>
    public class ConversionTests
    {
        /// <summary>
        /// A 4-bit datapath whose register c counts up and drives out port q; tests append their
        /// own controller and system lines to it.
        /// </summary>
        private const string Counter =
            "dp counter(out q : ns(4)) {\n" +
            "  reg c : ns(4);\n" +
            "  sfg run { c = c + 1; q = c; }\n" +
            "}\n";

        private static Gezel.Model.Model model(string text)
        {
            // The parser and Verify fill these lists through ref. Asserting both empty makes a
            // source error fail the test here rather than inside conversion; warnings are
            // collected but not checked.
            List<ParseError> parseErrors = null;
            Gezel.Model.Model model = ParseModel.Parse(ref parseErrors, text, "t.fdl");
            List<VerificationError> errors = null;
            List<VerificationWarning> warnings = null;
            model.Verify(ref errors, ref warnings);
            Assert.Empty(parseErrors);
            Assert.Empty(errors);
            return model;
        }

        /// <summary>
        /// Converts and returns the text of each written file by name, tabs and blank edges removed.
        /// </summary>
        private static Dictionary<string, string> convert(string text, Configuration configuration)
        {
            // A random name under the temp folder gives each call its own output folder, which is
            // created before Convert writes into it.
            configuration.OutputFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(configuration.OutputFolder);
            new ConversionContext(model(text), configuration).Convert();
            Dictionary<string, string> files = new Dictionary<string, string>();
            // Files are keyed by bare name in the order FilesWritten lists them, and the tests
            // compare Keys against that order. Add throws if two paths share a name.
            foreach (string path in ConversionSetup.ConversionResult.FilesWritten)
                files.Add(Path.GetFileName(path), File.ReadAllText(path).Replace("\r\n", "\n").Replace("    ", ""));
            // The recursive delete removes the folder and its files once their text is in memory.
            Directory.Delete(configuration.OutputFolder, true);
            return files;
        }

        [Fact]
        public void HardwiredCounterConvertsWithSimulationTop()
        {
            Configuration configuration = new Configuration();
            // This option turns the top entity into a test bench: it gets no ports and drives
            // clock and reset itself, as the asserts on S.vhd check.
            configuration.CreateClockAndResetGenerationProcesses = true;
            Dictionary<string, string> files = convert(Counter + "hardwired h(counter) { run; }\nsystem S { counter(q); }\n", configuration);

            // One entity file per datapath, a top file named after the system, and the support
            // package std_logic_arithext.vhd; the hardwired controller gets no file of its own.
            Assert.Equal(new[] { "counter.vhd", "S.vhd", "std_logic_arithext.vhd" }, files.Keys);
            string counter = files["counter.vhd"];
            // Out ports gain the prefix out_, a 4-bit ns becomes std_logic_vector(3 downto 0), and
            // clock and reset ports are appended.
            Assert.Contains("port (\nout_q : out std_logic_vector(3 downto 0);\nclock : in std_logic;\nreset : in std_logic\n);", counter);
            Assert.Contains("if ((reset = '1')) then\nc <= (others=>'0');\nelsif ((clock' event and (clock = '1'))) then\nc <= c_wire;", counter);
            // The register is written through its wire and held by default.
            Assert.Contains("c_wire <= c;\n", counter);
            // The sum c + 1 lands in a numbered temporary signal, so its name is matched with \d+.
            Assert.Matches(@"c_wire <= sig_\d+;", counter);
            Assert.Contains("out_q <= q;", counter);

            string top = files["S.vhd"];
            Assert.Contains("Entity S is \n-- no ports declared for this Entity", top);
            Assert.Contains("signal q : std_logic_vector(3 downto 0);\nsignal clock : std_logic;\nsignal reset : std_logic;", top);
            Assert.Contains("label_counter : counter port map (\nout_q => q,\nclock => clock,\nreset => reset\n);", top);
            // Reset is held high for the first 50 ns and then released for good.
            Assert.Contains("reset <= '1';\nwait for 50 ns;\nreset <= '0';\nwait;", top);
            Assert.Contains("clock_generation : process (clock)", top);
            // Toggling 25 ns after each change gives a 50 ns clock period.
            Assert.Contains("clock <= '0' after 25 ns;", top);
        }

        [Fact]
        public void CounterConvertsWithSynthesisTop()
        {
            Configuration configuration = new Configuration();
            // With this option the unconnected net q becomes an out port of S. The clock comes in
            // as outer_clock, and a process on outer_clock drives the internal clock signal.
            configuration.CreatePortsOnTopEntityForUnconnectedNetsInSystem = true;
            string top = convert(Counter + "hardwired h(counter) { run; }\nsystem S { counter(q); }\n", configuration)["S.vhd"];

            Assert.Contains("port (\nq : out std_logic_vector(3 downto 0);\nouter_clock : in std_logic;\nreset : in std_logic\n);", top);
            Assert.Contains("signal clock : std_logic;", top);
            Assert.Contains("clock_division : process (outer_clock)", top);
            Assert.Contains("if ((clock = '0')) then\nclock <= '1';", top);
            // The instance is still mapped to the internal clock, not to outer_clock.
            Assert.Contains("out_q => q,\nclock => clock,", top);
        }

        [Fact]
        public void FsmConvertsToStateAndCommandCases()
        {
            string counter = convert(
                "dp counter(out q : ns(4)) {\n" +
                "  reg c : ns(4);\n" +
                "  sfg inc { c = c + 1; q = c; }\n" +
                "  sfg dec { c = c - 1; q = c; }\n" +
                "}\n" +
                "fsm f(counter) {\n" +
                "  initial s0;\n" +
                "  state s1;\n" +
                "  @s0 if (c == 7) then (dec) -> s1; else (inc) -> s0;\n" +
                "  @s1 if (c == 0) then (inc) -> s0; else (dec) -> s1;\n" +
                "}\n" +
                "system S { counter(q); }\n", new Configuration())["counter.vhd"];

            // Each fsm state becomes state_ plus its name, and each sfg becomes a value of
            // command_type.
            Assert.Contains("type state_type is (state_s0, state_s1);", counter);
            Assert.Contains("type command_type is (dec, inc);", counter);
            Assert.Contains("case (command) is\nwhen dec =>", counter);
            // Reset returns the fsm to its initial state s0.
            Assert.Contains("reg : process (clock, reset)\nbegin\nif ((reset = '1')) then\nstate <= state_s0;", counter);
            // The condition c == 7 becomes a numbered one-bit signal tested against '1'. In s0 a
            // true condition leads to s1 and a false one stays in s0, matching the @s0 line.
            Assert.Matches(@"case \(state\) is\nwhen state_s0 =>\nif \(\(sig_\d+ = '1'\)\) then\nstate <= state_s1;\nelse\nstate <= state_s0;", counter);
            // In s1 the then branch issues inc and the else branch issues dec, as in the @s1 line.
            Assert.Matches(@"when state_s1 =>\nif \(\(sig_\d+ = '1'\)\) then\ncommand <= inc;\nelse\ncommand <= dec;", counter);
            Assert.DoesNotContain("c_wire <= c_wire;", counter);
        }

        [Fact]
        public void SequencerStepsThroughItsSfgs()
        {
            string seq = convert(
                "dp seq(out o : ns(8)) {\n" +
                "  sfg a { o = 1; }\n" +
                "  sfg b { o = 2; }\n" +
                "}\n" +
                "sequencer s(seq) { a; a; b; }\n" +
                "system S { seq(o); }\n", new Configuration())["seq.vhd"];

            // A sequencer gets one state per step even when a step repeats an sfg, so a; a; b
            // gives three states.
            Assert.Contains("type state_type is (state_step0, state_step1, state_step2);", seq);
            // The last step wraps back to step0, so the step list repeats.
            Assert.Contains("when state_step1 =>\nstate <= state_step2;\nwhen state_step2 =>\nstate <= state_step0;", seq);
            // Step1 runs a again and step2 runs b.
            Assert.Contains("when state_step1 =>\ncommand <= a;\nwhen state_step2 =>\ncommand <= b;", seq);
        }

        /// <summary>
        /// Ip block instances map every data port and no clock or reset; a datapath without out
        /// ports has no out-port process; undriven system nets are declared; concatenation keeps its operands in order; a clone and
        /// its source share one entity; the ISE project lists the files by name.
        /// </summary>
        [Fact]
        public void ChildrenIpBlocksClonesAndProjectFile()
        {
            Configuration configuration = new Configuration();
            // This option adds badger_ise.npl to the written files.
            configuration.CreateXilinxIseProjectFile = true;
            Dictionary<string, string> files = convert(
                "ipblock rom(in addr : ns(2); out data : ns(8)) { iptype \"rom\"; }\n" +
                "dp alu(in a, b : ns(4); out q : ns(8)) { sfg run { q = a # b; } }\n" +
                "dp top(in d : ns(8)) {\n" +
                "  sig x : ns(4); sig z, e : ns(8); reg n : ns(2);\n" +
                "  use alu(x, x, z);\n" +
                "  use rom(n, e);\n" +
                "  sfg run { x = 1; n = n + 1; }\n" +
                "}\n" +
                "dp top2 : top\n" +
                "hardwired h_alu(alu) { run; }\n" +
                "hardwired h_top(top) { run; }\n" +
                "hardwired h_top2(top2) { run; }\n" +
                "system S { top(n1); top2(n2); }\n", configuration);

            // Neither the ip block rom nor the clone top2 gets a file of its own; the project file
            // comes last.
            Assert.Equal(new[] { "alu.vhd", "top.vhd", "S.vhd", "std_logic_arithext.vhd", "badger_ise.npl" }, files.Keys);
            // The GEZEL concatenation a # b becomes the VHDL a & b, with the operands in the same
            // order.
            Assert.Contains("(a & b)", files["alu.vhd"]);
            string top = files["top.vhd"];
            // An ip block instance maps only its data ports, with no out_ prefix and no clock or
            // reset.
            Assert.Contains("label_rom : rom port map (\naddr => n,\ndata => e\n);", top);
            // A datapath child keeps the out_ prefix and is given clock and reset. Both of its in
            // ports take the same signal x.
            Assert.Contains("label_alu : alu port map (\na => x,\nb => x,\nout_q => z,\nclock => clock,\nreset => reset\n);", top);
            // top has no out ports, so no process is written to update them.
            Assert.DoesNotContain("out_port_update", top);
            // A net that nothing drives still gets a signal in the simulation top.
            Assert.Contains("signal n1 : std_logic_vector(7 downto 0);\nsignal n2 : std_logic_vector(7 downto 0);", files["S.vhd"]);
            // The clone instance uses the entity top, and its port d binds to net n2.
            Assert.Contains("label_top2 : top port map (\nd => n2,", files["S.vhd"]);
            // The project lists the support package before S.vhd, which differs from the order
            // seen in Keys.
            Assert.Contains("SOURCE alu.vhd\nSOURCE top.vhd\nSOURCE std_logic_arithext.vhd\nSOURCE S.vhd\n", files["badger_ise.npl"]);
        }

        [Fact]
        public void CounterExampleMapsItsUnboundPortToOpen()
        {
            // counter is named in the system without any net.
            string top = convert(Counter + "hardwired h(counter) { run; }\nsystem S { counter; }\n", new Configuration())["S.vhd"];
            // Its unbound out port maps to open, while clock and reset are still connected.
            Assert.Contains("label_counter : counter port map (\nout_q => open,\nclock => clock,", top);
        }

        [Fact]
        public void BitwiseOrWithDecimalConstantConverts()
        {
            string t = convert("dp t(out r : ns(4)) { reg b : ns(4); sfg run { r = b | 1; } }\nhardwired h(t) { run; }\nsystem S { t(r); }\n", new Configuration())["t.vhd"];
            // The decimal 1 becomes a numbered constant converted to 4 bits, the width of b,
            // before the or.
            Assert.Matches(@"\(b or conv_std_logic_vector\(const_\d+, 4\)\)", t);
        }

        [Fact]
        public void SignedDecimalDisplayIsWrittenSigned()
        {
            Configuration configuration = new Configuration();
            // Turns on the conversion of $display that the assert below looks for.
            configuration.ConvertDisplayDirectives = true;
            string t = convert("dp t(out r : tc(8)) { reg x : tc(8); sfg run { x = x - 7; r = x; $display($dec, x); } }\nhardwired h(t) { run; }\nsystem S { t(r); }\n", configuration)["t.vhd"];
            // $dec on a tc value uses write_dec_signed. It prints the register's current value, a
            // slash, and then its next value from x_wire.
            Assert.Contains("write_dec_signed(cur_line,x);\nwrite(cur_line,string'(\"/\"));\nwrite_dec_signed(cur_line,x_wire);", t);
        }

        [Fact]
        public void MixedSignSubtractionKeepsTheTargetWidth()
        {
            string t = convert("dp t(out r : tc(12)) { reg y : tc(12); sig u : ns(12); sfg run { u = 5; y = y - u; r = y; } }\nhardwired h(t) { run; }\nsystem S { t(r); }\n", new Configuration())["t.vhd"];
            // y is tc and u is ns, so they are read as signed and unsigned, and the result is
            // resized to 12 bits, the width of y.
            Assert.Contains("<= conv_std_logic_vector(signed(y) - unsigned(u), 12);", t);
        }

        [Fact]
        public void TwoSystemsWithNoneChosenAreRefused()
        {
            string text = Counter + "hardwired h(counter) { run; }\nsystem S { counter(q); }\nsystem T { counter(q); }\n";
            // The model passes parse and verification, so the refusal comes from Convert itself
            // when there are two systems and none is chosen.
            InvalidSystemException e = Assert.Throws<InvalidSystemException>(() => new ConversionContext(model(text), new Configuration()).Convert(false));
            Assert.Equal("Multiple systems in design. Please specify system to convert.", e.Message);
        }
    }
}
