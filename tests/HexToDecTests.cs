/*
 * Checks HexToDec.Convert on a result past 64 bits, on mixed case, on non-hex characters and on
 * empty input.
 */
using ExtUtils;
using Xunit;

namespace ExtUtils.Tests
{
  public class HexToDecTests
  {
    [Fact]
    public void ConvertsPastWhatLongHolds()
    {
      Assert.Equal("26", HexToDec.Convert("1A"));
      // 16^16 is 2^64, one past the largest ulong.
      Assert.Equal("18446744073709551616", HexToDec.Convert("10000000000000000"));
    }

    [Theory]
    [InlineData("ffFF", "65535")]
    [InlineData("g1", "1")]
    [InlineData("", "0")]
    public void ReadsBothCasesNonDigitsAsZeroAndEmptyAsZero(string hex, string dec)
    {
      Assert.Equal(dec, HexToDec.Convert(hex));
    }
  }
}
