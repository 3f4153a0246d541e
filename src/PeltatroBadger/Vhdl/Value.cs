/*
 * Pairs a VHDL type with the literal text of a value; Get and ToString both return that text
 * unchanged.
 */
using System;

namespace Peltatro.Badger.Vhdl
{
	public class Value
	{
		private string value;
		public string Get()
		{
			return this.value;
		}

		private Types.Type type;
		public Types.Type Type
		{
			get
			{
				return this.type;
			}
		}

		#region Constructors

		public Value(Peltatro.Badger.Vhdl.Types.Type type, string value)
		{
			this.type = type;
			this.value = value;
		}

		#endregion

		#region Methods
		public override string ToString()
		{
			return value;
		}
		#endregion
	}
}
