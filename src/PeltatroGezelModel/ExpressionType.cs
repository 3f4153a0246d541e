using System;
using System.Collections.Generic;

namespace Peltatro.Gezel.Model
{
	/// <summary>
	/// The section comments group the members, but code can depend on their order and values, so
	/// new members belong at the end before Unknown.
	/// </summary>
	public enum ExpressionType
	{
		// - General --------------------------
		Generic, Assignment, Constant, Cast, Str, Ternary,
		List, Index, Range,

		// - Directives -----------------------
		DisplayDirective, DatapathDirective, FinishDirective,
		CycleDirective, SfgDirective, HexDirective, BinDirective, DecDirective,

		// - LeafExpressions ------------------
		Identifier,

		// - Operations -----------------------	
		Add, Sub, UnarySub, Mul, Div, Mod,
		And, Not, Ior, Xor,
		Lookup, ShiftRight, ShiftLeft,
		Concatenation,
		
		// - Relational -----------------------
		Eq, Neq, Lt, Gt, Lte, Gte,

		Unknown
	}
}
