using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Peltatro.Badger;
using Peltatro.Gezel.Model;
using Peltatro.Toad.Application.Actions;
using Peltatro.Toad.Application.Forms;
using Peltatro.Toad.Application.Items;

namespace Peltatro.Toad.Application
{
    /// <summary>
    /// Converts the selected GEZEL file's model to VHDL with the synthesis options, and opens the
    /// VHDL files written.
    /// </summary>
    public class GezelVhdlConversion
    {
        private Peltatro.Badger.Configuration configuration = new Peltatro.Badger.Configuration();

        /// <summary>
        /// The synthesis options, edited by ShowSynthesisOptionsAction.
        /// </summary>
        public Peltatro.Badger.Configuration Configuration
        {
            get { return configuration; }
            set { configuration = value; }
        }

        /// <summary>
        /// The files are written beside the selected model once it has been saved, else to the
        /// options' OutputFolder, which is kept for the next conversion. Any failure, a null model
        /// included, shows the exception.
        /// </summary>
        public void ConvertCurrentItem(Model model)
        {
            GezelTextFile file = Application.Instance.SelectedItem as GezelTextFile;
            string optionsFolder = configuration.OutputFolder;
            if (file != null && file.Filename != null)
                configuration.OutputFolder = Path.GetDirectoryName(Path.GetFullPath(file.Filename));
            try
            {
                new ConversionContext(model, configuration).Convert();
            }
            catch (Exception ex)
            {
                new VhdlConversionFailedForm { Exception = ex }.ShowDialog();
                return;
            }
            finally
            {
                configuration.OutputFolder = optionsFolder;
            }

            foreach (string path in ConversionSetup.ConversionResult.FilesWritten)
                if (path.EndsWith(".vhd"))
                    new RecentFile(path, "Vhdl").Open();
            List<string> warnings = ConversionSetup.ConversionResult.Warnings.ConvertAll(w => w.Message);
            if (warnings.Count > 0)
                MessageBox.Show(string.Join(Environment.NewLine, warnings), "VHDL Conversion Warnings");
        }
    }
}
