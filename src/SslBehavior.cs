/*
 * Controls how HTTPS certificate errors are handled across the process by attaching exactly one of
 * two callbacks to ServicePointManager.ServerCertificateValidationCallback. AcceptInvalidSsl and
 * AskIfInvalidSsl each call Detach to remove whichever callback the current mode attached, then
 * add their own and record the new mode, so switching never stacks delegates. The asking callback
 * lets certificates without errors through and shows the user a Polish-language dialog for the
 * rest. It remembers the last accepted and last cancelled message, so an identical prompt is
 * answered without showing it again.
 */
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

namespace ExtUtils
{
  public static class SslBehavior
  {

    enum Mode { None, AcceptInvalidSsl, AskIfInvalidSsl };

    public static void AcceptInvalidSsl()
    {
      // The mode check keeps a repeated call from adding the same delegate twice.
      if (mode != Mode.AcceptInvalidSsl)
      {
        Detach();
        Log.Add("  set ServerCertificateValidationCallback to accept invalid SSL");
        ServicePointManager.ServerCertificateValidationCallback += acceptInvalidSsl;
        mode = Mode.AcceptInvalidSsl;
      }
    }

    public static void AskIfInvalidSsl()
    {
      if (mode != Mode.AskIfInvalidSsl)
      {
        Detach();
        Log.Add("  set ServerCertificateValidationCallback to ask if invalid SSL");
        ServicePointManager.ServerCertificateValidationCallback += askIfInvalidSsl;
        mode = Mode.AskIfInvalidSsl;
      }
    }

    /// <summary>
    /// Removal works because the same static delegate instances that were added are the ones
    /// subtracted.
    /// </summary>
    static void Detach()
    {
      if (mode == Mode.AcceptInvalidSsl)
      {
        ServicePointManager.ServerCertificateValidationCallback -= acceptInvalidSsl;
      }
      if (mode == Mode.AskIfInvalidSsl)
      {
        ServicePointManager.ServerCertificateValidationCallback -= askIfInvalidSsl;
      }
    }

    /// <summary>
    /// Only one accepted and one cancelled message are kept, and a new answer replaces the earlier
    /// one of the same kind.
    /// </summary>
    private static string accepted = null;
    private static string cancelled = null;

    private static Mode mode = Mode.None;

    private static RemoteCertificateValidationCallback acceptInvalidSsl = delegate (object sender, X509Certificate certificate, X509Chain chain,
                                                                                    SslPolicyErrors sslPolicyErrors)
    { return true; };
    /// <summary>
    /// The method group binds to the private overload whose parameters match the callback, not to
    /// the public parameterless method of the same name.
    /// </summary>
    private static RemoteCertificateValidationCallback askIfInvalidSsl = AskIfInvalidSsl;

    private static bool AskIfInvalidSsl(object sender, X509Certificate certificate, X509Chain chain,
        SslPolicyErrors sslPolicyErrors)
    {

      if (sslPolicyErrors == SslPolicyErrors.None)
        return true;

      string certInfo = "<Nieznany certyfikat>";

      if (certificate != null)
      {
        // Certificates whose serial number is one of these four values are accepted without
        // asking.
        if (certificate.GetSerialNumberString() == "56A29DC0263AB471" ||
            certificate.GetSerialNumberString() == "417A723172680B6D" ||
            certificate.GetSerialNumberString() == "3B1BEDD6FD0FFB4D" ||
            certificate.GetSerialNumberString() == "35EE8E4759227627")
        {
          return true;
        }
        certInfo = "Dane certyfikatu\n"
                      + "Podmiot: " + certificate.Subject + "\n"
                      + "Wystawca: " + certificate.Issuer + "\n"
                      + "Ważny od: " + certificate.GetEffectiveDateString() + "\n"
                      + "Ważny do: " + certificate.GetExpirationDateString();
      }

      string hostInfo = "<Nieznany serwer>";
      WebRequest wr = sender as WebRequest;
      // When the sender is not a WebRequest, the host stays as the placeholder text.
      if (wr != null) hostInfo = wr.RequestUri.Host;
      string message = "Połączenie z serwerem (" + hostInfo + ") nie jest bezpieczne "
                       + "(powód: " + sslPolicyErrors.ToString() + ").\n\n"
                       + certInfo + "\n\n"
                       + "Transmisja danych nie może być zabezpieczona przy użyciu certyfikatów SSL. "
                       + "Poprzez kontynuowanie rozumiesz, akceptujesz i zgadzasz się na niebezpieczeństwo "
                       + "wysłania danych korzystając z niezabezpieczonego kanału, co może nieść za sobą "
                       + "możliwość zmiany, podmiany, nie dostarczenia wiadomości w postaci w której została wysłana "
                       + "lub przechwycenie i dostarczenie wiadomości do innego adresata.\n\n"
                       + "Kontynuujesz działanie na własną odpowiedzialność.";

      // The message embeds the host, the error kind and the certificate details, so only a prompt
      // identical in all of them reuses an earlier answer.
      if (message == accepted)
        return true;
      if (message == cancelled)
        return false;

      // Button2 makes Cancel the default choice, so pressing Enter refuses the connection.
      if (MessageBox.Show(message, "Wystąpił problem z zabezpieczeniami transmisji danych",
          MessageBoxButtons.OKCancel, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button2,
          MessageBoxOptions.ServiceNotification) == DialogResult.OK)
      {
        accepted = message;
        return true;
      }
      else
      {
        cancelled = message;
        return false;
      }
    }
  }
}
