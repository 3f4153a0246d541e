/*
 * Defines VHDL std_logic as a one-bit type with the StdLogic type id.
 */
using System;

namespace Peltatro.Badger.Vhdl.Types
{
	public
	class StdLogic : Type
	{
		public StdLogic ()
			:
			base (Types.StdLogic, 1)
		{
		}
	}
}
