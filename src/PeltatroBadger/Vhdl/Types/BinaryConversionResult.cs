/*
 * Bundles the operand type map chosen for a binary operator with the conversions its left and
 * right operands need; all three can be replaced after construction. ToString writes the map, the
 * left conversions and the right conversions on separate lines, each ending in a newline
 * character, and any null member makes it throw NullReferenceException.
 */
using System.Text;

namespace Peltatro.Badger.Vhdl.Types
{
    public class BinaryConversionResult
    {
        private TypeConversionResult leftConversions;
        private TypeConversionResult rightConversions;
        private BinaryTypeMap map;

        public TypeConversionResult LeftConversions
        {
            get { return leftConversions; }
            set { leftConversions = value; }
        }

        public TypeConversionResult RightConversions
        {
            get { return rightConversions; }
            set { rightConversions = value; }
        }

        public BinaryTypeMap Map
        {
            get { return map; }
            set { map = value; }
        }

        public BinaryConversionResult(TypeConversionResult left, TypeConversionResult right, BinaryTypeMap map)
        {
            leftConversions = left;
            rightConversions = right;
            this.map = map;
        }


        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            s.Append(map.ToString() + "\n");
            s.Append(leftConversions.ToString() + "\n");
            s.Append(rightConversions.ToString() + "\n");

            return s.ToString();
        }
    }
}
