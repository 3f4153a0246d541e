/*
 * Builds a dialog that shows the given VHDL conversion configuration in a property grid filling
 * the content panel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// Edits the options of the conversion to VHDL in a property grid.
    /// </summary>
    public class SynthesisOptionsForm : DialogBaseForm
    {
        public SynthesisOptionsForm(Peltatro.Badger.Configuration configuration)
        {
            PropertyGrid propertyGrid = new PropertyGrid();
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.ToolbarVisible = false;
            // The grid edits this configuration object itself rather than a copy, so each change
            // is applied as it is made.
            propertyGrid.SelectedObject = configuration;
            contentPanel.Controls.Add(propertyGrid);
            dialogHeadingLabel.Text = "Synthesis Options";
            ClientSize = new Size(460, 440);
            Text = "Synthesis Options";
        }
    }
}
