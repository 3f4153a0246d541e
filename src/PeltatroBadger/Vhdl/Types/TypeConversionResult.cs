using System;
using System.Collections.Generic;
using System.Text;

namespace Peltatro.Badger.Vhdl.Types
{
	/// <summary>
	/// Contains the result of a type conversion (in the simplest case containing only a type,
	/// but it can also contain a list of steppings stones for the type conversion.
	/// </summary>
	public
	class TypeConversionResult
	{
		/// <summary>
		/// Types in action order after construction; read from first to last when the conversion is
		/// carried out.
		/// </summary>
		private Type[] conversions;

		/// <summary>
		/// Initializes a new instance of a TypeConversionResult.
		/// </summary>
		/// <param name="conversions">The processing plan for converting a type,
		/// in action order.</param>
		/// <param name="reverse">Since a subtype conversion 
		/// must first succeed at the lowest level,
		/// a conversion processing plan is most naturally computed in reverse.
		/// If the parameter is set, it will reverse the subtype conversion 
		/// being passed result.</param>
		public TypeConversionResult (Type[] conversions, bool reverse)
		{
			// A null plan is rejected, so Depth's fallback of 1000 can only occur through the
			// Conversions setter.
			if (conversions == null)
				throw new NullReferenceException ();
			this.conversions = conversions;
			if (reverse)
				Array.Reverse (this.conversions);
		}

		public Type[] Conversions
		{
			get
			{
				return this.conversions;
			}
			set
			{
				this.conversions = value;
			}
		}

		/// <summary>
		/// Returns the required number steps required to complete 
		/// the conversion.
		/// </summary>
		public int Depth
		{
			get
			{
				// 1000 stands in for "no plan", so a null plan ranks as deeper than any real plan
				// when plans are compared.
				return conversions == null ? 1000 : conversions.Length;
			}
		}

		/// <summary>
		/// Provides a visual debugging of the conversion requirements. It will
		/// print the set of conversions from left to right.
		/// </summary>
		/// <returns>Visual debugging information</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(Depth + "> ");

			foreach (Type t in conversions)
			{
				if (t is ArrayType)
					sb.Append(String.Format("{0}({1}) -> ", t.ToString(), t.Width));
				else
					sb.Append(t.ToString() + " -> ");
			}

			// Strips the trailing " -> ". On an empty plan this would remove part of the "0> "
			// prefix and throw, because only 3 characters remain.
			sb.Remove(sb.Length - 4, 4);

			return sb.ToString();
		}
	}
}
