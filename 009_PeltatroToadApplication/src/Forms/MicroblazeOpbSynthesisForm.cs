using System.Collections.Generic;

namespace Peltatro.Toad.Application.Forms
{
    /// <summary>
    /// The choices for synthesizing a model as an OPB slave core. Only the members the synthesize
    /// action uses are here; the dialog's controls are not written yet.
    /// </summary>
    public class MicroblazeOpbSynthesisForm : DialogBaseForm
    {
        public string Directory { get; set; }
        public List<string> Datapaths { get; set; }
        public List<string> IpBlocks { get; set; }
        public string IpifName { get; set; }
        public string SelectedIpBlock { get; private set; }
        public string SelectedDatapath { get; private set; }
        public int MajorVersion { get; private set; }
        public int MinorVersion { get; private set; }
        public string Revision { get; private set; }
    }
}
