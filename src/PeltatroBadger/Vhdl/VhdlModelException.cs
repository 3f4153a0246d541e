using System;

namespace Peltatro.Badger.Vhdl
{
	/// <summary>
	/// Exception thrown when illogical constrains are made in VHDL world.
	/// Essentially a safeguard.
	/// </summary>
	public
	class VhdlModelException : Exception
	{
		/// <summary>
		/// Raised when the VHDL model is asked to hold contradictory constraints.
		/// </summary>
		public VhdlModelException (string message)
			:
			base (message)
		{
		}
	}
}
