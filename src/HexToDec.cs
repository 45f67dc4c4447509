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
       c = { 0 }, //var for overall result. standard init for BigDec
       e = IntToDec(1), //var to represent order start value 16^0==1
       i = IntToDec(16); //var to represent what to multiply inc with due to hexadecimal base

      for (int l = 0; l < hex.Length; l++)
      {
        int[] m = IntToDec(HexCharToDec(hex[hex.Length - 1 - l])); //digit values to add
        int[] n = MulDec(e, m); //actually our value to ad to result: e*m
        c = AddDec(c, n);
        e = MulDec(e, i);
      } //repeat for all digits in hexadecimal string
      string k = "";
      for (int l = 0; l < c.Length; l++)
      {
        k = c[l] + k;
      }
      return k;
    }

    //converts hexadecimal digit to corresponding integer
    private static int HexCharToDec(char ch)
    {
      if (ch >= '0' && ch <= '9') return (ch - '0');
      if (ch >= 'a' && ch <= 'f') return (ch - 'a' + 10);
      if (ch >= 'A' && ch <= 'F') return (ch - 'A' + 10);

      return 0;
    }

    //removes leading zeros from a BigDec (mid-string ones work for no calculation)
    private static int[] DropLeadingZeroes(int[] _a)
    {
      int j = _a.Length;
      while (j > 1 && (_a[j - 1]) == 0)
        j--; //trailing zeroes in little endian!



      int[] k = new int[j]; //init new output BigDec
      for (int i = 0; i < j; i++)
      {
        k[i] = _a[i];
      }
      return k;
    }

    //adds two BigDecs (also carries over)
    private static int[] AddDec(int[] _a, int[] _b)
    {
      int j = Math.Max(_a.Length, _b.Length) + 1; //init loop and result var length

      int[] k = new int[j];
      int i = 0;
      for (int l = 0; l < j; l++)
      {
        int m = ((l < _a.Length ? _a[l] : 0) + (l < _b.Length ? _b[l] : 0) + i);
        i = 0;
        if (m >= 10)
        {
          int n = m % 10;

          i = (m - n) / 10; //carry
          m = n;
        }
        k[l] = m;
      }

      return DropLeadingZeroes(k);
    }


    private static int[] Mul10Dec(int[] _a, int m)
    {
      int[] k = new int[_a.Length + m];
      for (int i = 0; i < m; i++)
      {
        k[i] = 0;
      }

      for (int i = 0; i < _a.Length; i++)
      {
        k[i + m] = _a[i];
      }

      return DropLeadingZeroes(k);
    }

    //converts an integer to a BigDec
    private static int[] IntToDec(int _a)
    {
      int[] j = new int[5];
      for (int i = 0; i < j.Length; i++)
      {
        j[i] = (_a % 10);
        _a = (_a - j[i]) / 10;
      }

      return DropLeadingZeroes(j);
    }

    //multiplies 2 BigDecs. 
    //please use powers of 10 or insignificant numbers (eg 1) as second param to 
    //avoid wasted CPU cycles through iterations that lead to nothing
    private static int[] MulDec(int[] _a, int[] _b)
    {
      int j = _a.Length + _b.Length;
      int[] k = new int[j];
      for (int i = 0; i < j; i++)
      {
        k[i] = 0;
      }

      for (int i = 0; i < _b.Length; i++)
      {
        int l = _b[i];
        int[] m = new int[_a.Length + 1];
        int n = 0;
        for (int o = 0; o < _a.Length + 1; o++)
        {
          int p = ((o < _a.Length ? _a[o] : 0) * l + n);
          n = 0;
          if (p >= 10)
          {
            int q = p % 10;

            n = (p - q) / 10; //carry
            p = q;
          }
          m[o] = p;
        }

        m = Mul10Dec(m, i);
        k = AddDec(k, m);

      }

      return DropLeadingZeroes(k);
    }

  }
}
