/*
 * Finds a chain of VHDL types that turns a value of one type into another, returned as a
 * TypeConversionResult, or null when no chain exists. The public GetConversion chooses among three
 * private tables: array types at equal width, array types with a width change, and simple rules
 * keyed by TypeId. The Gezel signedness of the source decides whether a logic vector may pass
 * through Signed or Unsigned, so a vector with no Gezel type often has no path. The TypeSet
 * overloads try each candidate source and keep the shortest chain.
 */
using System;

namespace Peltatro.Badger.Vhdl.Types
{
    public static class TypeConverter
    {
        /// <summary>
        /// Each chain starts with the source type and lists the steps in order, so a one-element
        /// chain means no conversion step. A null means the pair is refused. A pair with no rule
        /// here falls through to the end and throws NotSupportedException, which GetConversion does
        /// not catch.
        /// </summary>
        private static Type[] getSimpleConversions(Type from, Type to, GezelType fromGezelType)
        {
            // Only the TypeId is compared, so Unsigned(4) to Unsigned(8) counts as identity here.
            if (from.TypeId == to.TypeId)
                return new Type[] { from };
            if (from.TypeId == Types.StdLogicVector)
            {
                // A logic vector has no direct path to integer here, so it goes through signed or
                // unsigned of the same width by its sign; an 8-bit ns vector becomes vector,
                // unsigned(8), integer.
                if (to.TypeId == Types.Integer)
                    return new Type[] { from, fromGezelType != null && fromGezelType.Signed ? (Type)new Signed(from.Width) : new Unsigned(from.Width), to };
                if (to.TypeId == Types.Boolean)
                    return null;
                if (to.TypeId == Types.StdLogic)
                    return null;
                if (to.TypeId == Types.Character)
                    return null;
                if (to.TypeId == Types.StdLogic)
                    return null;
                if (to.TypeId == Types.Signed)
                    // If casting to signed, the binary interpretation must be
                    // of the same data type as the StdLogicVector. If the StdLogicVector
                    // is not signed an illegal interpretation would be made.
                    if (fromGezelType != null && fromGezelType.Signed)
                    {
                        return new Type[] { from, to };
                    }
                    else
                        return null;
                if (to.TypeId == Types.Unsigned)
                    // If casting to unsigned, the binary interpretation must be
                    // of the same data type as the StdLogicVector. 
                        if (fromGezelType == null || fromGezelType.Signed)
                        {
                            return null;
                        }
                        else
                    return new Type[] { from, to };
            }
            // Unsigned and Signed get no simple chain to each other, to Integer, or to the
            // single-bit or Boolean kinds. Either of them to StdLogicVector has no rule and
            // reaches the throw at the end.
            if (from.TypeId == Types.Unsigned)
            {
                if (to.TypeId == Types.Boolean)
                    return null;
                if (to.TypeId == Types.Character)
                    return null;
                if (to.TypeId == Types.StdLogic)
                    return null;
                if (to.TypeId == Types.Integer)
                    return null;
                if (to.TypeId == Types.Signed)
                    return null;
            }
            if (from.TypeId == Types.Signed)
            {
                if (to.TypeId == Types.Boolean)
                    return null;
                if (to.TypeId == Types.Character)
                    return null;
                if (to.TypeId == Types.StdLogic)
                    return null;
                if (to.TypeId == Types.Integer)
                    return null;
                if (to.TypeId == Types.Unsigned)
                    return null;
            }
            // A character reaches StdLogic with a chain holding only the character itself, so no
            // intermediate step is listed.
            if (from.TypeId == Types.Character)
            {
                if (to.TypeId == Types.StdLogic)
                    return new Type[] { from };
                if (to.TypeId == Types.StdLogicVector)
                    return null;
                if (to.TypeId == Types.Unsigned)
                    return null;
                if (to.TypeId == Types.Signed)
                    return null;
            }
            if (from.TypeId == Types.Integer)
            {
                if (to.TypeId == Types.Integer)
                    return new Type[] { from };
                if (to.TypeId == Types.StdLogic)
                    return null;
                if (to.TypeId == Types.Boolean)
                    return null;
                if (to.TypeId == Types.Character)
                    return null;
                if (to.TypeId == Types.StdLogicVector)
                    return null;
                // Integer reaches Unsigned or Signed through a StdLogicVector of the target width;
                // to Unsigned(8) the chain is Integer, StdLogicVector(8), Unsigned(8).
                if (to.TypeId == Types.Unsigned)
                    return new Type[] { from, new StdLogicVector(to.Width), to };
                if (to.TypeId == Types.Signed)
                    return new Type[] { from, new StdLogicVector(to.Width), to };
            }
            // Character to Integer or Boolean is refused; other Character targets were settled in
            // the block above or throw.
            if (from.TypeId == Types.Character)
            {
                if (to.TypeId == Types.Integer)
                    return null;
                if (to.TypeId == Types.Boolean)
                    return null;
            }
            if (from.TypeId == Types.StdLogic)
            {
                if (to.TypeId == Types.StdLogic)   // Contextual identity conversion.
                    return new Type[] { from };
                if (to.TypeId == Types.Integer)
                    return null;
                if (to.TypeId == Types.Boolean)
                    return null;
                // A single bit reaches Unsigned or Signed directly, in a two-element chain.
                if (to.TypeId == Types.Unsigned)
                    return new Type[] { from, to };
                if (to.TypeId == Types.Signed)
                    return new Type[] { from, to };
                // A single bit becomes a vector by passing through Unsigned or Signed of the
                // vector's width, chosen by its Gezel sign; without a Gezel type there is no
                // chain.
                if (to.TypeId == Types.StdLogicVector)
                {
                    if (fromGezelType == null)
                        return null;

                    if (!fromGezelType.Signed)
                        return new Type[] { from, new Unsigned(to.Width), to };
                    else
                        return new Type[] { from, new Signed(to.Width), to };
                }
                if (to.TypeId == Types.Character)
                    return null;
            }
            // Boolean has no chain to any other kind; Boolean to Boolean was already caught by the
            // TypeId check.
            if (from.TypeId == Types.Boolean)
            {
                if (to.TypeId == Types.StdLogic)
                    return null;
                if (to.TypeId == Types.StdLogicVector)
                    return null;
                if (to.TypeId == Types.Signed)
                    return null;
                if (to.TypeId == Types.Unsigned)
                    return null;
            }
            string s = String.Format("conversion '{0}' to '{1}' not supported.", from, to);
            throw new NotSupportedException(s);
        }

        /// <summary>
        /// GetConversion uses this for Integer sources, and for array sources whose width equals
        /// the target's; intermediate steps take the target width. Unlike getSimpleConversions, it
        /// compares whole types with == against the Types members, and it returns null rather than
        /// throwing for any unlisted pair.
        /// </summary>
        private static Type[] getArrayConversions(Type from, GezelType fromGezelType, ArrayType to)
        {
            int width = to.Width;

            if (from == Types.StdLogicVector)
            {
                if (to == Types.StdLogicVector)
                    return new Type[] { from };

                if (to == Types.Signed)
                {
                    // Only widen StdLogicVector to signed if it's Signed StdLogicVector
                    if (fromGezelType != null && fromGezelType.Signed)
                        return new Type[] { from, new Signed(width) };

                    return null;
                }

                if (to == Types.Unsigned)
                {
                    // Only widen StdLogicVector to Unsigned if the StdLogicVector is NOT signed
                    if (fromGezelType != null && !fromGezelType.Signed)
                        return new Type[] { from, new Unsigned(width) };

                    return null;
                }
            }
            else if (from == Types.Unsigned)
            {
                // Unsigned and Signed cross to each other in one step here, unlike in
                // getSimpleConversions, which refuses that pair.
                if (to == Types.StdLogicVector)
                    return new Type[] { from, new StdLogicVector(width) };

                if (to == Types.Signed)
                    return new Type[] { from, new Signed(width) };

                if (to == Types.Unsigned)
                    return new Type[] { from };
            }
            else if (from == Types.Signed)
            {
                if (to == Types.StdLogicVector)
                    return new Type[] { from, new StdLogicVector(width) };

                if (to == Types.Signed)
                    return new Type[] { from };

                if (to == Types.Unsigned)
                    return new Type[] { from, new Unsigned(width) };
            }
            else if (from == Types.Integer)
            {
                // Integer goes straight to a vector of the target width, and reaches Signed or
                // Unsigned only through that vector.
                if (to == Types.StdLogicVector)
                    return new Type[] { from, new StdLogicVector(width) };

                if (to == Types.Signed)
                    return new Type[] { from, new StdLogicVector(width), new Signed(width) };

                if (to == Types.Unsigned)
                    return new Type[] { from, new StdLogicVector(width), new Unsigned(width) };
            }

            return null;
        }

        /// <summary>
        /// Handles array sources whose width differs from the target's. Each chain resizes through
        /// a StdLogicVector of the target width, and a vector source is first read as Unsigned or
        /// Signed at its own width according to its Gezel sign. For an 8-bit signed vector to
        /// Unsigned(16), the chain is vector, Signed(8), StdLogicVector(16), Unsigned(16).
        /// </summary>
        private static Type[] getArrayConversionsWithWidthShift(ArrayType from, GezelType fromGezelType, ArrayType to, GezelType toGezelType)
        {
            int fromWidth = from.Width;
            int toWidth = to.Width;

            if (from == Types.StdLogicVector)
            {
                if (to == Types.StdLogicVector)
                {
                    // Without a Gezel type the sign of the source vector is unknown, so no chain
                    // is given.
                    if (fromGezelType == null)
                        return null;

                    if (!fromGezelType.Signed)
                        return new Type[] { from, new Unsigned(fromWidth), new StdLogicVector(toWidth) };
                    else
                        return new Type[] { from, new Signed(fromWidth), new StdLogicVector(toWidth) };
                }

                if (to == Types.Signed)
                {
                    if (fromGezelType == null)
                    {
                        return null;
                    }

                    if (!fromGezelType.Signed)
                        return new Type[] { from, new Unsigned(fromWidth), new StdLogicVector(toWidth), new Signed(toWidth) };
                    else
                        return new Type[] { from, new Signed(fromWidth), new StdLogicVector(toWidth), new Signed(toWidth) };
                }

                if (to == Types.Unsigned)
                {
                    if (fromGezelType == null)
                        return null;

                    if (!fromGezelType.Signed)
                        return new Type[] { from, new Unsigned(fromWidth), new StdLogicVector(toWidth), new Unsigned(toWidth) };
                    else
                        return new Type[] { from, new Signed(fromWidth), new StdLogicVector(toWidth), new Unsigned(toWidth) };

                }

                // An Integer target throws here instead of returning null.
                if (to == Types.Integer)
                {
                    throw new NotSupportedException("Integer target is invalid");
                }
            }
            else if (from == Types.Unsigned)
            {
                if (to == Types.StdLogicVector)
                    return new Type[] { from, new StdLogicVector(toWidth) };

                if (to == Types.Signed)
                    return new Type[] { from, new StdLogicVector(toWidth), new Signed(toWidth) };

                if (to == Types.Unsigned)
                    return new Type[] { from, new StdLogicVector(toWidth), new Unsigned(toWidth) };

                if (to == Types.Integer)
                {
                    throw new NotSupportedException("Integer target is invalid");
                }
            }
            else if (from == Types.Signed)
            {
                if (to == Types.StdLogicVector)
                    return new Type[] { from, new StdLogicVector(toWidth) };

                if (to == Types.Signed)
                    return new Type[] { from, new StdLogicVector(toWidth), new Signed(toWidth) };

                if (to == Types.Unsigned)
                    return new Type[] { from, new StdLogicVector(toWidth), new Unsigned(toWidth) };

                if (to == Types.Integer)
                {

                    throw new NotSupportedException("Integer target is invalid");
                }
            }
            else if (from == Types.Integer)
            {
                // An Integer source throws whatever the target, though GetConversion handles
                // Integer sources before reaching this table.
                throw new NotSupportedException("Integer target is invalid");
            }

            return null;
        }

        /// <summary>
        /// With width checks on and an array target, an Integer source goes to getArrayConversions,
        /// and an array source goes to the equal-width or width-shift table by comparing widths. In
        /// that case a StdLogic source uses the simple rules and any other source gets null. With
        /// width checks off, or with a non-array target, every pair uses the simple rules, which
        /// may throw. For example, Unsigned(4) to Signed(8) with checks on yields Unsigned(4),
        /// StdLogicVector(8), Signed(8).
        /// </summary>
        public static TypeConversionResult GetConversion(Type from, Type to, GezelType fromGezelType, GezelType toGezelType, bool ignoreWidthDifference)
        {
            Type[] conversion;

            if (to is ArrayType && !ignoreWidthDifference)
            {

                // Integer is tested before the array branches, so an Integer source never reaches
                // the width-shift table.
                if (from.TypeId == Types.Integer)
                {
                    conversion = getArrayConversions(from, fromGezelType, (ArrayType)to);

                    if (conversion != null)
                        return new TypeConversionResult(conversion, false);
                    else
                        return null;
                }



                if (from is ArrayType && from.Width == to.Width)
                {
                    conversion = getArrayConversions(from, fromGezelType, (ArrayType)to);

                    if (conversion != null)
                        return new TypeConversionResult(conversion, false);
                    else
                        return null;
                }
                else if (from is ArrayType && from.Width != to.Width)
                {
                    conversion = getArrayConversionsWithWidthShift((ArrayType)from, fromGezelType, (ArrayType)to, toGezelType);

                    if (conversion != null)
                        return new TypeConversionResult(conversion, false);
                    else
                        return null;
                }
                else if (from is StdLogic)
                {
                    conversion = getSimpleConversions(from, to, fromGezelType);

                    if (conversion != null)
                        return new TypeConversionResult(conversion, false);
                    else
                        return null;
                }
            }
            else
            {
                conversion = getSimpleConversions(from, to, fromGezelType);

                if (conversion != null)
                    return new TypeConversionResult(conversion, false);
                else
                    return null;
            }

            // Reached when the target is an array type and the source is neither Integer, an array
            // type nor StdLogic.
            return null;
        }

        /// <summary>
        /// Tries each type in the set and keeps the chain with the smallest Depth. On a tie the
        /// earlier chain stays, and a null candidate never replaces a chain already found. If no
        /// candidate has a chain the result is null, and an exception from any candidate stops the
        /// search.
        /// </summary>
        public static TypeConversionResult GetConversion(TypeSet from, Type to, GezelType fromGezelType, GezelType toGezelType, bool ignoreWidthDifferences)
        {
            // The set must not be empty; this is checked only in debug builds, and in other builds
            // an empty set gives null.
            System.Diagnostics.Debug.Assert(from.Count > 0);

            TypeConversionResult shortest = null;

            for (int i = 0; i < from.Count; i++)
            {
                TypeConversionResult candidate = GetConversion(from[i], to, fromGezelType, toGezelType, ignoreWidthDifferences);

                if (shortest == null)
                    shortest = candidate;
                else if (candidate != null && candidate.Depth < shortest.Depth)
                    shortest = candidate;
            }

            return shortest;
        }

        /// <summary>
        /// Conversion without GezelTypes and with widths taken into account.
        /// </summary>
        public static TypeConversionResult GetConversion(TypeSet from, Type to)
        {
            return GetConversion(from, to, null, null, false);
        }
    }
}
