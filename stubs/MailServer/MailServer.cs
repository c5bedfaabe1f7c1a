// Stands in for the customer centre's mail server: an SMTP server (the SmtpServer package) on 127.0.0.1 that offers
// STARTTLS with a certificate for 127.0.0.1 made at its start and written beside it (MailServer.pem, the file a client
// names in SSL_CERT_FILE to trust it), takes a mail only after AUTH and from the user signed in, and logs each mail
// (MailLog).
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Mail;
using SmtpServer.Storage;

namespace MailServerStandIn
{
	public static class MailServer
	{
		public static readonly string CertificateFile = Path.Combine(AppContext.BaseDirectory, "MailServer.pem");

		/// <summary>
		/// Listens on 127.0.0.1 at that port until its Shutdown.
		/// </summary>
		public static SmtpServer.SmtpServer Start(int port, Action<string> log)
		{
			X509Certificate2 certificate = MakeCertificate();
			File.WriteAllText(CertificateFile, certificate.ExportCertificatePem());
			ISmtpServerOptions options = new SmtpServerOptionsBuilder().ServerName("127.0.0.1")
				.Endpoint(endpoint => endpoint.Endpoint(new IPEndPoint(IPAddress.Loopback, port)).Certificate(certificate).AuthenticationRequired())
				.Build();
			ServiceProvider services = new ServiceProvider();
			services.Add(new MailLog(log));
			services.Add(new DelegatingUserAuthenticator((user, password) => log("[mail] AUTH " + user)));
			services.Add(new DelegatingMailboxFilter((context, from) => context.Authentication.User == from.AsAddress()));
			SmtpServer.SmtpServer server = new SmtpServer.SmtpServer(options, services);
			server.StartAsync(CancellationToken.None);
			return server;
		}

		// A self-signed certificate whose subject names 127.0.0.1, valid from yesterday for a year.
		private static X509Certificate2 MakeCertificate()
		{
			using (RSA key = RSA.Create(2048))
			{
				CertificateRequest request = new CertificateRequest("CN=127.0.0.1", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
				SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
				names.AddIpAddress(IPAddress.Loopback);
				request.CertificateExtensions.Add(names.Build());
				return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
			}
		}

		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 10025;
			Start(port, Console.WriteLine);
			Console.WriteLine("[mail] listening on 127.0.0.1:{0}, STARTTLS with the certificate in {1}", port, CertificateFile);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
