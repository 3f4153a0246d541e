/*
 * Represents a named table of Integer constants inside a datapath, with a declared bit width and
 * sign. The values array is kept as given and read directly by the indexer. The positioned
 * constructor delegates to the plain one before recording the source span. Verify checks only the
 * table's local name as an identifier.
 */
using System.Collections.Generic;
using Peltatro.Math;
using Peltatro.Gezel.Model.Errors;

namespace Peltatro.Gezel.Model
{
	public class LookupTable : AbstractEntity<Datapath>, ITypedEntity
	{
		private int width;
		private bool signed;
		private Integer[] values;

		public void Verify(ref List<VerificationError> errors, ref List<VerificationWarning> warnings, params object[] arguments)
		{
			Identifier.Verify(ref errors, ref warnings, LocalName, StartPosition);
		}

		public int Width
		{
			get { return width; }
			protected set { width = value; }
		}

		public bool Signed
		{
			get { return signed; }
			protected set { signed = value; }
		}

		public Integer[] Values
		{
			get { return values; }
			protected set { values = value; }
		}

		/// <summary>
		/// Reads the stored array directly, so an index outside it throws the array's range
		/// exception.
		/// </summary>
		public Integer this[int index]
		{
			get { return values[index]; }
		}

		protected LookupTable(Datapath parent, string name) : base(parent, name)
		{
		}

		public LookupTable(Datapath parent, string name, Integer[] values, int bitWidth, bool signed, Position startPosition, Position endPosition) : this(parent, name, values, bitWidth, signed)
		{
			this.startPosition = startPosition;
			this.endPosition = endPosition;
		}
		
		public LookupTable(Datapath parent, string name, Integer[] values, int bitWidth, bool signed) : base(parent, name)
		{
			this.values = values;
			this.width = bitWidth;
			this.signed = signed;
		}
	}
}
