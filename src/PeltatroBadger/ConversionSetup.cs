
/*
 * Keeps one Configuration, one ConversionResult and an expression-expansion flag in static fields,
 * so every caller in the process reads and writes the same values; the first two stay null until
 * assigned.
 */
namespace Peltatro.Badger
{
	public class ConversionSetup
	{
		static private Configuration configuration;
		static private ConversionResult conversionResult;
		static private bool expandExpressions = true;

		public static Configuration Configuration
		{
			get
			{
				return ConversionSetup.configuration;
			}
			set
			{
				ConversionSetup.configuration = value;
			}
		}

		public static ConversionResult ConversionResult
		{
			get
			{
				return ConversionSetup.conversionResult;
			}
			set
			{
				ConversionSetup.conversionResult = value;
			}
		}

		public static bool ExpandExpressions
		{
			get
			{
				return ConversionSetup.expandExpressions;
			}
			set
			{
				ConversionSetup.expandExpressions = value;
			}
		}
	}
}
