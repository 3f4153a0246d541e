using System;
using System.CodeDom;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators.Binary
{
	/// <summary>
	/// Represents the xor-operator in vhdl.
	/// 
	/// Operator matrix (left operand in first column, right operand 
	/// in first row):
	/// std_logic_vector, std_logic_vector
	/// std_logic, std_logic
	/// boolean, boolean
	/// </summary>
	public class Xor : BinaryFunction
	{
		/// <summary>
		/// Only pairs of the same type are allowed, and the result keeps that type. For example,
		/// std_logic xor std_logic gives std_logic.
		/// </summary>
		private static BinaryTypeMap[] typeMaps =
			new BinaryTypeMap[]
				{
					new BinaryTypeMap(Types.Types.StdLogicVector, Types.Types.StdLogicVector, Types.Types.StdLogicVector),
					new BinaryTypeMap(Types.Types.StdLogic, Types.Types.StdLogic, Types.Types.StdLogic),
					new BinaryTypeMap(Types.Types.Boolean, Types.Types.Boolean, Types.Types.Boolean)
				};

		public override Peltatro.Badger.Vhdl.Types.BinaryTypeMap[] SignedTypeMaps
		{
			get { return typeMaps; }
		}

		public override Peltatro.Badger.Vhdl.Types.BinaryTypeMap[] UnsignedTypeMaps
		{
			get { return typeMaps; }
		}

		public
		override string ToString (string left, string right, int width)
		{
			// Operands are placed as they are, with no parentheses, so the caller is responsible
			// for precedence.
			return String.Format ("{0} xor {1}", left, right);
		}
	}
}
