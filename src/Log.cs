/*
 * Writes diagnostic lines to a text file through shared static state. Prepare sets whether logging
 * is on and which file to use, truncates that file and writes a header with the UTC time and OS
 * version. Each Add then reopens the file in append mode, writes and closes it. Until Prepare
 * turns logging on, every Add does nothing, and any write failure is swallowed.
 */
using System;
using System.IO;

namespace ExtUtils
{
  public class Log
  {
    static bool useLog = false;
    static string logFileName = "diag.log";
    static StreamWriter logFile;


    /// <summary>
    /// Formats the fields as given without converting time zones, so the trailing Z is only
    /// accurate when the caller passes UTC, as NowInCanonicalRepresentation does.
    /// </summary>
    public static string DateTimeToCanonicalRepresentation(DateTime ahora)
    {
      return ahora.Year.ToString("0000") + "-" + ahora.Month.ToString("00") + "-" + ahora.Day.ToString("00")
           + "T"
           + ahora.Hour.ToString("00") + ":" + ahora.Minute.ToString("00") + ":" + ahora.Second.ToString("00")
         + "Z";
    }
    public static string NowInCanonicalRepresentation()
    {
      return DateTimeToCanonicalRepresentation(DateTime.Now.ToUniversalTime());
    }
    public static void Prepare(bool _useLog, string _logFileName = "diag.log")
    {
      useLog = _useLog;
      logFileName = _logFileName;
      if (useLog)
      {
        try
        {
          // Without the append flag the writer replaces any existing file, so each Prepare starts
          // a fresh log.
          using (logFile = new StreamWriter(logFileName))
          {
            logFile.WriteLine("log: " + _logFileName);
            logFile.WriteLine(NowInCanonicalRepresentation());
            logFile.WriteLine("platform: " + Environment.OSVersion.Platform);
            logFile.WriteLine("   major: " + Environment.OSVersion.Version.Major);
            logFile.WriteLine("   minor: " + Environment.OSVersion.Version.Minor);
            logFile.Close();
          }
        }
        catch { }
      }
    }

    public static void Add(string message)
    {
      if (useLog)
      {
        try
        {
          using (logFile = new StreamWriter(logFileName, true))
          {
            logFile.WriteLine(message);
            logFile.Close();
          }
        }
        catch { }
      }
    }
    /// <summary>
    /// Writes the Polish-language failure line and the stack trace, plus one level of inner
    /// exception when present, each as its own Add call.
    /// </summary>
    public static void Add(System.Exception ex, string message = null)
    {
      if (string.IsNullOrEmpty(message))
        Log.Add("Niepowodzenie, wyjątek: " + ex.Message);
      else
        Log.Add("Niepowodzenie, wyjątek (" + message + "): " + ex.Message);
      Log.Add("Stos wywołań: " + ex.StackTrace);
      if (ex.InnerException != null)
      {
        Log.Add("Wewnętrzny wyjątek " + ex.InnerException.Message);
        Log.Add("Stos wywołań: " + ex.InnerException.StackTrace);
      }
    }

  }
}
