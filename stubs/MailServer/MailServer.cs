// Stands in for the customer centre's mail server: a fake SMTP server (netDumbster) on 127.0.0.1 that keeps each mail it
// is sent and logs its sender, recipients, subject and body. It offers no STARTTLS.
using System;
using System.Linq;
using System.Net;
using System.Threading;
using netDumbster.smtp;

namespace MailServerStandIn
{
	public static class MailServer
	{
		public static SimpleSmtpServer Start(int port, Action<string> log)
		{
			SimpleSmtpServer server = Configuration.Configure().WithAddress(IPAddress.Loopback).WithPort(port).Build();
			server.MessageReceived += (sender, e) => log(string.Format("[mail] from {0} to {1}: {2}\n{3}", e.Message.FromAddress,
				string.Join(", ", e.Message.ToAddresses.Select(to => to.Address)), e.Message.Subject, e.Message.MessageParts[0].BodyData));
			return server;
		}

		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 10025;
			using (Start(port, Console.WriteLine))
			{
				Console.WriteLine("[mail] listening on 127.0.0.1:{0}", port);
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
