/*
 * Defines the VHDL "<" comparison: a static table lists the operand type pairs it accepts, each
 * yielding Boolean, and ToString renders the comparison as text. The signed and unsigned typemap
 * properties share that one table.
 */
using System;

using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
	public class LessThan : BinaryFunction
	{
		/// <summary>
		/// Defines all valid typemaps.
		/// </summary>
		private static BinaryTypeMap[] typeMaps = new BinaryTypeMap[]
		{
			new BinaryTypeMap(Types.Types.Boolean, Types.Types.Boolean, Types.Types.Boolean, true),
			new BinaryTypeMap(Types.Types.Character, Types.Types.Character, Types.Types.Boolean, true),
			new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Unsigned, Types.Types.Boolean, true), 
			new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Signed, Types.Types.Boolean, true), 
			new BinaryTypeMap(Types.Types.Signed, Types.Types.Signed, Types.Types.Boolean, true),

			new BinaryTypeMap(Types.Types.Unsigned, Types.Types.Integer, Types.Types.Boolean, true), 
			new BinaryTypeMap(Types.Types.Integer, Types.Types.Unsigned, Types.Types.Boolean, true),
 
			new BinaryTypeMap(Types.Types.Signed, Types.Types.Unsigned, Types.Types.Boolean, true), 
			new BinaryTypeMap(Types.Types.Signed, Types.Types.Integer, Types.Types.Boolean, true), 
			new BinaryTypeMap(Types.Types.Integer, Types.Types.Signed, Types.Types.Boolean, true), 
			
			new BinaryTypeMap(Types.Types.StdLogic, Types.Types.StdLogic, Types.Types.Boolean, true)
		};
		/// <summary>
		/// Besides like-typed pairs, unsigned and signed vectors may be compared with each other or
		/// with integers, in either order.
		/// </summary>
		public override BinaryTypeMap[] UnsignedTypeMaps
		{
			get
			{
				return typeMaps;
			}
		}

		/// <summary>
		/// The same pairs as typeMaps, as the other comparisons take.
		/// </summary>
		private static BinaryTypeMap[] signedTypeMaps = typeMaps;
		public override BinaryTypeMap[] SignedTypeMaps
		{
			get
			{
				// This is the same array object as UnsignedTypeMaps returns, so changing an entry
				// through either property changes both.
				return signedTypeMaps;
			}
		}

		#region ToString methods
		/// <summary>
		/// Width is not used, since a comparison yields a boolean of no width.
		/// </summary>
		public override string ToString(string left, string right, int width)
		{
			// For example, left "a" and right "b" give "a < b", with no parentheses added.
			return left + " < " + right;
		}
		#endregion
	}
}
