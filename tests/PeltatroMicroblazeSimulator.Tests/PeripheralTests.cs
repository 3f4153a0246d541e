/*
 * Runs MicroBlaze programs that talk to peripherals: the default platform's UART Lite with its
 * console window, and GEZEL models attached as OPB IPIF slaves. These tests share the "Windows"
 * collection with SimulatorTests, so no two tests create windows at once. setup parses and
 * verifies each GEZEL model before the simulator is built with its simulation. Stores and loads in
 * the slave's address window then reach the model's datapath.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Gezel.Parser;
using Peltatro.Gezel.Simulator.Reference;
using Peltatro.Microblaze.Simulator.Components.GenericRam;
using Peltatro.Microblaze.Simulator.Components.OpbUartLite;
using Peltatro.Microblaze.Simulator.Engine;
using Xunit;
using static Peltatro.Microblaze.Simulator.Tests.ElfBuilder;
using static Peltatro.Microblaze.Simulator.Tests.SimulatorTests;

namespace Peltatro.Microblaze.Simulator.Tests
{
    [Collection("Windows")]
    public class PeripheralTests
    {
        [Fact]
        public void UartLiteShowsTransmittedCharactersInTheConsoleWindow()
        {
            // The status register sits 4 bytes above the TX FIFO, at 0x84000008. The loop branches
            // back while its bit of value 8 is set.
            uint[] code = {
                B(0x2C, 0, 0, 0x8400), Addik(5, 0, 4),                  // 00 04  r5 = 0x84000004, the TX FIFO
                B(0x3A, 7, 5, 4), B(0x29, 7, 7, 8), B(0x2F, 1, 7, -8),  // 08 0C 10  wait while the status says TX full
                Addik(6, 0, 'H'), B(0x3E, 6, 5, 0),                     // 14 18
                Addik(6, 0, 'i'), B(0x3E, 6, 5, 0),                     // 1C 20
                END };
            // The default platform description includes the UART that opens the console window.
            // The cycle limit ends a run whose status bit never clears.
            Engine.Simulator simulator = Load(code, null, PlatformDescription.CreateDefault());
            simulator.CycleLimit = 1000;

            Assert.Equal(Engine.Simulator.EndReason.ProgramEnded, simulator.Run());

            // The newest console form is the one this simulator opened.
            Rs232ConsoleForm form = Application.OpenForms.OfType<Rs232ConsoleForm>().Last();
            TextBox text = form.ConsoleControl.Controls.OfType<TextBox>().Single();
            // The text box belongs to the window's own thread, so its Text is read through Invoke
            // on that thread.
            Assert.Equal("Hi", (string)text.Invoke(new System.Func<string>(() => text.Text)));
            simulator.CleanUp();
        }

        [Fact]
        public void ConsoleShowsCharactersWrittenFromAnotherThreadInOrder()
        {
            OpbUartLite uart = new OpbUartLite { LowAddress = 0x84000000, HighAddress = 0x84000010 };
            uart.Initialize(null);   // the console window opens on a thread of its own
            Rs232ConsoleForm form = Application.OpenForms.OfType<Rs232ConsoleForm>().Last();
            // 300 characters cycle through a to z, so a lost or reordered character changes the
            // text.
            string text = string.Concat(Enumerable.Range(0, 300).Select(i => (char)('a' + i % 26)));
            ManualResetEvent busy = new ManualResetEvent(false), written = new ManualResetEvent(false);
            // The delegate signals busy and then blocks on written. Once busy.WaitOne returns, the
            // window thread cannot handle any write until all 300 have been made.
            form.BeginInvoke(new MethodInvoker(() => WaitHandle.SignalAndWait(busy, written)));   // the window's thread is busy meanwhile
            busy.WaitOne();
            foreach (char c in text) uart.WriteWord(0x84000004, c);
            // Releasing the window thread lets it handle the characters, which must appear in
            // write order.
            written.Set();

            TextBox box = form.ConsoleControl.Controls.OfType<TextBox>().Single();
            Assert.Equal(text, (string)box.Invoke(new System.Func<string>(() => box.Text)));
            uart.CleanUp();
        }

        // The slave's register takes the word written to it and is read back plus one.
        const string SlaveModel =
            "ipblock slave(in IP2Bus_Data : ns(32); in IP2Bus_Ack, IP2Bus_Retry, IP2Bus_Error, IP2Bus_ToutSup, IP2Bus_IntrEvent : ns(1);\n" +
            "              out Bus2IP_Data : ns(32); out Bus2IP_BE : ns(4); out Bus2IP_RdCE, Bus2IP_WrCE : ns(1)) {\n" +
            "  iptype \"opbipifslave\"; ipparm \"low_address=80000000\"; ipparm \"high_address=800000FF\";\n" +
            "  ipparm \"registers=1\"; ipparm \"interrupts=1\"; }\n" +
            "dp my_dp { sig answer, data : ns(32); sig ack, zero, rd, wr : ns(1); sig be : ns(4); reg r : ns(32);\n" +
            "  use slave(answer, ack, zero, zero, zero, zero, data, be, rd, wr);\n" +
            "  sfg run { r = wr ? data : r; answer = r + 1; ack = rd | wr; zero = 0; } }\n" +
            "hardwired h(my_dp) { run; }\n" +
            "system S { my_dp; }\n";

        /// <summary>
        /// The GEZEL simulation of a model that parses and verifies without errors.
        /// </summary>
        private static Simulation setup(string text)
        {
            List<ParseError> parseErrors = new List<ParseError>();
            Gezel.Model.Model model = ParseModel.Parse(ref parseErrors, text, "slave.fdl");
            List<VerificationError> errors = null;
            List<VerificationWarning> warnings = null;
            model.Verify(ref errors, ref warnings);
            // Parse and verification errors have different types, so Concat<object> joins them.
            // Verification warnings are not checked.
            Assert.Empty(parseErrors.Concat<object>(errors));
            Simulation gezel = new Simulation();
            gezel.Setup(model);
            return gezel;
        }

        [Fact]
        public void GezelSlaveAnswersAStoredWordPlusOne()
        {
            Simulation gezel = setup(SlaveModel);
            uint[] code = {
                B(0x2C, 0, 0, 0x8000), Addik(5, 0, 4),                  // 00 04  r5 = 0x80000004
                Addik(6, 0, 41), B(0x3E, 6, 5, -4),                     // 08 0C  swi r6, r5, -4
                B(0x3A, 7, 5, -4),                                      // 10  lwi r7, r5, -4
                END };
            StringWriter log = new StringWriter();
            // The simulator is built with the GEZEL simulation. The slave's ipblock declares the
            // window 0x80000000 to 0x800000FF.
            Engine.Simulator simulator = new Engine.Simulator(PlatformDescription.CreateDefault(), gezel);
            // Slave bus accesses are logged here, one line per write or read, with cycle, address
            // and value.
            simulator.OpbIpifOutputWriter = log;
            string file = Write(code);
            simulator.LoadElf(file);
            File.Delete(file);

            Assert.Equal(Engine.Simulator.EndReason.ProgramEnded, simulator.Run());

            // The store wrote 41 (0x29), and the load returned r + 1 = 42 (0x2A), as the two log
            // lines show.
            Assert.Equal(42u, simulator.Core.R7);
            Assert.Equal(new[] {
                "wr cycle:          0 address: 0x80000000 value: 0x00000029",
                "rd cycle:          1 address: 0x80000000 value: 0x0000002A" }, log.ToString().Split(new[] { log.NewLine }, System.StringSplitOptions.RemoveEmptyEntries));
            simulator.CleanUp();
        }

        // Registers 0 and 3 of a 16-byte window load a word only with all four byte enables.
        const string FourRegisterModel =
            "ipblock slave(in IP2Bus_Data : ns(32); in IP2Bus_Ack, IP2Bus_Retry, IP2Bus_Error, IP2Bus_ToutSup, IP2Bus_IntrEvent : ns(1);\n" +
            "              out Bus2IP_Data : ns(32); out Bus2IP_BE, Bus2IP_RdCE, Bus2IP_WrCE : ns(4)) {\n" +
            "  iptype \"opbipifslave\"; ipparm \"low_address=80000000\"; ipparm \"high_address=8000000F\";\n" +
            "  ipparm \"registers=4\"; ipparm \"interrupts=1\"; }\n" +
            "dp my_dp { sig answer, data : ns(32); sig ack, zero : ns(1); sig be, rd, wr : ns(4); reg r0, r3 : ns(32);\n" +
            "  use slave(answer, ack, zero, zero, zero, zero, data, be, rd, wr);\n" +
            "  sfg run { r0 = ((wr == 8) & (be == 15)) ? data : r0; r3 = ((wr == 1) & (be == 15)) ? data : r3;\n" +
            "            answer = (rd == 8) ? r0 : r3; ack = (rd != 0) | (wr != 0); zero = 0; } }\n" +
            "hardwired h(my_dp) { run; }\n" +
            "system S { my_dp; }\n";

        [Fact]
        public void GezelSlaveTakesWordsWithAllByteEnablesUpToTheLastByteOfItsWindow()
        {
            Simulation gezel = setup(FourRegisterModel);
            // With four registers in a 16-byte window, register 0 is written at offset 0 and
            // register 3 at offset 12. The byte load at 0x8000000F reaches the window's last byte,
            // and the two word loads read each register back.
            uint[] code = {
                B(0x2C, 0, 0, 0x8000), Addik(5, 0, 0),                  // 00 04  r5 = 0x80000000
                Addik(6, 0, 41), B(0x3E, 6, 5, 0),                      // 08 0C  swi r6 to register 0
                Addik(6, 0, 43), B(0x3E, 6, 5, 12),                     // 10 14  swi r6 to register 3
                B(0x38, 8, 5, 15), B(0x3A, 7, 5, 0), B(0x3A, 9, 5, 12), // 18 1C 20  lbui 0x8000000F; lwi both back
                END };
            // Only an 8 KB RAM from 0 to 0x2000 is mapped besides the slave, so no console window
            // opens.
            PlatformDescription ram = new PlatformDescription();   // no console window
            ram.Components.Add(new PlatformDescription.ComponentReference {
                AssemblyName = "Peltatro.Microblaze.Simulator", TypeName = typeof(GenericRam).FullName, LowAddress = 0, HighAddress = 0x2000 });
            Engine.Simulator simulator = new Engine.Simulator(ram, gezel);
            string file = Write(code);
            simulator.LoadElf(file);
            File.Delete(file);

            Assert.Equal(Engine.Simulator.EndReason.ProgramEnded, simulator.Run());
            // r7 and r9 read registers 0 and 3. The values 41 and 43 show that each register was
            // loaded by a full-word store with all four byte enables.
            Assert.Equal(new uint[] { 41, 43 }, new[] { simulator.Core.R7, simulator.Core.R9 });
        }
    }
}
