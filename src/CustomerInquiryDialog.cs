/*
 * Sends a customer inquiry by SMTP. Start fills the category drop-down and configures the SMTP
 * client. The send button builds a subject from the chosen category and a body from the player's
 * info and text, then shows a success or failure notice.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.Net.Mail;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

using UnityEngine;

using Assets.Script.Engine;
using ServerLibrary.Packets;
using Assets.Script.Common;

public class CustomerInquiryDialog : DialogComponent
{
	#region UnityComponents
	[SerializeField]
	private UIInput m_ReceiveAddress;
	[SerializeField]
	private UIInput m_Subject;
	[SerializeField]
	private UIInput m_Body;
	[SerializeField]
	private SimpleDropDownMenu m_dropDownMenu;
	[SerializeField]
	private UIButton m_sendButton;
	#endregion

	#region Private Members
	private List<string> m_listDropdownMenu = new List<string>();

	private int m_selectedMenuIndex = 0;
	SmtpClient m_smtpClient = new SmtpClient();

    private static RemoteCertificateValidationCallback awa;

	[SerializeField]
	private int m_timeOut = 1000;
	#endregion
	#region Unity Functions

	protected override void Awake()
	{
	}
	protected override void Start()
	{
		m_listDropdownMenu.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.CSUICatalog01));
		m_listDropdownMenu.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.CSUICatalog02));
		m_listDropdownMenu.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.CSUICatalog03));
		m_listDropdownMenu.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.CSUICatalog04));
		m_listDropdownMenu.Add(UIStringDatas.GetStringData(UIStringDatas.StringData.CSUICatalog05));

		m_ReceiveAddress.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.CSUIEmailAddress);
		m_Subject.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.CSUIEmailTItle);
		m_Body.defaultText = string.Empty;

		m_dropDownMenu.SetData(m_listDropdownMenu.ToArray());

		m_dropDownMenu.OnSelect = OnSelectDropDownMenu;

		// The mail account name and password come from the local formula table's Described text.
		string ID = LocalFormulaTable.Get(LocalFormulaDataTitle.CustomerInquiryAddress).Described;
		string Pasword = LocalFormulaTable.Get(LocalFormulaDataTitle.CustomerInquiryPassword).Described;

		m_smtpClient.Host = Config.MailServerURL;
		m_smtpClient.Port = Config.MailServerPort;
		m_smtpClient.EnableSsl = true;
		m_smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
		m_smtpClient.Credentials = new NetworkCredential(ID, Pasword);
		// SmtpClient.Timeout is in milliseconds, so the default 1000 allows one second per send.
		m_smtpClient.Timeout = m_timeOut;
	}
	#endregion

	#region For Button Event
	public void OnClickCancel()
	{
		fadeOutEffect();
	}

	public void OnClickSend()
	{
		SendMail();
	}
	#endregion
	#region Private


	private void SendMail()
	{
		try
		{
			MailMessage mailMessage = new MailMessage();
			string ID = LocalFormulaTable.Get(LocalFormulaDataTitle.CustomerInquiryAddress).Described;
			mailMessage.From = new MailAddress(ID);
			// The message goes from and to the same configured address, and the player's reply
			// address travels only in the body.
			mailMessage.To.Add(ID);

			// The subject is the chosen category in brackets followed by the typed subject, for
			// example "[<first category>] Login" for index 0.
			mailMessage.Subject = string.Format("[{0}] {1}", m_listDropdownMenu[m_selectedMenuIndex], m_Subject.value);
			mailMessage.Body = MakeBody();

            // Sets the process-wide certificate check so that a server certificate is accepted
            // only when SSL reports no policy errors.
            ServicePointManager.ServerCertificateValidationCallback =
                delegate(object s, X509Certificate certificate,
                         X509Chain chain, SslPolicyErrors sslPolicyErrors)
                { return sslPolicyErrors == SslPolicyErrors.None; };

			// Send blocks until delivery or timeout, and any exception goes to the catch below.
			m_smtpClient.Send(mailMessage);
			mailMessage.Dispose();

			// The button stays disabled after success, and confirming the notice fades this dialog
			// out.
			m_sendButton.isEnabled = false;

			Engine.Instance.UIContainer.CreateNoticeDialog(-1
															, UIStringDatas.GetStringData(UIStringDatas.StringData.System)
															, UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
															, UIStringDatas.GetStringData(UIStringDatas.StringData.CSUIMailSuccess)
															, () => { fadeOutEffect(); }, -1, string.Empty, true);
		}
		catch (Exception)
		{
			// On failure the button is enabled again for a retry, and the notice has no callback,
			// so the dialog stays open.
			m_sendButton.isEnabled = true;

			Engine.Instance.UIContainer.CreateNoticeDialog(-1
															, UIStringDatas.GetStringData(UIStringDatas.StringData.System)
															, UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm)
															, UIStringDatas.GetStringData(UIStringDatas.StringData.CSUIMailFailed)
															, null, -1, string.Empty, true);
		}
	}

	private string MakeBody()
	{
		StringBuilder body = new StringBuilder();
		// The body holds labelled lines for the reply address, user name and creature name, then
		// the user ID, a blank line and the player's text.
		body.AppendLine("회신 받을 이메일 : " + m_ReceiveAddress.value);
		body.AppendLine("기사단 명 : " + Engine.Instance.PlayerInfo.UserName);
		body.AppendLine("케릭터 명 : " + Engine.Instance.PlayerInfo.CreatureName);
		body.AppendLine(Engine.Instance.PlayerInfo.UserID.ToString());
		body.AppendLine();

		body.AppendLine(m_Body.value);
		return body.ToString();
	}

	private void OnSelectDropDownMenu(int Index)
	{
		// The drop-down index selects the category text for the subject and starts at 0, the first
		// category.
		m_selectedMenuIndex = Index;
	}

	#endregion
}
