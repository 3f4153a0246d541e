using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Peltatro.Toad.Application.Forms;

namespace Peltatro.Toad.Application.Actions
{
    /// <summary>
    /// Edits the options of the conversion to VHDL: a copy is edited, and OK makes it the one the
    /// conversion uses.
    /// </summary>
    public class ShowSynthesisOptionsAction : ActionBase
    {
        public override void Execute(object sender, EventArgs e)
        {
            Peltatro.Badger.Configuration configuration;
            BinaryFormatter formatter = new BinaryFormatter();
            using (MemoryStream stream = new MemoryStream())
            {
                formatter.Serialize(stream, Application.Instance.GezelVhdlConversion.Configuration);
                stream.Position = 0;
                configuration = (Peltatro.Badger.Configuration)formatter.Deserialize(stream);
            }
            if (new SynthesisOptionsForm(configuration).ShowDialog() == DialogResult.OK)
                Application.Instance.GezelVhdlConversion.Configuration = configuration;
        }
    }
}
