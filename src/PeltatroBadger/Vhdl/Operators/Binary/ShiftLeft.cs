/*
 * Describes a VHDL shift-left as a binary function that prints as shl(left,right). It offers one
 * signed map built from Signed, Unsigned and Unsigned, and one unsigned map that uses Unsigned in
 * all three places. Each map is held in a static array shared by every instance.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
	public class ShiftLeft : BinaryFunction
	{
        static BinaryTypeMap[] signedTypeMaps = new BinaryTypeMap[] 
        {    
            new  BinaryTypeMap(Types.Types.Signed,
                Types.Types.Unsigned,  
				Types.Types.Unsigned) };

        static BinaryTypeMap[] unsignedTypeMaps = new BinaryTypeMap[] 
        {
            new BinaryTypeMap(Types.Types.Unsigned,
				Types.Types.Unsigned,  
				Types.Types.Unsigned) };

        public override BinaryTypeMap[] SignedTypeMaps
        {
            get
            {
                return ShiftLeft.signedTypeMaps;
            }
        }
        public override BinaryTypeMap[] UnsignedTypeMaps
        {
            get
            {
                return ShiftLeft.unsignedTypeMaps;
            }
        }

		public ShiftLeft() {}

		/// <summary>
		/// The width argument does not appear in the text; for a and 2 the result is shl(a,2).
		/// </summary>
		public override string ToString(string left, string right, int width)
		{
			return String.Format("shl({0},{1})", left, right);
		}
	}
}
