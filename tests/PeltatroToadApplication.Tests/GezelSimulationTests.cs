/*
 * Checks Gezel parsing, verification and simulation as driven from Toad's main form, sharing the
 * fixture's application instance. newModel opens a new Gezel file and types text into it, and
 * close saves the model to a random file so that closing asks nothing. descendants walks the
 * control tree to find the list, tree and output controls, and raise calls a protected event
 * method by reflection, as a user's click would. The simulation tests start a run from the tool
 * strip in one step, wait off the user interface thread while the run proceeds, and assert in a
 * later step. One test switches files during a long run, to check that no output line repeats and
 * that End tracks the selected file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Toad.Application.Actions;
using Peltatro.Toad.Application.Controls;
using Peltatro.Toad.Application.Items;
using Xunit;

namespace Peltatro.Toad.Application.Tests
{
    /// <summary>
    /// Parse and verify, and a simulation run, from the actions of Toad's main form (run under
    /// Xvfb).
    /// </summary>
    [Collection("Toad")]
    public class GezelSimulationTests
    {
        private readonly ToadFixture toad;

        public GezelSimulationTests(ToadFixture toad)
        {
            this.toad = toad;
        }

        /// <summary>
        /// Read once for the class from the repository's examples folder, five levels above the
        /// directory of the test binaries.
        /// </summary>
        private static readonly string gcd = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../examples/gcd.fdl"));

        private static GezelTextFile newModel(string text)
        {
            ActionBase.Actions[typeof(NewGezelModelAction)].Execute(null, EventArgs.Empty);
            GezelTextFile model = (GezelTextFile)Application.Instance.SelectedItem;
            model.TextEditor.TextAreaControl.TextArea.InsertString(text);
            return model;
        }

        /// <summary>
        /// Saved first, so that closing asks nothing.
        /// </summary>
        private void close(GezelTextFile model)
        {
            // A new random name each time, so no two closed models overwrite each other's file.
            model.Filename = Path.Combine(toad.Folder, Guid.NewGuid().ToString("N") + ".fdl");
            ActionBase.Actions[typeof(SaveSelectedItemAction)].Execute(null, EventArgs.Empty);
            ActionBase.Actions[typeof(CloseFileAction)].Execute(null, EventArgs.Empty);
        }

        /// <summary>
        /// Depth first, parent before its children, yielding every matching control at any depth.
        /// </summary>
        private static IEnumerable<T> descendants<T>(Control control) where T : Control
        {
            foreach (Control child in control.Controls)
            {
                if (child is T)
                    yield return (T)child;
                foreach (T descendant in descendants<T>(child))
                    yield return descendant;
            }
        }

        /// <summary>
        /// A click of the user on the control.
        /// </summary>
        private static void raise(Control control, string method, EventArgs e)
        {
            // Looks up a non-public instance method by name, such as OnMouseClick, and invokes it
            // with the single event argument.
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
        }

        [Fact]
        public void ParseAndVerifyListsErrorsAndRaisesCompletedBeforeSucceeded()
        {
            toad.Run(() =>
            {
                GezelModelAnalysis analysis = Application.Instance.GezelModelAnalysis;
                List<string> events = new List<string>();
                analysis.ParsingCompleted += (sender, e) => events.Add("completed");
                analysis.ParsingSucceeded += (sender, e) => events.Add("succeeded");
                ListView errorList = descendants<ListView>(toad.MainForm.LayoutControl.ContainerPanel).Single();

                GezelTextFile model = newModel("dp d(out o : ns(4)) {\n  sfg run { o = x; }\n}\nhardwired h(d) { run; }\nsystem S { d; }\n");
                ActionBase.Actions[typeof(ParseAndVerifyGezelModelAction)].Execute(null, EventArgs.Empty);
                VerificationError error = analysis.VerificationErrors.Single();
                Assert.Equal(2u, error.ErrorMessage.Position.LineNumber);
                // Column 3 of the error list holds the line number.
                Assert.Equal("2", errorList.Items.Cast<ListViewItem>().Single().SubItems[3].Text);
                errorList.Items[0].Selected = true;
                raise(errorList, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
                Assert.Equal(1, model.TextEditor.TextAreaControl.Caret.Line);
                Assert.Null(analysis.GezelModel);
                // A failed verification raises only ParsingCompleted and leaves GezelModel null.
                Assert.Equal(new[] { "completed" }, events);

                close(model);
                model = newModel(gcd);
                ActionBase.Actions[typeof(ParseAndVerifyGezelModelAction)].Execute(null, EventArgs.Empty);
                Assert.Empty(errorList.Items);
                // The successful parse adds completed and then succeeded, after the earlier
                // completed.
                Assert.Equal(new[] { "completed", "completed", "succeeded" }, events);
                // The model explorer is the tree whose single root is Gezel Model. Its children
                // are the datapath, the controller and the system, in file order.
                TreeView explorer = descendants<TreeView>(toad.MainForm.LayoutControl).Single(t => t.Nodes.Count == 1 && t.Nodes[0].Text == "Gezel Model");
                Assert.Equal(new[] { "euclid", "ctl", "S" }, explorer.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                raise(explorer, "OnNodeMouseDoubleClick", new TreeNodeMouseClickEventArgs(explorer.Nodes[0].Nodes[1], MouseButtons.Left, 2, 0, 0));
                Assert.Equal(7, model.TextEditor.TextAreaControl.Caret.Line);
                close(model);
            });
        }
    
        [Fact]
        public void SimulateFromTheToolStripPrintsTheOutputAndDisablesEndWhenDone()
        {
            GezelTextFile model = null;
            ConsoleOutputTextBox output = null;
            ActionBase end = ActionBase.Actions[typeof(EndSimulationAction)];
            toad.Run(() =>
            {
                model = newModel(gcd);
                // The first tool strip button starts simulating the selected model. The visible
                // output box is the one for this run.
                toad.MainForm.SimulationToolStrip.Items.OfType<ToolStripButton>().First().PerformClick();
                output = descendants<ConsoleOutputTextBox>(toad.MainForm.LayoutControl.ContainerPanel).Single(c => c.Parent.Visible);
            });
            // The run continues after the click. Waiting for both the finish line and a disabled
            // End keeps the assertions from running while the run winds down.
            toad.WaitUntil(() => output.Text.Contains("finish") && !end.Enabled);
            toad.Run(() =>
            {
                Assert.Equal("gcd = 12" + Environment.NewLine + "finish reached !" + Environment.NewLine, output.Text);
                Assert.False(end.Enabled);
                Assert.True(ActionBase.Actions[typeof(SimulateGezelModelAction)].Enabled);
                // The gcd example reaches finish after four cycles.
                Assert.Equal(4, model.Simulation.Cycle);
                close(model);
            });
        }

        [Fact]
        public void SimulateShowsWhyARunAborted()
        {
            GezelTextFile model = null;
            ConsoleOutputTextBox output = null;
            toad.Run(() =>
            {
                // a = b + 1 and b = a depend on each other within one cycle, so the run aborts in
                // cycle 0 with a combinatorial loop.
                model = newModel("dp loop(out o : ns(8)) {\n  sig a, b : ns(8);\n  sfg run { a = b + 1; b = a; o = a; }\n}\nhardwired h(loop) { run; }\nsystem S { loop; }\n");
                toad.MainForm.SimulationToolStrip.Items.OfType<ToolStripButton>().First().PerformClick();
                output = descendants<ConsoleOutputTextBox>(toad.MainForm.LayoutControl.ContainerPanel).Single(c => c.Parent.Visible);
            });
            // Waits for the tail of the message, which names loop.b, so the whole text is there
            // before the assertion.
            toad.WaitUntil(() => output.Text.Contains("through 'loop.b'"));
            toad.Run(() =>
            {
                Assert.StartsWith("Simulation aborted in cycle 0 with the following error:\n\nCombinatorial loop detected at signal 'loop.a'", output.Text);
                close(model);
            });
        }

        /// <summary>
        /// Leaving the running file and coming back, twice within one step of the user interface
        /// thread while the run waits to hand on its output, shows each line once; End follows the
        /// selected file.
        /// </summary>
        [Fact]
        public void SwitchingFilesDuringARunShowsEachLineOnceAndEndFollowsTheSelectedFile()
        {
            GezelTextFile counter = null, other = null;
            ConsoleOutputTextBox output = null;
            ActionBase end = ActionBase.Actions[typeof(EndSimulationAction)];
            ActionBase next = ActionBase.Actions[typeof(SelectNextOpenItemAction)];
            toad.Run(() =>
            {
                // Displays one line per cycle, so each cycle number must appear exactly once in
                // the output.
                counter = newModel("dp counter(out q : ns(32)) {\n  reg c : ns(32);\n  sfg run { c = c + 1; q = c; $display(\"cycle \", $cycle); }\n}\nhardwired h(counter) { run; }\nsystem S { counter; }\n");
                other = newModel(gcd);
                // With two files open, next moves the selection from other back to counter, the
                // file that will run.
                next.Execute(null, EventArgs.Empty);
                // A cycle limit of 100000000 keeps the run going until End stops it.
                toad.MainForm.SimulationToolStrip.Items.OfType<ToolStripTextBox>().Single().Text = "100000000";
                toad.MainForm.SimulationToolStrip.Items.OfType<ToolStripButton>().First().PerformClick();
                output = descendants<ConsoleOutputTextBox>(toad.MainForm.LayoutControl.ContainerPanel).Single(c => c.Parent.Visible);
            });
            for (int i = 1; i <= 5; i++)
            {
                // Each round waits for 20 more lines, then leaves counter and returns to it within
                // a single user interface step. End is disabled while other is selected and
                // enabled again for counter.
                toad.WaitUntil(() => output.Lines.Length > 20 * i);
                toad.Run(() =>
                {
                    next.Execute(null, EventArgs.Empty);
                    Assert.False(end.Enabled);
                    next.Execute(null, EventArgs.Empty);
                    Assert.True(end.Enabled);
                });
            }
            toad.Run(() => end.Execute(null, EventArgs.Empty));
            // End takes effect asynchronously, so the test waits for the action to be disabled
            // before reading the output.
            toad.WaitUntil(() => !end.Enabled);
            toad.Run(() =>
            {
                // Cycles run from 0 to Cycle - 1, and blank lines are ignored. Equality in order
                // proves that no line was repeated or lost across the switches.
                Assert.Equal(Enumerable.Range(0, (int)counter.Simulation.Cycle).Select(c => "cycle " + c), output.Lines.Where(line => line != ""));
                close(counter);
                close(other);
            });
        }
    }
}
