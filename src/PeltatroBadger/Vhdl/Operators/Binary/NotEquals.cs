/*
 * Defines the VHDL /= operator: a table of accepted operand type pairs, all yielding Boolean, and
 * a formatter for the resulting text.
 */
using System;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
	/// <summary>
	/// Implements the '/=' VHDL operator.
	/// </summary>
	public class NotEquals : BinaryFunction
	{
		/// <summary>
		/// Boolean, Character and StdLogic compare only with their own type, while Unsigned, Signed
		/// and Integer mix in every order except Integer with Integer; StdLogicVector does not
		/// appear.
		/// </summary>
		private static BinaryTypeMap[] typeMaps =
			new BinaryTypeMap[]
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
		/// Both signed and unsigned lookups return the same table, so signedness does not change
		/// which pairs are allowed.
		/// </summary>
		public override Peltatro.Badger.Vhdl.Types.BinaryTypeMap[] SignedTypeMaps
		{
			get { return typeMaps; }
		}

		public override Peltatro.Badger.Vhdl.Types.BinaryTypeMap[] UnsignedTypeMaps
		{
			get { return typeMaps; }
		}

		/// <summary>
		/// The width is not used; left "a" and right "b" give "a /= b".
		/// </summary>
		public
		override string ToString (string left, string right, int width)
		{
			return String.Format ("{0} /= {1}", left, right);
		}
	}
}
