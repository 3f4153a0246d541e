using System;
using System.Collections.Generic;
using Peltatro.Badger.Vhdl;

namespace Peltatro.Badger
{
	/// <summary>
	/// Represents an entity that consists of registers. Essentially abstracts all 'clock' nonsense
	/// </summary>
	public class RegisterEntity : Entity
	{
		private Port clockPort;
		public Port ClockPort
		{
			get
			{
				return this.clockPort;
			}
			protected set
			{
				this.clockPort = value;
			}
		}

		private Port resetPort;
		public Port ResetPort
		{
			get
			{
				return this.resetPort;
			}
			protected set
			{
				this.resetPort = value;
			}
		}

		private Dictionary<string, VhdlRegister> registers = new Dictionary<string, VhdlRegister>();
		public Dictionary<string, VhdlRegister> Registers
		{
			get
			{
				return registers;
			}
			set
			{
				registers = value;
			}
		}

		/// <summary>
		/// True for a register's read signal, which is what a lookup of the register's name returns.
		/// </summary>
		public bool IsRegister(Vhdl.Signal signal)
		{
			foreach (VhdlRegister reg in registers.Values)
				if (reg.ReadSignal == signal)
					return true;
			return false;
		}

		/// <summary>
		/// Register names are dictionary keys, so creating a second register with the same name
		/// throws.
		/// </summary>
		public VhdlRegister CreateRegister(string name, Vhdl.Types.Type type)
		{
			VhdlRegister reg = new VhdlRegister(this, type, null, name);
			registers.Add(name, reg);
			return reg;
		}

		#region Constructors
		public RegisterEntity(string name)
			: base(name)
		{
		}
		#endregion
	}
}
