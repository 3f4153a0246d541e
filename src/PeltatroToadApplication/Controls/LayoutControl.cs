/*
 * Builds the layout from three nested SplitContainers. The sides container splits the explorers
 * from the documents. Inside it, explorers stacks the project explorer over the model explorer,
 * and documents stacks the file tabs over the container panel. The hosted controls are fields, so
 * the getters can hand them to the main form and the actions.
 */
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Controls
{
    /// <summary>
    /// The main form's client area: the project and model explorers on the left, the open files
    /// in the tab control and, below them, the error list and output pages.
    /// </summary>
    public class LayoutControl : UserControl
    {
        private readonly TabControl mainTabControl = new TabControl();
        private readonly ContainerPanel containerPanel = new ContainerPanel();
        private readonly ProjectExplorer projectExplorer = new ProjectExplorer();
        private readonly GezelModelExplorer gezelModelExplorer = new GezelModelExplorer();

        public LayoutControl()
        {
            // Orientation.Horizontal stacks Panel1 above Panel2.
            SplitContainer explorers = new SplitContainer();
            explorers.Orientation = Orientation.Horizontal;
            explorers.Dock = DockStyle.Fill;
            explorers.Panel1.Controls.Add(projectExplorer);
            explorers.Panel2.Controls.Add(gezelModelExplorer);

            SplitContainer documents = new SplitContainer();
            documents.Orientation = Orientation.Horizontal;
            documents.Dock = DockStyle.Fill;
            documents.Panel1.Controls.Add(mainTabControl);
            documents.Panel2.Controls.Add(containerPanel);

            // The default vertical orientation puts the explorers to the left of the documents.
            SplitContainer sides = new SplitContainer();
            sides.Dock = DockStyle.Fill;
            sides.Panel1.Controls.Add(explorers);
            sides.Panel2.Controls.Add(documents);
            Controls.Add(sides);

            // Every hosted control fills its split panel, so moving a splitter resizes the control
            // with it.
            foreach (Control control in new Control[] { mainTabControl, containerPanel, projectExplorer, gezelModelExplorer })
                control.Dock = DockStyle.Fill;
            Dock = DockStyle.Fill;
            Size = new System.Drawing.Size(1000, 700);
            // Distances are pixels from the left or top edge: 240 is the width of the explorer
            // column and 480 the height of the file tabs above the bottom panel.
            sides.SplitterDistance = 240;
            documents.SplitterDistance = 480;
        }

        public TabControl MainTabControl
        {
            get { return mainTabControl; }
        }

        public ContainerPanel ContainerPanel
        {
            get { return containerPanel; }
        }

        public ProjectExplorer ProjectExplorer
        {
            get { return projectExplorer; }
        }
    }
}
