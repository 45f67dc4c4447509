/*
 * Exercises Log against a fresh temp file each time: Prepare with true writes a header that Add
 * then appends messages and exception chains to, Prepare with false writes nothing, and the time
 * helpers give UTC in one fixed format.
 */
using System;
using System.IO;
using ExtUtils;
using Xunit;

namespace ExtUtils.Tests
{
  public class LogTests
  {
    static string TempLogName()
    {
      // A new Guid per call keeps tests from sharing a log file.
      return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
    }

    [Fact]
    public void PreparesAndAppendsMessagesAndExceptions()
    {
      string name = TempLogName();
      Log.Prepare(true, name);
      Log.Add("komunikat");
      Log.Add(new Exception("zewnętrzny", new Exception("wewnętrzny")), "pobieranie");
      Log.Add(new Exception("bez opisu"));

      // The file is read before it is deleted; entries 3, 4 and 11 are not asserted.
      string[] lines = File.ReadAllLines(name);
      File.Delete(name);
      Assert.Equal("log: " + name, lines[0]);
      Assert.Matches(@"^\d{4}-\d\d-\d\dT\d\d:\d\d:\d\dZ$", lines[1]);
      Assert.Equal("platform: " + Environment.OSVersion.Platform, lines[2]);
      Assert.Equal("komunikat", lines[5]);
      Assert.Equal("Niepowodzenie, wyjątek (pobieranie): zewnętrzny", lines[6]);
      Assert.StartsWith("Stos wywołań:", lines[7]);
      // The inner exception gets its own heading and stack trace, so one nested exception adds
      // four lines.
      Assert.Equal("Wewnętrzny wyjątek wewnętrzny", lines[8]);
      Assert.StartsWith("Stos wywołań:", lines[9]);
      Assert.Equal("Niepowodzenie, wyjątek: bez opisu", lines[10]);
      Assert.Equal(12, lines.Length);
    }

    [Fact]
    public void WritesNothingWhenNotUsed()
    {
      string name = TempLogName();
      Log.Prepare(false, name);
      Log.Add("komunikat");
      Assert.False(File.Exists(name));
    }

    [Fact]
    public void GivesCanonicalUtcTime()
    {
      // A DateTime of unspecified kind keeps its fields as given and gains a Z suffix.
      Assert.Equal("2026-03-04T05:06:07Z", Log.DateTimeToCanonicalRepresentation(new DateTime(2026, 3, 4, 5, 6, 7)));
      DateTime now = DateTime.ParseExact(Log.NowInCanonicalRepresentation(), "yyyy-MM-ddTHH:mm:ssZ", null);
      // Allows up to a minute of lag, and one second the other way.
      Assert.InRange((DateTime.UtcNow - now).TotalSeconds, -1, 60);
    }
  }
}
