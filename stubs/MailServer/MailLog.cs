/*
 * Logs each received message's envelope sender, recipients, subject and text body, and always
 * answers Ok.
 */
using System;
using System.Buffers;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MimeKit;
using SmtpServer;
using SmtpServer.Mail;
using SmtpServer.Protocol;
using SmtpServer.Storage;

namespace MailServerStandIn
{
	/// <summary>
	/// The mail stand-in's store: logs each mail's sender, recipients, subject and body (read with MimeKit).
	/// </summary>
	public class MailLog : MessageStore
	{
		private readonly Action<string> m_log;

		public MailLog(Action<string> log)
		{
			m_log = log;
		}

		public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
		{
			MimeMessage message = MimeMessage.Load(new MemoryStream(buffer.ToArray()));
			m_log(string.Format("[mail] from {0} to {1}: {2}\n{3}", transaction.From.AsAddress(),
				string.Join(", ", transaction.To.Select(to => to.AsAddress())), message.Subject, message.TextBody));
			return Task.FromResult(SmtpResponse.Ok);
		}
	}
}
