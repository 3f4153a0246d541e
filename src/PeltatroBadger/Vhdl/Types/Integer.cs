namespace Peltatro.Badger.Vhdl.Types
{
	/// <summary>
	/// Class for the Gezel type 'int', used for port casts.
	/// Does not map to anything in HDL world.
	/// </summary>
	public
	class Integer : Type
	{
		/// <summary>
		/// The width is stored but plays no part in the VHDL output.
		/// </summary>
		public Integer (int width)
			:
			base (Types.Integer, width)
		{
		}
	}
}
