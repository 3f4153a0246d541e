/*
 * A text file item for VHDL sources that changes only the default name for new files, the type
 * name and the extension used by the file dialogs.
 */
namespace Peltatro.Toad.Application.Items
{
    [System.Serializable]
    public class VhdlTextFile : TextFile
    {
        public VhdlTextFile()
        {
            DisplayName = "unnamed.vhd";
        }

        public override string FileTypeName
        {
            get
            {
                return "Vhdl";
            }
        }

        public override string Extension
        {
            get
            {
                return "vhd";
            }
        }
    }
}
