/*
 * Stores a signedness flag and a bit width, both of which can be set after construction. ToString
 * writes tc for signed or ns for unsigned, followed by the width in brackets, so a signed 8-bit
 * type prints as tc(8).
 */
namespace Peltatro.Badger.Vhdl
{
	/// <summary>
	/// GezelType describes the signedness and width of a variable.
	/// </summary>
	public class GezelType
	{
		private bool signed;
		private int width;

		public bool Signed
		{
			get
			{
				return signed;
			}
			set
			{
				signed = value;
			}
		}
		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		public GezelType(bool signed, int width)
		{
			this.width = width;
			this.signed = signed;
		}

		public override string ToString()
		{
			return string.Format("{0}({1})",
				this.signed ? "tc" : "ns",
				this.width);
		}
	}
}
