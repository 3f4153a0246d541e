namespace Peltatro.Badger.Vhdl.Types
{
	/// <summary>
	/// Represents an std_logic_vector.  Note how the ToString method is overriden to include width. 
	/// </summary>
	public class StdLogicVector : ArrayType
	{
		private bool ascending = false;

		public StdLogicVector(int width, bool ascending)
			: base(Types.StdLogicVector, width, new StdLogic())
		{
			this.ascending = ascending;
		}

		public StdLogicVector(int width)
			: this(width, false)
		{
		}

		/// <summary>
		/// The bounds run from 0 to Width - 1; for example, width 8 gives "std_logic_vector(7
		/// downto 0)", or "(0 to 7)" when ascending.
		/// </summary>
		public override string ToString()
		{
			return ascending ? "std_logic_vector(0 to " + (Width - 1) + ")" :
				"std_logic_vector(" + (Width - 1) + " downto 0)";
		}
	}
}
