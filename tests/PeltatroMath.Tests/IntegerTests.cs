/*
 * Checks the Integer type against System.Numerics.BigInteger. Each case builds operands from short
 * "type value" strings and runs an Integer operation. It then compares the result with the same
 * operation done on unbounded BigIntegers and wrapped to the result's width and signedness. Words
 * reads every storage word of an Integer, not only the bits inside its width, so a result that
 * leaves stale high words or skips sign extension fails. The theories pass the same op symbol to
 * Apply and Expected, so a new operator needs a case in both switches.
 */
using System;
using System.Numerics;
using Peltatro.Math;
using Xunit;

namespace Peltatro.Math.Tests
{
    public class IntegerTests
    {
        [Fact]
        public void SumProductAndComparisonMatchBigInteger()
        {
            BigInteger a = BigInteger.Parse("123456789012345678901");
            BigInteger b = BigInteger.Parse("987654321098765");
            // Both operands are 160-bit unsigned values. Neither the sum nor the product of these
            // values, about 117 bits, comes near that width, so the plain BigInteger results need
            // no Wrap.
            Integer x = new Integer(160, a.ToString(), false);
            Integer y = new Integer(160, b.ToString(), false);

            Assert.Equal((a + b).ToString(), (x + y).ToDecimalString());
            Assert.Equal((a * b).ToString(), (x * y).ToDecimalString());
            Assert.True(x > y);
            Assert.False(x < y);
        }

        // "tc8 -4" is an 8-bit signed -4, "ns40 7" a 40-bit unsigned 7.
        static Integer IntegerOf(string text)
        {
            string[] parts = text.Split(' ');
            // The width follows the two-letter prefix, so Substring(2) turns "tc8" into 8. Any
            // prefix other than "tc" makes an unsigned Integer.
            return new Integer(int.Parse(parts[0].Substring(2)), parts[1], parts[0].StartsWith("tc"));
        }

        static bool IsSigned(string type) { return type.StartsWith("tc"); }
        /// <summary>
        /// IsSigned and WidthOf accept either a bare type such as "ns16" or a full "ns16 5", since
        /// WidthOf reads only the part before the first space. ValueOf needs the full form.
        /// </summary>
        static int WidthOf(string type) { return int.Parse(type.Split(' ')[0].Substring(2)); }
        static BigInteger ValueOf(string text) { return BigInteger.Parse(text.Split(' ')[1]); }

        // What all of x's words stand for, so stale or unextended words above the width show.
        static BigInteger Words(Integer x)
        {
            BigInteger v = 0;
            // Content holds 32-bit words least significant first, so the loop starts from the top
            // word and shifts the earlier sum up one word each step.
            for (int i = x.Content.Length - 1; i >= 0; i--)
                v = (v << 32) + x.Content[i];
            // A signed value is read as two's complement over all of its words. For a single word
            // 0xFFFFFFFC, the loop gives 4294967292, and subtracting 2^32 yields -4.
            bool negative = x.Signed && (x.Content[x.Content.Length - 1] & 0x80000000) != 0;
            return negative ? v - (BigInteger.One << (32 * x.Content.Length)) : v;
        }

        static BigInteger Wrap(BigInteger v, string type)
        {
            BigInteger m = BigInteger.One << WidthOf(type);
            // The double modulo maps negatives into [0, m): for "ns8", -4 % 256 is -4, and adding
            // 256 gives 252. A signed type then moves the upper half down, so "tc8" turns 252 back
            // into -4.
            v = ((v % m) + m) % m;
            return IsSigned(type) && v >= m / 2 ? v - m : v;
        }

        static BigInteger FloorMod(BigInteger a, BigInteger b)
        {
            BigInteger r = BigInteger.Remainder(a, b);
            // BigInteger.Remainder takes the dividend's sign; when that differs from the
            // divisor's, adding the divisor gives the floor result. For 10 mod -3, the remainder
            // is 1, so the result is 1 + -3 = -2, while -10 mod -3 stays -1.
            return r != 0 && (r < 0) != (b < 0) ? r + b : r;
        }

        static BigInteger Expected(string op, string a, string b)
        {
            BigInteger x = ValueOf(a);
            switch (op)
            {
                case "+": return x + ValueOf(b);
                case "-": return x - ValueOf(b);
                case "*": return x * ValueOf(b);
                // Division truncates toward zero, while % goes through FloorMod.
                case "/": return BigInteger.Divide(x, ValueOf(b));
                case "%": return FloorMod(x, ValueOf(b));
                case "&": return x & ValueOf(b);
                case "|": return x | ValueOf(b);
                case "^": return x ^ ValueOf(b);
                // For BigInteger's unbounded two's complement, ~x equals -x - 1, so -6 becomes 5.
                case "~": return -x - 1;
                // For the shifts, b is a bare bit count, not a "type value" string.
                case "<<": return x << int.Parse(b);
                // An arithmetic right shift is a floor division by 2^b. So -4 >> 1 gives (-4 - 0)
                // / 2 = -2, and -4 >> 9 gives (-4 - 508) / 512 = -1.
                case ">>": BigInteger m = BigInteger.One << int.Parse(b); return (x - FloorMod(x, m)) / m;
                // Any other op is concatenation: b, wrapped unsigned to its own width, goes above
                // a, also wrapped unsigned. So "tc8 -1" # "ns8 52" gives 52 * 256 + 255 = 13567.
                default: return (Wrap(ValueOf(b), "ns" + WidthOf(b)) << WidthOf(a)) + Wrap(x, "ns" + WidthOf(a));
            }
        }

        /// <summary>
        /// Calls the static Integer form that writes into r. It parses b as a second operand,
        /// except for ~, which ignores it, and the shifts, which read it as a count.
        /// </summary>
        static void Apply(string op, ref Integer r, Integer a, string b)
        {
            switch (op)
            {
                case "+": Integer.Add(ref r, a, IntegerOf(b)); break;
                case "-": Integer.Subtract(ref r, a, IntegerOf(b)); break;
                case "*": Integer.Multiply(ref r, a, IntegerOf(b)); break;
                case "/": Integer.Divide(ref r, a, IntegerOf(b)); break;
                case "%": Integer.Mod(ref r, a, IntegerOf(b)); break;
                case "&": Integer.And(ref r, a, IntegerOf(b)); break;
                case "|": Integer.Or(ref r, a, IntegerOf(b)); break;
                case "^": Integer.Xor(ref r, a, IntegerOf(b)); break;
                case "~": Integer.Not(ref r, a); break;
                case "<<": Integer.ShiftLeft(ref r, a, int.Parse(b)); break;
                case ">>": Integer.ShiftRight(ref r, a, int.Parse(b)); break;
                default: Integer.Concat(ref r, a, IntegerOf(b)); break;
            }
        }

        [Theory]
        // mixed-sign add and subtract: a shorter negative operand is sign extended, above both operands too
        [InlineData("+", "tc64", "tc8 -1", "ns96 5")]
        [InlineData("+", "tc40", "tc8 -1", "tc8 -1")]
        [InlineData("-", "tc40", "tc8 -1", "ns40 1")]
        [InlineData("-", "tc40", "tc8 1", "tc8 -1")]
        // products: each row's carry, and the result's width
        [InlineData("*", "ns107", "ns107 151240458308235922632426852837360", "ns107 88695829793307386622424357837736")]
        [InlineData("*", "tc123", "tc123 1416980969855845163629825134547354778", "ns12 4")]
        // division: one-word divisor in a two-word array, wider result, multi-word divisor (qhat lowered),
        // a top divisor word of 0xFFFFFFFF, a dividend shorter than the divisor
        [InlineData("/", "ns33", "ns33 100", "ns33 7")]
        [InlineData("/", "ns64", "ns8 100", "ns8 7")]
        [InlineData("/", "ns104", "ns104 3306979092043556864720210435632", "ns104 8796093022207")]
        [InlineData("%", "ns106", "ns106 64", "ns105 18446744073709551615")]
        [InlineData("%", "ns96", "ns32 5", "ns96 1180591620717411303424")]
        // modulo takes the divisor's sign
        [InlineData("%", "tc8", "tc8 10", "tc8 -3")]
        [InlineData("%", "tc8", "tc8 -10", "tc8 -3")]
        [InlineData("%", "ns64", "ns64 1099511627776", "ns64 3")]
        // bitwise operators sign extend the shorter operand
        [InlineData("&", "tc40", "tc8 -1", "ns40 4294967296")]
        [InlineData("|", "ns8", "tc4 -1", "ns8 0")]
        [InlineData("^", "tc40", "tc8 -1", "ns40 4294967296")]
        [InlineData("~", "ns64", "tc8 -6", "")]
        // shifts: arithmetic right shift, past the width, whole words, into other widths
        [InlineData(">>", "tc8", "tc8 -4", "1")]
        [InlineData(">>", "tc8", "tc8 -4", "9")]
        [InlineData("<<", "ns64", "ns64 1", "32")]
        [InlineData("<<", "ns64", "ns64 1", "70")]
        [InlineData("<<", "tc64", "tc8 -1", "4")]
        [InlineData(">>", "ns32", "ns96 123456789012345678901234567", "40")]
        // concatenation leaves out a's sign fill
        [InlineData("#", "ns16", "tc8 -1", "ns8 52")]
        public void StaticFormsIntoAUsedResultMatchBigInteger(string op, string result, string a, string b)
        {
            // The result starts as -1 in its own width rather than as a fresh Integer. Any word
            // the operation fails to overwrite or extend then still differs from the expected
            // value.
            Integer r = IntegerOf(result + " -1");

            Apply(op, ref r, IntegerOf(a), b);

            // The unbounded expected value is wrapped to the result's width and signedness, then
            // compared with every word of r.
            Assert.Equal(Wrap(Expected(op, a, b), result), Words(r));
        }

        [Theory]
        [InlineData("<<", "ns64 12345678901", "36")]
        [InlineData(">>", "ns96 123456789012345678901", "36")]
        [InlineData("/", "ns96 123456789012345678901234567", "ns96 98765432109876")]
        [InlineData("%", "ns32 100", "ns32 7")]
        [InlineData("&", "ns40 1099511627775", "ns8 15")]
        public void AResultSharingTheOperandMatchesBigInteger(string op, string a, string b)
        {
            Integer x = IntegerOf(a);

            // x is both the result and the first operand, so the operation must read its inputs
            // before overwriting them.
            Apply(op, ref x, x, b);

            Assert.Equal(Wrap(Expected(op, a, b), a), Words(x));
        }

        [Theory]
        [InlineData("ns40 4294967296", "ns8 1")]
        [InlineData("tc8 -1", "tc40 -4294967296")]
        [InlineData("tc40 4294967296", "ns8 1")]
        public void ComparisonsAcrossWordCountsMatchBigInteger(string a, string b)
        {
            BigInteger x = ValueOf(a), y = ValueOf(b);

            // All four comparison operators run on operands whose widths need different word
            // counts, and their answers are compared as one array.
            Assert.Equal(new[] { x > y, x < y, x >= y, x <= y }, new[] { IntegerOf(a) > IntegerOf(b), IntegerOf(a) < IntegerOf(b), IntegerOf(a) >= IntegerOf(b), IntegerOf(a) <= IntegerOf(b) });
        }

        [Fact]
        public void GetRangeKeepsOnlyTheRangeInTheResultsWords()
        {
            Integer r = new Integer(8, false), s = new Integer(8, true);

            // Bits 4 through 11 are taken. 1311768467463790320 is 0x123456789ABCDEF0, whose bits
            // 4..11 are 0xEF. For the signed source, -256 in 16 bits is 0xFF00, whose bits 4..11
            // are 0xF0, read as -16 in the signed 8-bit result.
            Integer.GetRange(ref r, IntegerOf("ns64 1311768467463790320"), 4, 11);
            Integer.GetRange(ref s, IntegerOf("tc16 -256"), 4, 11);

            Assert.Equal(new BigInteger(0xEF), Words(r));
            Assert.Equal(new BigInteger(-16), Words(s));
        }

        [Fact]
        public void SettersAndNegationLeaveNoStaleOrUnextendedWords()
        {
            // x and y start with all 96 bits set, so Assign must clear their upper words.
            Integer x = IntegerOf("ns96 -1"), y = IntegerOf("ns96 -1"), z = new Integer(8, true);

            x.Assign(5);
            y.Assign(5L);
            Integer.Negate(ref z, IntegerOf("tc8 1"));

            Assert.Equal(new BigInteger(5), Words(x));
            Assert.Equal(new BigInteger(5), Words(y));
            Assert.Equal("-1", z.ToDecimalString());
            // -128 is the lowest tc8 value, and its magnitude does not fit in seven bits.
            Assert.Equal("-128", IntegerOf("tc8 -128").ToDecimalString());
            Assert.Equal("-9", new Integer("-9").ToDecimalString());
            // A 64-bit signed Integer built from 0x80000000 must keep its top word zero rather
            // than extending bit 31 of the low word.
            Assert.Equal(new BigInteger(0x80000000u), Words(new Integer(64, 0x80000000u, true)));
        }

        [Fact]
        public void OrAndXorOperatorsAreSignedWhenEitherOperandIs()
        {
            // The unsigned 8-bit zero takes the signed operand's sign fill, so every bit of the
            // result is set and Words reads -1.
            Assert.Equal(new BigInteger(-1), Words(IntegerOf("tc4 -1") | IntegerOf("ns8 0")));
            Assert.Equal(new BigInteger(-1), Words(IntegerOf("tc4 -1") ^ IntegerOf("ns8 0")));
        }

        [Fact]
        public void GetStringTypeChecksEveryOctalDigit()
        {
            // A leading 0 marks octal, so "09" is Invalid because of its 9, while "017" passes.
            Assert.Equal(Integer.StringType.Invalid, Integer.GetStringType("09"));
            Assert.Equal(Integer.StringType.Octal, Integer.GetStringType("017"));
        }

        [Fact]
        public void AdditionDelegateAddsMultiWordNumbers()
        {
            uint[] a = { 0xFFFFFFFF, 0xFFFFFFFF }, b = { 1 }, result = new uint[3];
            AdditionDelegate adder = new AdditionDelegate();

            // Widths and signedness are given for result, first operand and second operand,
            // matching the arrays' 3, 2 and 1 words. init then binds those arrays.
            adder.Create(96, false, 64, false, 32, false);
            adder.init(result, a, b);

            // Invoke returns the bound result array itself. 0xFFFFFFFF_FFFFFFFF + 1 is 2^64,
            // stored least significant word first as {0, 0, 1}.
            Assert.Same(result, adder.Invoke());
            Assert.Equal(new uint[] { 0, 0, 1 }, result);
        }
    }
}
