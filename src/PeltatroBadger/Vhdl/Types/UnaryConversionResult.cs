/*
 * Pairs a child TypeConversionResult with a UnaryTypeMap; the constructor stores both as given,
 * null included, and the properties replace them without checks.
 */
namespace Peltatro.Badger.Vhdl.Types
{
	public
	class UnaryConversionResult
	{
		private TypeConversionResult child;
		private UnaryTypeMap map;

		public UnaryConversionResult (TypeConversionResult child, UnaryTypeMap map)
		{
			this.child = child;
			this.map = map;
		}

		public TypeConversionResult ChildConversions
		{
			get
			{
				return this.child;
			}
			set
			{
				this.child = value;
			}
		}

		public UnaryTypeMap Map
		{
			get
			{
				return this.map;
			}
			set
			{
				this.map = value;
			}
		}
	}
}
