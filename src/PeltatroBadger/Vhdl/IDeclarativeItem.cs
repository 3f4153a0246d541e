/*
 * Items that write their VHDL declaration to an IndentedTextWriter, either in general or within a
 * process.
 */
using System.CodeDom;
using System.CodeDom.Compiler;

namespace Peltatro.Badger.Vhdl
{
    public interface IDeclarativeItem
    {
        void Write(IndentedTextWriter writer);
    }

    public interface IProcessDeclarativeItem
    {
        void Write(IndentedTextWriter writer);
    }
}
