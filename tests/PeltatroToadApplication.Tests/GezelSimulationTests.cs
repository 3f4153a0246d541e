using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            model.Filename = Path.Combine(toad.Folder, Guid.NewGuid().ToString("N") + ".fdl");
            ActionBase.Actions[typeof(SaveSelectedItemAction)].Execute(null, EventArgs.Empty);
            ActionBase.Actions[typeof(CloseFileAction)].Execute(null, EventArgs.Empty);
        }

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
                Assert.Equal("2", errorList.Items.Cast<ListViewItem>().Single().SubItems[3].Text);
                Assert.Null(analysis.GezelModel);
                Assert.Equal(new[] { "completed" }, events);

                close(model);
                model = newModel(gcd);
                ActionBase.Actions[typeof(ParseAndVerifyGezelModelAction)].Execute(null, EventArgs.Empty);
                Assert.Empty(errorList.Items);
                Assert.Equal(new[] { "completed", "completed", "succeeded" }, events);
                TreeView explorer = descendants<TreeView>(toad.MainForm.LayoutControl).Single(t => t.Nodes.Count == 1 && t.Nodes[0].Text == "Gezel Model");
                Assert.Equal(new[] { "euclid", "ctl", "S" }, explorer.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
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
                toad.MainForm.SimulationToolStrip.Items.OfType<ToolStripButton>().First().PerformClick();
                output = descendants<ConsoleOutputTextBox>(toad.MainForm.LayoutControl.ContainerPanel).Single(c => c.Parent.Visible);
            });
            toad.WaitUntil(() => output.Text.Contains("finish") && !end.Enabled);
            toad.Run(() =>
            {
                Assert.Equal("gcd = 12" + Environment.NewLine + "finish reached !" + Environment.NewLine, output.Text);
                Assert.False(end.Enabled);
                Assert.True(ActionBase.Actions[typeof(SimulateGezelModelAction)].Enabled);
                Assert.Equal(4, model.Simulation.Cycle);
                close(model);
            });
        }
    }
}
