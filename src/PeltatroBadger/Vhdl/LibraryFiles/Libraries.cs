/*
 * Names the extra VHDL library files that a conversion can refer to.
 */
namespace Peltatro.Badger.Vhdl.LibraryFiles
{
    public enum Libraries
    {
        PeltatroTextIo,
        StdLogicArithExt,
    }
}
