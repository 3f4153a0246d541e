/*
 * Describes an attribute by its VHDL type, a parent name and its own name.
 */
using System.CodeDom;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl
{
    public interface IAttribute
    {
        Type Type
        {
            get;
        }

        string ParentName
        {
            get;
        }

        string Name
        {
            get;
        }
    }
}
