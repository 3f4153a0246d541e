/*
 * Tests the synthesis menu: converting a saved Gezel model to VHDL, and synthesizing one as an OPB
 * slave core. saveModel creates, fills and saves a model in the fixture's folder, so generated
 * files land beside it. acceptTheSynthesisForm arms a timer before the action runs, so the modal
 * synthesis form is confirmed once it is shown. closeAll closes the open items at the end of each
 * test. Both OPB tests share one slave model; the second breaks one IP parameter and expects an
 * error message and no core folder.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Peltatro.Toad.Application.Actions;
using Peltatro.Toad.Application.Forms;
using Peltatro.Toad.Application.Items;
using Xunit;

namespace Peltatro.Toad.Application.Tests
{
    public partial class ApplicationTests
    {
        private GezelTextFile saveModel(string name, string text)
        {
            execute<NewGezelModelAction>();
            GezelTextFile model = (GezelTextFile)Application.Instance.SelectedItem;
            model.TextEditor.TextAreaControl.TextArea.InsertString(text);
            model.Filename = Path.Combine(toad.Folder, name);
            model.DisplayName = name;
            execute<SaveSelectedItemAction>();
            return model;
        }

        /// <summary>
        /// Clicks OK in the Synthesize as OPB Slave form once the next step shows it.
        /// </summary>
        private static void acceptTheSynthesisForm()
        {
            // A one-shot timer that stops itself on the first tick. It must be started before the
            // action, because it then ticks inside the modal loop of the synthesis form and clicks
            // its accept button.
            Timer accept = new Timer { Interval = 100 };
            accept.Tick += (sender, e) =>
            {
                accept.Stop();
                System.Windows.Forms.Application.OpenForms.OfType<MicroblazeOpbSynthesisForm>().Single().AcceptButton.PerformClick();
            };
            accept.Start();
        }

        private void closeAll()
        {
            foreach (ItemBase item in Application.Instance.OpenItems)
                item.Close();
        }

        [Fact]
        public void ConvertToVhdlWritesTheFilesBesideTheModelAndOpensThem()
        {
            toad.Run(() =>
            {
                saveModel("counter.fdl", "dp counter(out q : ns(4)) {\n  reg c : ns(4);\n  sfg run { c = c + 1; q = c; }\n}\n" +
                    "hardwired h_counter(counter) { run; }\nsystem S { counter(q); }\n");
                // Items[4] is taken to be the Synthesis menu.
                ToolStripMenuItem synthesis = (ToolStripMenuItem)toad.MainForm.MainMenuStrip.Items[4];
                synthesis.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "&Convert to VHDL").PerformClick();

                string[] names = { "counter.vhd", "S.vhd", "std_logic_arithext.vhd" };
                // Conversion opens one VHDL file for the datapath and one for the system, then the
                // arithmetic support package, in this order, and writes each into the model's
                // folder.
                Assert.Equal(names, Application.Instance.OpenItems.OfType<VhdlTextFile>().Select(f => f.DisplayName));
                Assert.All(names, name => Assert.True(File.Exists(Path.Combine(toad.Folder, name))));
                Assert.Contains("Entity counter is", File.ReadAllText(Path.Combine(toad.Folder, "counter.vhd")));
                closeAll();
            });
        }

        // An OPB slave at 0x80000000-0x800003FF, whose register is read back plus one.
        const string PlusOneModel =
            "ipblock slave(in IP2Bus_Data : ns(32); in IP2Bus_Ack, IP2Bus_Retry, IP2Bus_Error, IP2Bus_ToutSup, IP2Bus_IntrEvent : ns(1);\n" +
            "              out Bus2IP_Data : ns(32); out Bus2IP_BE : ns(4); out Bus2IP_RdCE, Bus2IP_WrCE : ns(1)) {\n" +
            "  iptype \"opbipifslave\"; ipparm \"low_address=80000000\"; ipparm \"high_address=800003FF\";\n" +
            "  ipparm \"registers=1\"; ipparm \"interrupts=1\"; }\n" +
            "dp plus_one(in Bus2IP_Data : ns(32); in Bus2IP_BE : ns(4); in Bus2IP_RdCE, Bus2IP_WrCE : ns(1);\n" +
            "            out IP2Bus_Data : ns(32); out IP2Bus_Ack, IP2Bus_Retry, IP2Bus_Error, IP2Bus_ToutSup, IP2Bus_IntrEvent : ns(1)) {\n" +
            "  reg r : ns(32);\n" +
            "  sfg run { r = Bus2IP_WrCE ? Bus2IP_Data : r; IP2Bus_Data = r + 1; IP2Bus_Ack = Bus2IP_RdCE | Bus2IP_WrCE;\n" +
            "            IP2Bus_Retry = 0; IP2Bus_Error = 0; IP2Bus_ToutSup = 0; IP2Bus_IntrEvent = 0; } }\n" +
            "hardwired h(plus_one) { run; }\n" +
            "system S { slave(data, ack, retry, error, tout, intr, bdata, be, rd, wr);\n" +
            "           plus_one(bdata, be, rd, wr, data, ack, retry, error, tout, intr); }\n";

        [Fact]
        public void SynthesizeAsOpbSlaveWritesTheCoreWithTheAddressesAndTheDatapath()
        {
            toad.Run(() =>
            {
                saveModel("plus.fdl", PlusOneModel);
                acceptTheSynthesisForm();
                execute<SynthesizeAsOpbSlaveAction>();

                // The core folder is named after the model file, plus.fdl, with a _v1_00_a suffix.
                string core = Path.Combine(toad.Folder, "plus_v1_00_a");
                string mpd = File.ReadAllText(Path.Combine(core, "data", "plus_v2_1_0.mpd"));
                // The MPD file carries the ipblock's low_address and high_address, the high
                // address written in lower case.
                Assert.Contains("PARAMETER C_BASEADDR = 0x80000000,", mpd);
                Assert.Contains("PARAMETER C_HIGHADDR = 0x800003ff,", mpd);
                string userLogic = File.ReadAllText(Path.Combine(core, "hdl", "vhdl", "user_logic.vhd"));
                // user_logic instantiates the plus_one datapath, which also gets its own VHDL file
                // beside it.
                Assert.Contains("label_plus_one : plus_one port map (", userLogic);
                Assert.True(File.Exists(Path.Combine(core, "hdl", "vhdl", "plus_one.vhd")));
                closeAll();
            });
        }

        [Fact]
        public void SynthesizeAsOpbSlaveReportsAnIpParameterWithoutEquals()
        {
            toad.Run(() =>
            {
                // The registers parameter loses its '=', which is what the test expects to be
                // reported.
                saveModel("flag.fdl", PlusOneModel.Replace("ipparm \"registers=1\";", "ipparm \"registers\";"));
                acceptTheSynthesisForm();
                // The timer armed just before still accepts the synthesis form, and then
                // messageBoxCaption's own timer closes the error box and records its caption.
                Assert.Equal("Error", messageBoxCaption(execute<SynthesizeAsOpbSlaveAction>));
                // The failed synthesis leaves no core folder behind.
                Assert.False(Directory.Exists(Path.Combine(toad.Folder, "flag_v1_00_a")));
                closeAll();
            });
        }
    }
}
