using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;
using Xunit;

namespace Peltatro.Gezel.Simulator.Reference.Tests
{
    public class SimulationTests
    {
        internal static string Root()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!File.Exists(Path.Combine(dir.FullName, "Peltatro.sln")))
                dir = dir.Parent;
            return dir.FullName;
        }

        internal static string[] Lines(string text)
        {
            return text.Replace("\r", "").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Parses and verifies the model as refsim does, runs it and returns the output lines.
        /// </summary>
        internal static SimulationResult Run(string text, long cycles, out string[] output)
        {
            List<ParseError> parseErrors = null;
            var model = ParseModel.Parse(ref parseErrors, text, "t.fdl");
            Assert.Empty(parseErrors.ConvertAll(e => e.ToString()));
            List<VerificationError> errors = null;
            List<VerificationWarning> warnings = null;
            model.Verify(ref errors, ref warnings);
            Assert.Empty(errors.ConvertAll(e => e.ToString()));
            var simulation = new Simulation();
            var result = simulation.SetupAndRun(model, cycles);
            output = Lines(simulation.OutputBuffer.ToString());
            return result;
        }

        [Theory]
        [InlineData("counter.fdl", 3, 3, "cycle 0: c = 0/1 q = 0|cycle 1: c = 1/2 q = 1|cycle 2: c = 2/3 q = 2")]
        [InlineData("gcd.fdl", 100, 4, "gcd = 12|finish reached !")]
        [InlineData("seq.fdl", 6, 6, "T[0/1] = 3 bits 001100|T[1/2] = 5 bits 010101|in b of seqdemo|"
            + "T[3/0] = 11 bits 101111|T[0/1] = 3 bits 001100|in b of seqdemo")]
        public void ExampleModelsPrintTheirDisplays(string file, long cycles, long cyclesRun, string expected)
        {
            string[] output;
            var result = Run(File.ReadAllText(Path.Combine(Root(), "examples", file)), cycles, out output);

            Assert.Equal(SimulationResultType.Success, result.ResultType);
            Assert.Equal(expected.Split('|'), output);
            Assert.Equal(cyclesRun, result.Cycle);
        }

        [Fact]
        public void FsmFollowsNestedConditionsOnCommittedRegisters()
        {
            string[] output;
            Run(@"dp d { reg c : ns(2);
                  sfg zero { c = c + 1; $display(""zero""); }
                  sfg one { c = c + 1; $display(""one""); }
                  sfg other { c = 0; $display(""other""); } }
                fsm f(d) { initial s0; state s1;
                  @s0 if (c == 0) then (zero) -> s0; else if (c == 1) then (one) -> s1; else (other) -> s0;
                  @s1 (zero) -> s0; }
                system S { d; }", 5, out output);

            Assert.Equal(new[] { "zero", "one", "zero", "other", "zero" }, output);
        }

        [Fact]
        public void RegisterShowsCurrentAndNextAndKeepsItsInputWhenNotAssigned()
        {
            string[] output;
            Run(@"dp d { reg r : ns(2);
                  sfg inc { r = r + 1; $display(r); }
                  sfg hold { $display(r); } }
                sequencer q(d) { inc; inc; hold; inc; }
                system S { d; }", 5, out output);

            Assert.Equal(new[] { "0/1", "1/2", "2/2", "2/3", "3/0" }, output);
        }

        [Fact]
        public void StimulusFileDrivesAnInputOncePerCycleUntilItEnds()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "5\n7\n");
            var model = @"dp inc(in x : ns(8); out y : ns(8)) { sfg run { y = x + 1; } }
                dp show(in v : ns(8)) { sfg run { $display(""got "", $dec, v); } }
                hardwired h_inc(inc) { run; }
                hardwired h_show(show) { run; }
                system S { inc(xin, yy); show(yy); stimulus(xin, """ + file.Replace("\\", "\\\\") + @"""); }";
            string[] output;

            Assert.Equal(SimulationResultType.Success, Run(model, 2, out output).ResultType);
            Assert.Equal(new[] { "got 6", "got 8" }, output);

            var result = Run(model, 3, out output);
            Assert.Equal(SimulationResultType.Failure, result.ResultType);
            Assert.Contains("Simulation aborted in cycle 2 with the following expression error", result.Message);
            Assert.Contains("has no value left", result.Message);
            File.Delete(file);
        }

        [Theory]
        [InlineData("o = 2; $display(o);", "hardwired h(d) { s1; s2; }",
            "Simulation aborted in cycle 0 with the following signal error:",
            "Multiple definitions of signal 'd.o' in current simulation cycle")]
        [InlineData("$display(o);", "fsm f(d) { initial a; state b; @a (s1) -> b; @b (s2) -> a; }",
            "Simulation aborted in cycle 1 with the following signal error:",
            "No definition of signal 'd.o' in current simulation cycle")]
        public void DefinerErrorsAbortWithTheSignalName(string s2, string controller, string heading, string error)
        {
            string[] output;
            var result = Run("dp d(out o : ns(4)) { sfg s1 { o = 1; } sfg s2 { " + s2 + " } } "
                + controller + " system S { d; }", 3, out output);

            Assert.Equal(SimulationResultType.Failure, result.ResultType);
            Assert.StartsWith(heading, result.Message);
            Assert.Contains(error, result.Message);
        }

        [Fact]
        public void CombinatorialLoopListsTheSignalsOfTheLoop()
        {
            string[] output;
            var result = Run(@"dp d { sig a, b : ns(4); sfg run { a = b + 1; b = a + 1; $display(a); } }
                hardwired h(d) { run; } system S { d; }", 1, out output);

            Assert.Equal(SimulationResultType.Failure, result.ResultType);
            Assert.Equal(new[] { "Simulation aborted in cycle 0 with the following error:", "Combinatorial loop detected at signal 'd.a'",
                "  through 'd.a' (Signal)", "  through 'd.b' (Signal)" }, Lines(result.Message));
        }
    }
}
