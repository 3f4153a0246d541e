/*
 * Collects a datapath name, a controller name and a controller kind, with the defaults mydp, ctrl
 * and fsm, and exposes them through read-only properties for use after the dialog closes. The
 * private addField stacks each field 50 pixels below the previous one and widens its control to
 * 330 pixels.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// Asks for the names of a datapath and its controller, and the kind of controller.
    /// </summary>
    public class InsertDatapathControllerForm : DialogBaseForm
    {
        private readonly TextBox datapathNameTextBox = new TextBox();
        private readonly TextBox controllerNameTextBox = new TextBox();
        private readonly ComboBox controllerKindComboBox = new ComboBox();

        public InsertDatapathControllerForm()
        {
            addField("Datapath name:", datapathNameTextBox, 20);
            addField("Controller name:", controllerNameTextBox, 70);
            addField("Controller:", controllerKindComboBox, 120);
            datapathNameTextBox.Text = "mydp";
            controllerNameTextBox.Text = "ctrl";
            // DropDownList limits the choice to the three listed kinds, and setting index 0 means
            // ControllerKind is never null when the dialog opens.
            controllerKindComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            controllerKindComboBox.Items.AddRange(new object[] { "fsm", "hardwired", "sequencer" });
            controllerKindComboBox.SelectedIndex = 0;
            dialogHeadingLabel.Text = "Insert Datapath and Controller";
            ClientSize = new Size(400, 320);
            Text = "Insert Datapath and Controller";
        }

        public string DatapathName
        {
            get { return datapathNameTextBox.Text; }
        }

        public string ControllerName
        {
            get { return controllerNameTextBox.Text; }
        }

        /// <summary>
        /// "fsm", "hardwired" or "sequencer", the keyword of the controller.
        /// </summary>
        public string ControllerKind
        {
            get { return (string)controllerKindComboBox.SelectedItem; }
        }

        private void addField(string text, Control control, int y)
        {
            control.Width = 330;
            // The control sits 18 pixels below its label and 3 pixels further right; for example,
            // y 70 puts the label at (27, 70) and the control at (30, 88).
            AddField(text, new Point(27, y), control, new Point(30, y + 18));
        }
    }
}
