/*
 * Drives a whole cosimulation through the user interface. A small MicroBlaze program, built as an
 * ELF image, writes 41 to the register of an OPB slave model that is inserted into a new Gezel
 * file. It then reads the value back and sends the result to the UART. The steps run on the user
 * interface thread through the fixture, and the test waits off that thread until the run ends. It
 * then checks the simulation log, the RS232 console, the disassembly view and the re-enabled run
 * action before it saves and closes the model.
 */
using System.Linq;
using System.Windows.Forms;
using Peltatro.Microblaze.Simulator.Components.OpbUartLite;
using Peltatro.Microblaze.Simulator.Engine;
using Peltatro.Toad.Application.Actions;
using Peltatro.Toad.Application.Items;
using Xunit;
using static Peltatro.Microblaze.Simulator.Tests.ElfBuilder;

namespace Peltatro.Toad.Application.Tests
{
    public partial class ApplicationTests
    {
        // The register of the inserted OPB slave takes the word written to it and is read back plus one.
        const string RegisterDatapath =
            "dp my_dp { sig answer, data : ns(32); sig ack, zero, rd, wr : ns(1); sig be : ns(4); reg r : ns(32);\n" +
            "  use opb_slave(answer, ack, zero, zero, zero, zero, data, be, rd, wr);\n" +
            "  sfg run { r = wr ? data : r; answer = r + 1; ack = rd | wr; zero = 0; } }\n" +
            "hardwired h(my_dp) { run; }\n" +
            "system S { my_dp; }\n";

        [Fact]
        public void CosimulationRunsTheProgramWithTheInsertedOpbSlave()
        {
            // 41 is 0x29, the value the write cycle logs. The register answers r + 1, so the read
            // logs 0x2A, which is 42, the ASCII code of the '*' that the UART console must show.
            uint[] code = {
                B(0x2C, 0, 0, 0x8000), B(0x0C, 5, 0, 0),        // 00 04  r5 = 0x80000000, the register
                B(0x0C, 6, 0, 41), B(0x3E, 6, 5, 0),            // 08 0C  swi r6, r5, 0
                B(0x3A, 7, 5, 0),                               // 10     lwi r7, r5, 0
                B(0x2C, 0, 0, 0x8400), B(0x0C, 5, 0, 4),        // 14 18  r5 = 0x84000004, the UART's TX FIFO
                B(0x3E, 7, 5, 0),                               // 1C     swi r7, r5, 0: '*'
                0 };
            MicroblazeCosimulation cosimulation = Application.Instance.MicroblazeCosimulation;
            // Write, from ElfBuilder, turns the words into an ELF file, and the cosimulation loads
            // it from that path. The file is deleted at the end of the test.
            cosimulation.ElfFileName = Write(code);
            cosimulation.ShowDisassembly = true;
            GezelTextFile model = null;
            toad.Run(() =>
            {
                execute<NewGezelModelAction>();
                model = (GezelTextFile)Application.Instance.SelectedItem;
                execute<InsertOpbSlaveIpBlockAction>();
                model.TextEditor.TextAreaControl.TextArea.InsertString(RegisterDatapath);
                ((RunMicroblazeCosimulationAction)ActionBase.Actions[typeof(RunMicroblazeCosimulationAction)]).UpdateEnabled();
                execute<RunMicroblazeCosimulationAction>();
            });
            // The run goes on after the step returns. Polling from this thread keeps the message
            // loop free to finish it, for at most the fixture's ten seconds.
            toad.WaitUntil(() => !cosimulation.IsRunning);

            toad.Run(() =>
            {
                string log = toad.MainForm.LayoutControl.ContainerPanel.GetConsoleOutputControl("Gezel Simulation Output").Controls[0].Text;
                // Cycle 0 for the write and cycle 1 for the read show the two bus accesses
                // reaching the slave in program order.
                Assert.Contains("wr cycle:          0 address: 0x80000000 value: 0x00000029", log);
                Assert.Contains("rd cycle:          1 address: 0x80000000 value: 0x0000002A", log);
                Assert.Contains("ProgramEnded", log);
                // Last picks the most recently opened console form when more than one is open.
                TextBox uart = System.Windows.Forms.Application.OpenForms.OfType<Rs232ConsoleForm>().Last().ConsoleControl.Controls.OfType<TextBox>().Single();
                Assert.Equal("*", uart.Text);
                Assert.True(ActionBase.Actions[typeof(RunMicroblazeCosimulationAction)].Enabled);
                Form disassembly = System.Windows.Forms.Application.OpenForms.OfType<DisassemblerViewForm>().Single();
                Assert.Contains(disassembly.Controls.OfType<DataGridView>().Single().Rows.Cast<DataGridViewRow>(), r => ((string)r.Cells[2].Value).StartsWith("swi r6, r5"));
                disassembly.Close();
                System.IO.File.Delete(cosimulation.ElfFileName);
                // Giving the model a filename and saving it first keeps CloseFileAction from
                // asking about unsaved changes.
                model.Filename = System.IO.Path.Combine(toad.Folder, "slave.fdl");
                execute<SaveSelectedItemAction>();
                execute<CloseFileAction>();
            });
        }
    }
}
