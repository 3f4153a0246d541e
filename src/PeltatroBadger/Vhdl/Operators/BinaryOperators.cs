/*
 * Gathers one shared instance of each binary operator in public static fields, so code refers to
 * them by name, such as BinaryOperators.Equals, instead of creating new ones.
 */
using System;
using Peltatro.Badger.Vhdl.Operators;
using Peltatro.Badger.Vhdl.Operators.Binary;
using Peltatro.Badger.Vhdl.Types;

namespace Peltatro.Badger.Vhdl.Operators
{
	/// <summary>
	/// Container class for all binary operators.
	/// </summary>
	public class BinaryOperators
	{
		/// <summary>
		/// These fields are not readonly, so assigning one swaps that operator for every later
		/// caller; the Binary. prefix is needed because inside this class the bare names refer to
		/// these fields.
		/// </summary>
		public static BinaryFunction Equals = new Binary.Equals ();
		public static BinaryFunction NotEquals = new Binary.NotEquals ();
		public static BinaryFunction LessThan = new Binary.LessThan ();
		public static BinaryFunction LessThanOrEqual = new Binary.LessThanOrEqual ();
		public static BinaryFunction GreaterThan = new Binary.GreaterThan ();
		public static BinaryFunction GreaterThanOrEqual = new Binary.GreaterThanOrEqual ();
		public static BinaryFunction Add = new Binary.Add ();
		public static BinaryFunction Sub = new Binary.Sub ();
		public static BinaryFunction Mul = new Binary.Mul ();
		public static BinaryFunction Div = new Binary.Div ();
		public static BinaryFunction Mod = new Binary.Mod ();
		public static BinaryFunction Concatenation = new Binary.Concatenation ();
		public static BinaryFunction And = new Binary.And ();
		public static BinaryFunction Or = new Binary.Or ();
		public static BinaryFunction Xor = new Binary.Xor ();
		public static BinaryFunction ShiftLeft = new Binary.ShiftLeft ();
		public static BinaryFunction ShiftRight = new Binary.ShiftRight ();
	}
}
