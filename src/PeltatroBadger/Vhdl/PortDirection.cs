/*
 * The direction of a VHDL port: in, out or inout.
 */
using System.CodeDom;
using System.CodeDom.Compiler;

namespace Peltatro.Badger.Vhdl
{
    public enum PortDirection
    {
        In,
        Out,
        InOut,
    }
}
