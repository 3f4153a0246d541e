/*
 * Holds an attribute's name and result type together with the signal it belongs to.
 */
using System;

namespace Peltatro.Badger.Vhdl
{
	public class SignalAttribute : IAttribute
	{
		private string name;
		private Signal parent;
		private Types.Type type;

		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		/// <summary>
		/// Reads and writes go straight to the parent signal, so setting ParentName renames the
		/// signal itself.
		/// </summary>
		public string ParentName
		{
			get
			{
				return this.parent.Name;
			}
			set
			{
				this.parent.Name = value;
			}
		}

		public Types.Type Type
		{
			get
			{
				return this.type;
			}
			set
			{
				this.type = value;
			}
		}

		public SignalAttribute(Signal parent, Types.Type type, string name)
		{
			this.name = name;
			this.parent = parent;
			this.type = type;
		}
	}
}
