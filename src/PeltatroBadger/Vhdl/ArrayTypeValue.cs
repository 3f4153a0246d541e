/*
 * Holds a named VHDL array value, optionally constant, whose entries are added one at a time.
 * AddEntry checks each entry against the element type of the array type given at construction.
 * Write prints the value as a declaration with a bracketed initializer, and each entry in it is
 * wrapped in conv_std_logic_vector at the element width.
 */
using System;
using System.Collections.Generic;
using System.CodeDom.Compiler;

using Peltatro.Badger.Vhdl.Types;
using Peltatro.Badger.Vhdl.Expressions;

namespace Peltatro.Badger.Vhdl
{
	public class ArrayTypeValue
		: IDeclarativeItem
	{
		private Types.Type elementType;
		private string name;
		private ArrayType type;

		public Types.Type ElementType
		{
			get
			{
				return elementType;
			}
			set
			{
				elementType = value;
			}
		}
		public ArrayType Type
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}

		/// <summary>
		/// Entries are kept in the order they were added, and Write emits them in that same order.
		/// </summary>
		List<Value> entries = new List<Value>();

		bool isConstant;

		public ArrayTypeValue(String name, bool isConstant, ArrayType type)
		{
			this.elementType = type.ElementType;
			this.name = name;
			this.isConstant = isConstant;
			this.type = type;
		}
		public void AddEntry(Value value)
		{
			// Any value whose Type differs (by !=) from the element type of the array type is
			// rejected with NotSupportedException.
			if (value.Type != type.ElementType)
				throw new NotSupportedException();

			entries.Add(value);
		}

		public override String ToString()
		{
			return name;
		}

		#region IDeclarativeItem Members

		public void Write(IndentedTextWriter writer)
		{
			if (isConstant)
				writer.WriteLine(String.Format("constant {0} : {1} := (", name, type.ToString()));
			else
				writer.WriteLine(String.Format("{0} : {1} := (", name, type.ToString()));

			writer.Indent++;
			// At least one entry is needed, because the first is written without a leading comma
			// and the rest with one; with no entries, entries[0] throws. For values printing as 3
			// and 5 at width 8, the body is conv_std_logic_vector(3, 8) and then
			// ,conv_std_logic_vector(5, 8).
			writer.WriteLine(String.Format("conv_std_logic_vector({0}, {1})", entries[0].ToString(), elementType.Width));
			for (int i = 1; i < entries.Count; i++)
				writer.WriteLine(String.Format(",conv_std_logic_vector({0}, {1})", entries[i].ToString(), elementType.Width));

			writer.Indent--;

			writer.WriteLine(");");
		}

		#endregion
	}
}
