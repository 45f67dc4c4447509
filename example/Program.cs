/*
 * Turns each argument into either a decimal number or a downloaded page; the log is prepared once
 * before the loop, and download failures are logged and printed instead of ending the run.
 */
using System;
using System.Net;
using ExtUtils;

namespace Example
{
  //prints the decimal of each hexadecimal argument, downloads each https:// argument
  class Program
  {
    static void Main(string[] args)
    {
      Log.Prepare(true);
      foreach (string arg in args)
      {
        if (!arg.StartsWith("https://"))
        {
          Console.WriteLine(HexToDec.Convert(arg));
          continue;
        }
        SslBehavior.AskIfInvalidSsl();
        try
        {
          using (WebClient client = new WebClient())
          {
            Console.WriteLine(client.DownloadString(arg));
          }
        }
        catch (Exception ex)
        {
          Log.Add(ex, arg);
          Console.WriteLine(ex.Message);
        }
      }
    }
  }
}
