/*
 * Installs a process-wide certificate validation callback on ServicePointManager: either one that
 * passes every certificate, or one that shows a dialog when validation reports errors. The
 * prompting callback keeps the last accepted and the last cancelled message text in static fields,
 * so an identical failure is answered again without asking. Whichever method runs last sets the
 * behaviour.
 */
using System.Net.Security;

namespace ExtUtils
{
	public static class SslBehaviour
	{
		#region Configuration of SSL behaviour

		/// <summary>
		/// Holds the full message text the user last confirmed with OK. It is compared by string
		/// equality, so a different host, error or certificate brings a new prompt.
		/// </summary>
		public static string accepted;
		/// <summary>
		/// Holds the message text last refused. A later OK on a different message does not clear
		/// it.
		/// </summary>
		public static string cancelled;

		public static void AcceptInvalidSsl()
		{
			Log.Add("  set ServerCertificateValidationCallback to accept invalid SSL");
			// Replaces any earlier callback; every certificate and every policy error is passed.
			System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) => { return true; };
		}
		public static void AskIfInvalidSsl()
		{
			Log.Add("  set ServerCertificateValidationCallback to ask if invalid SSL");
			System.Net.ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) =>
			{
				if (sslPolicyErrors == SslPolicyErrors.None)
					return true;
				string certInfo = "<Nieznany certyfikat>";
				if (certificate != null)
					certInfo = string.Format("Dane certyfikatu\nPodmiot: {0}\nWystawca: {1}\nWażny od: {2}\nWażny do: {3}", certificate.Subject, certificate.Issuer, certificate.GetEffectiveDateString(), certificate.GetExpirationDateString());
				string hostInfo = "<Nieznany serwer>";
				if (sender is System.Net.WebRequest)
					hostInfo = (sender as System.Net.WebRequest).RequestUri.Host;
				// The text combines host, error flags and certificate data, so it serves as the
				// key for remembered answers.
				string message = string.Format("Połączenie z serwerem ({0}) nie jest bezpieczne (powód: {1}).\n\n{2}\n\nTransmisja danych nie może być zabezpieczona przy użyciu certyfikatów SSL. Poprzez kontynuowanie rozumiesz, akceptujesz i zgadzasz się na niebezpieczeństwo wysłania danych korzystając z nie zabezpieczonego kanału, co może nieść za sobą możliwość zmiany, podmiany, nie dostarczenia wiadomości w postaci w której została wysłana lub przechwycenie i dostarczenie wiadomości do innego adresata.\n\nBłąd może występować ze względu na wygasły certyfikat systemu z którym program się komunikuje lub próbę ataku.\n\nKontynuujesz działanie na własną odpowiedzialność.", hostInfo, sslPolicyErrors, certInfo);
				if (message == SslBehaviour.accepted)
					return true;
				if (message == SslBehaviour.cancelled)
					return false;
				// Cancel is the default button, and any result other than OK counts as refusal and
				// is remembered.
				if (System.Windows.Forms.MessageBox.Show(message, "Wystąpił problem z zabezpieczeniami transmisji danych", System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Error, System.Windows.Forms.MessageBoxDefaultButton.Button2,System.Windows.Forms.MessageBoxOptions.ServiceNotification) == System.Windows.Forms.DialogResult.OK)
				{
					SslBehaviour.accepted = message;
					return true;
				}
				SslBehaviour.cancelled = message;
				return false;
			};
		}
		#endregion
	}
}
