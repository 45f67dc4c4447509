/*
 * Converts a hexadecimal string to its decimal string using exact arithmetic on little-endian
 * digit arrays, where index 0 holds the units, so the value is not limited by any built-in numeric
 * type. Convert reads the hex digits from the last character and multiplies a running power of
 * sixteen by each digit with MulDec. It adds each product into the total with AddDec. Every helper
 * passes its output through DropLeadingZeroes, so each array keeps a nonzero top digit, except the
 * single-element zero.
 */
using System;

namespace ExtUtils
{
  public static class HexToDec
  {
    //main function. Receives hexadecimal string, returns decimal string
    //The decimal can exceed long, int, double and such, this is why BigDec is used 

    public static string Convert(string hex)
    {
      int[]
       result = { 0 }, //var for overall result. standard init for BigDec
       order = IntToDec(1), //var to represent order start value 16^0==1
       hexBase = IntToDec(16); //var to represent what to multiply order with due to hexadecimal base

      // Index hex.Length-1-l reads the rightmost character first, so order equals 16^l for it. For
      // "1F", 'F' gives 15*1 and result 15, then order becomes 16. '1' then gives 1*16 and result
      // 31. An empty string skips the loop and returns "0".
      for (int l = 0; l < hex.Length; l++)
      {
        int[] digit = IntToDec(HexCharToDec(hex[hex.Length - 1 - l])); //digit values to add
        int[] value = MulDec(order, digit); //actually our value to ad to result: order*digit
        result = AddDec(result, value);
        order = MulDec(order, hexBase);
      } //repeat for all digits in hexadecimal string
      string dec = "";
      // Each digit is prepended because the array is little-endian, so the highest index ends up
      // leftmost in the text.
      for (int l = 0; l < result.Length; l++)
      {
        dec = result[l] + dec;
      }
      return dec;
    }

    //converts hexadecimal digit to corresponding integer
    private static int HexCharToDec(char ch)
    {
      if (ch >= '0' && ch <= '9') return (ch - '0');
      if (ch >= 'a' && ch <= 'f') return (ch - 'a' + 10);
      if (ch >= 'A' && ch <= 'F') return (ch - 'A' + 10);

      // Any character outside 0-9, a-f and A-F counts as digit 0 instead of raising an error.
      return 0;
    }

    //removes leading zeros from a BigDec (mid-string ones work for no calculation)
    private static int[] DropLeadingZeroes(int[] _a)
    {
      int length = _a.Length;
      // The loop stops at length 1, so an all-zero array shrinks to {0} rather than to an empty
      // array.
      while (length > 1 && (_a[length - 1]) == 0)
        length--; //trailing zeroes in little endian!



      int[] result = new int[length]; //init new output BigDec
      for (int i = 0; i < length; i++)
      {
        result[i] = _a[i];
      }
      return result;
    }

    //adds two BigDecs (also carries over)
    private static int[] AddDec(int[] _a, int[] _b)
    {
      // One extra position holds the final carry. Each column sums to at most 9+9+1=19, so carry
      // never exceeds 1.
      int length = Math.Max(_a.Length, _b.Length) + 1; //init loop and result var length

      int[] result = new int[length];
      int carry = 0;
      for (int l = 0; l < length; l++)
      {
        int digit = ((l < _a.Length ? _a[l] : 0) + (l < _b.Length ? _b[l] : 0) + carry);
        carry = 0;
        if (digit >= 10)
        {
          int units = digit % 10;

          carry = (digit - units) / 10;
          digit = units;
        }
        result[l] = digit;
      }

      return DropLeadingZeroes(result);
    }


    /// <summary>
    /// Multiplies by 10^power by shifting every digit up power places and filling the low places
    /// with zeros.
    /// </summary>
    private static int[] Mul10Dec(int[] _a, int power)
    {
      int[] result = new int[_a.Length + power];
      for (int i = 0; i < power; i++)
      {
        result[i] = 0;
      }

      for (int i = 0; i < _a.Length; i++)
      {
        result[i + power] = _a[i];
      }

      return DropLeadingZeroes(result);
    }

    //converts an integer to a BigDec
    private static int[] IntToDec(int _a)
    {
      // Five decimal places cover values up to 99999, and Convert only passes values from 0 to 16.
      int[] digits = new int[5];
      for (int i = 0; i < digits.Length; i++)
      {
        digits[i] = (_a % 10);
        _a = (_a - digits[i]) / 10;
      }

      return DropLeadingZeroes(digits);
    }

    //multiplies 2 BigDecs. 
    //please use powers of 10 or insignificant numbers (eg 1) as second param to 
    //avoid wasted CPU cycles through iterations that lead to nothing
    private static int[] MulDec(int[] _a, int[] _b)
    {
      int length = _a.Length + _b.Length;
      int[] result = new int[length];
      for (int i = 0; i < length; i++)
      {
        result[i] = 0;
      }

      for (int i = 0; i < _b.Length; i++)
      {
        int factor = _b[i];
        // Each digit of _b times _a needs one extra place. A column is at most 9*9+8=89, so carry
        // is at most 8.
        int[] product = new int[_a.Length + 1];
        int carry = 0;
        for (int o = 0; o < _a.Length + 1; o++)
        {
          int digit = ((o < _a.Length ? _a[o] : 0) * factor + carry);
          carry = 0;
          if (digit >= 10)
          {
            int units = digit % 10;

            carry = (digit - units) / 10;
            digit = units;
          }
          product[o] = digit;
        }

        // Shifting by i lines the partial product up with the place of _b[i] before it is summed
        // into result.
        product = Mul10Dec(product, i);
        result = AddDec(result, product);

      }

      return DropLeadingZeroes(result);
    }

  }
}
