/*
 * Tests that SslBehavior and SslBehaviour install a process-wide certificate validation callback
 * and how it answers: accept mode passes any policy error, ask mode passes error-free results and
 * the certificate in known-serial.cer, and repeated or switched modes keep a single callback. Each
 * test calls the callback directly through ServicePointManager with a null sender and chain.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using ExtUtils;
using Xunit;

//the validation callback and SslBehavior's mode are process-wide
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ExtUtils.Tests
{
  //no test reaches the message box: each one passes before it is asked for
  public class SslTests
  {
    /// <summary>
    /// Loaded from the test output directory, so known-serial.cer must be copied there.
    /// </summary>
    static readonly X509Certificate knownSerial = new X509Certificate(
      System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "known-serial.cer"));

    static bool Validate(X509Certificate certificate, SslPolicyErrors errors)
    {
      // Invokes whatever delegate is installed; if none is set, this throws.
      return ServicePointManager.ServerCertificateValidationCallback(null, certificate, null, errors);
    }

    static int CallbackCount()
    {
      // Counts the delegates combined into the callback property.
      return ServicePointManager.ServerCertificateValidationCallback.GetInvocationList().Length;
    }

    //leaves SslBehavior in the wanted mode, whatever it was in, with its callback alone in the process
    static void ResetSslBehavior(Action wanted, Action other)
    {
      // Clearing first removes any handler an earlier test added, including one from SslBehaviour.
      ServicePointManager.ServerCertificateValidationCallback = null;
      other();
      wanted();
    }

    [Fact]
    public void SslBehaviorAcceptsInvalidCertificate()
    {
      ResetSslBehavior(SslBehavior.AcceptInvalidSsl, SslBehavior.AskIfInvalidSsl);
      Assert.True(Validate(null, SslPolicyErrors.RemoteCertificateChainErrors));
    }

    [Fact]
    public void SslBehaviourAcceptsInvalidCertificate()
    {
      // Ask then accept, so the final mode is accept.
      SslBehaviour.AskIfInvalidSsl();
      SslBehaviour.AcceptInvalidSsl();
      Assert.True(Validate(null, SslPolicyErrors.RemoteCertificateChainErrors));
    }

    [Fact]
    public void SslBehaviorPassesValidAndKnownCertificatesWithoutAsking()
    {
      ResetSslBehavior(SslBehavior.AskIfInvalidSsl, SslBehavior.AcceptInvalidSsl);
      Assert.True(Validate(null, SslPolicyErrors.None));
      // A chain error on the known certificate still returns true.
      Assert.True(Validate(knownSerial, SslPolicyErrors.RemoteCertificateChainErrors));
    }

    [Fact]
    public void SslBehaviourPassesValidCertificateWithoutAsking()
    {
      SslBehaviour.AcceptInvalidSsl();
      SslBehaviour.AskIfInvalidSsl();
      // Without any clearing, exactly one callback must be installed after both calls.
      Assert.Equal(1, CallbackCount());
      Assert.True(Validate(knownSerial, SslPolicyErrors.None));
    }

    [Fact]
    public void SslBehaviorKeepsOneCallbackAcrossModes()
    {
      ResetSslBehavior(SslBehavior.AcceptInvalidSsl, SslBehavior.AskIfInvalidSsl);
      SslBehavior.AskIfInvalidSsl();
      // Asking twice must not add a second handler.
      SslBehavior.AskIfInvalidSsl();
      Assert.Equal(1, CallbackCount());
      SslBehavior.AcceptInvalidSsl();
      Assert.Equal(1, CallbackCount());
      // After the switches, accept mode also passes a name mismatch.
      Assert.True(Validate(null, SslPolicyErrors.RemoteCertificateNameMismatch));
    }
  }
}
