/*
 * Shows the latest successfully parsed Gezel model as a tree and lets a double-click jump to an
 * entity's position in its source file. When ParsingSucceeded is raised, the handler marshals a
 * rebuild onto the control's thread. The rebuild fills the tree from the analysis model and
 * remembers the text file it came from. ParsingCompleted clears that file reference, and while it
 * is null, double-clicks do nothing. Nodes built from model entities carry the entity in Tag, and
 * the double-click handler reads its start position from there.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using Peltatro.Gezel.Model;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application.Controls
{
    [ToolboxItem(true)]
    public partial class GezelModelExplorer : UserControl
    {
        /// <summary>
        /// Source file for navigation; each tree rebuild sets it, ParsingCompleted clears it, and
        /// null turns off double-click navigation.
        /// </summary>
        private GezelTextFile gezelFileToNavigate = null;

        public GezelModelExplorer()
        {
            InitializeComponent();
            // Cached delegate handed to Invoke in ParsingSucceeded, which runs the rebuild on the
            // control's thread.
            updateModelDelegate = updateModelTreeView;

            // The designer also runs this constructor; the sample designer nodes are cleared and
            // the analysis events subscribed only at runtime, so design time never touches
            // Application.Instance.
            if (LicenseManager.UsageMode == LicenseUsageMode.Runtime)
            {

                modelTreeView.Nodes.Clear();
                Application.Instance.GezelModelAnalysis.ParsingCompleted += GezelModelAnalysis_ParsingCompleted;
                Application.Instance.GezelModelAnalysis.ParsingSucceeded += GezelModelAnalysis_ParsingSucceeded;
            }
        }

        private void GezelModelAnalysis_ParsingCompleted(object sender, EventArgs e)
        {
            this.gezelFileToNavigate = null;
        }

        private delegate void UpdateModelTreeViewDelegate();
        /// <summary>
        /// Assigned once in the constructor to updateModelTreeView.
        /// </summary>
        private UpdateModelTreeViewDelegate updateModelDelegate;

        /// <summary>
        /// Rebuilds the whole tree from the analysis model. Under one root it adds a node per
        /// datapath, listing its out ports, in ports, signals, registers and signal flow graphs. It
        /// adds a node per controller with its flow graphs, and a node per system with its port
        /// connections and stimuli. Image indexes index the designer's imageList.
        /// </summary>
        private void updateModelTreeView()
        {

            // The root node is built detached and added once at the end, so the view itself sees
            // only one clear and one add.
            this.modelTreeView.SuspendLayout();
            this.modelTreeView.Nodes.Clear();
            Model model = Application.Instance.GezelModelAnalysis.GezelModel;
            this.gezelFileToNavigate = Application.Instance.GezelModelAnalysis.GezelTextFile;
            // Debug-only check; in a release build a null file simply leaves double-click
            // navigation off.
            Debug.Assert(gezelFileToNavigate != null, "could not get model to navigate!");

            TreeNode treeModelNodes = new TreeNode("Gezel Model");
            treeModelNodes.SelectedImageIndex = treeModelNodes.ImageIndex = 0;

            foreach (Datapath datapath in model.Datapaths.Values)
            {
                TreeNode datapathNode = new TreeNode(datapath.Name);
                datapathNode.SelectedImageIndex = datapathNode.ImageIndex = 1;
                datapathNode.Tag = datapath;
                foreach (OutPort outport in datapath.OutPorts.Values)
                {
                    TreeNode outportNode = new TreeNode(outport.LocalName);
                    outportNode.SelectedImageIndex = outportNode.ImageIndex = 3;
                    outportNode.Tag = outport;
                    datapathNode.Nodes.Add(outportNode);
                }
                foreach (InPort inport in datapath.InPorts.Values)
                {
                    TreeNode inportNode = new TreeNode(inport.LocalName);
                    inportNode.SelectedImageIndex = inportNode.ImageIndex = 3;
                    inportNode.Tag = inport;
                    datapathNode.Nodes.Add(inportNode);
                }
                foreach (Signal signal in datapath.Signals.Values)
                {
                    TreeNode signalNode = new TreeNode(signal.LocalName);
                    signalNode.SelectedImageIndex = signalNode.ImageIndex = 4;
                    signalNode.Tag = signal;
                    datapathNode.Nodes.Add(signalNode);
                }
                foreach (Register register in datapath.Registers.Values)
                {
                    TreeNode registerNode = new TreeNode(register.LocalName);
                    registerNode.SelectedImageIndex = registerNode.ImageIndex = 4;
                    registerNode.Tag = register;
                    datapathNode.Nodes.Add(registerNode);
                }
                foreach (SignalFlowGraph sfg in datapath.SignalFlowGraphs.Values)
                {
                    TreeNode dpsfgNode = new TreeNode(sfg.LocalName);
                    dpsfgNode.SelectedImageIndex = dpsfgNode.ImageIndex = 4;
                    dpsfgNode.Tag = sfg;
                    datapathNode.Nodes.Add(dpsfgNode);
                }
                treeModelNodes.Nodes.Add(datapathNode);

            }
            foreach (Controller controller in model.Controllers.Values)
            {
                TreeNode controllerNode = new TreeNode(controller.LocalName);
                controllerNode.SelectedImageIndex = controllerNode.ImageIndex = 2;
                controllerNode.Tag = controller;

                foreach (SignalFlowGraph sfg in controller.SignalFlowGraphs.Values)
                {
                    // Controller flow graph nodes show Name, while datapath flow graph nodes show
                    // LocalName.
                    TreeNode cosfgNode = new TreeNode(sfg.Name);
                    cosfgNode.SelectedImageIndex = cosfgNode.ImageIndex = 4;
                    cosfgNode.Tag = sfg;
                    controllerNode.Nodes.Add(cosfgNode);
                }
                treeModelNodes.Nodes.Add(controllerNode);
            }
            foreach (system system in model.Systems.Values)
            {
                TreeNode systemNode = new TreeNode(system.Name);
                systemNode.SelectedImageIndex = systemNode.ImageIndex = 2;
                systemNode.Tag = system;
                // Port connection and stimulus nodes get no Tag, so double-clicking them opens the
                // file without moving the caret.
                foreach (system.DatapathConnectionInfo dpci in system.PortConnections.Values)
                {
                    TreeNode dpciNode = new TreeNode(dpci.LocalName);
                    dpciNode.SelectedImageIndex = dpciNode.ImageIndex = 3;
                    systemNode.Nodes.Add(dpciNode);
                }
                foreach (Stimulus stimulus in system.Stimuli.Values)
                {
                    TreeNode stimulusNode = new TreeNode(stimulus.LocalName);
                    stimulusNode.SelectedImageIndex = stimulusNode.ImageIndex = 4;
                    systemNode.Nodes.Add(stimulusNode);
                }

                treeModelNodes.Nodes.Add(systemNode);

            }
            // Expanded before it is attached, so the whole model is visible at once.
            treeModelNodes.ExpandAll();
            this.modelTreeView.Nodes.Add(treeModelNodes);
            this.modelTreeView.ResumeLayout();
        }

        private void GezelModelAnalysis_ParsingSucceeded(object sender, EventArgs e)
        {
            // Invoke blocks the raising thread until the rebuild has finished on the UI thread,
            // and throws if the control's handle has not been created yet.
            this.Invoke(this.updateModelDelegate);

        }

        private void modelTreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Null before the first successful parse and after ParsingCompleted.
            if (this.gezelFileToNavigate != null)
            {
                // The file opens, or its tab is selected, before the Tag is checked, so this happens
                // for every double-clicked node.
                Application.Instance.AddOpenItem(gezelFileToNavigate);
                CommonEntity entity = e.Node.Tag as CommonEntity;
                if (entity != null)
                {
                    Debug.Assert(entity.StartPosition != null, String.Format("Entity '{0}' does not have a start Position", entity.LocalName));
                    gezelFileToNavigate.GotoPosition((int)entity.StartPosition.LineNumber - 1, (int)entity.StartPosition.ColumnNumber - 1);
                }
            }
        }
    }
}
