/*
 * Converts the selected Gezel text file to VHDL. The action is enabled only while a GezelTextFile
 * is selected. On execute it parses and verifies the model, and asks the user whether to continue
 * if parse or verification errors were found. It then hands the model to the application's VHDL
 * conversion.
 */
using System;
using System.Collections.Generic;
using Peltatro.Gezel.Model;
using Peltatro.Gezel.Model.Errors;
using Peltatro.Toad.Application.Items;
using System.Windows.Forms;

namespace Peltatro.Toad.Application.Actions
{
    public class ConvertToVhdlAction : ActionBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ConvertToVhdlAction()
        {
            // Starts disabled until the first selection change; the handler subscribed next keeps
            // Enabled in step with the selected item.
            this.Enabled = false;
            Application.Instance.SelectedItemChanged += new EventHandler<SelectedItemChangedEventArgs>(Instance_SelectedItemChanged);
        }

        public override void Execute(object sender, EventArgs e)
        {

            if (Application.Instance.SelectedItem is GezelTextFile)
            {
                GezelTextFile gezelFile = Application.Instance.SelectedItem as GezelTextFile;

                List<ParseError> parseErrors = new List<ParseError>();
                List<VerificationError> verificationErrors = new List<VerificationError>();
                List<VerificationWarning> verificationWarnings = new List<VerificationWarning>();

                // The three lists are filled by the parse through ref; warnings alone never
                // trigger the prompt, only parse or verification errors do.
                Model model = gezelFile.ParseAndVerifyModel(ref parseErrors, ref verificationErrors, ref verificationWarnings);
                if ((parseErrors.Count > 0) || (verificationErrors.Count > 0))
                {
                    string text = "Model contains error(s). Continue?.";
                    DialogResult answer = MessageBox.Show(text, "Warning", MessageBoxButtons.YesNo);
                    // Any answer other than Yes, including closing the box, cancels; on Yes the
                    // possibly faulty model is still converted.
                    if (answer != DialogResult.Yes)
                        return;
                }
                Application.Instance.GezelVhdlConversion.ConvertCurrentItem(model);
            }
        }

        

        void Instance_SelectedItemChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is GezelTextFile)
            {
                this.Enabled = true;
            }
            else
            {
                this.Enabled = false;
            }
        }


    }
}
