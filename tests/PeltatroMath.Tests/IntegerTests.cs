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
            Integer x = new Integer(160, a.ToString(), false);
            Integer y = new Integer(160, b.ToString(), false);

            Assert.Equal((a + b).ToString(), (x + y).ToDecimalString());
            Assert.Equal((a * b).ToString(), (x * y).ToDecimalString());
            Assert.True(x > y);
            Assert.False(x < y);
        }
    }
}
