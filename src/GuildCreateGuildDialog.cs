/*
 * Guild creation dialog. Start fills the labels and defaults the join method to automatic. The
 * create button sends the typed name and the chosen method through the guild manager. It then
 * shows a result message either way and fades out only on success, so a failed attempt leaves the
 * input for another try.
 */
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드 만들기 창: 길드 이름과 가입 방식(자동/승인)을 받아 길드 매니저로 만들기를 요청하고,
/// 결과를 알린 뒤 성공하면 닫힌다.
/// </summary>
public class GuildCreateGuildDialog : DialogComponent
{
    public UILabel titleLabel;
    public UILabel guildNameTitleLabel;
    public UIInput guildNameInput;
    public UIToggle autoJoinToggle;
    public UIToggle manualJoinToggle;
    public UILabel createButtonLabel;
    public UIButton createButton;
    public UIButton closeButton;

    protected override void Awake()
    {
        base.Awake();

        if (createButton != null) EventDelegate.Set(createButton.onClick, OnClickCreateButton);
        if (closeButton != null) EventDelegate.Set(closeButton.onClick, OnClickCloseButton);
    }

    protected override void Start()
    {
        base.Start();

        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildCreateDialogTitle);
        guildNameTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildCreateDialogGuildName);
        guildNameInput.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildCreateDialogGuildNameDefaultText);
        createButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildCreateDialogCreateButton);
        // Each toggle's child label shows the text of its own GuildProveMethod.
        autoJoinToggle.GetComponentInChildren<UILabel>().text = GuildProveMethod.Auto.GetString();
        manualJoinToggle.GetComponentInChildren<UILabel>().text = GuildProveMethod.Manual.GetString();
        // The dialog opens with automatic joining selected.
        autoJoinToggle.value = true;
        manualJoinToggle.value = false;
    }

    private void OnClickCreateButton()
    {
        string guildName = guildNameInput.value;
        // An empty name sends no request and shows no message.
        if (string.IsNullOrEmpty(guildName))
        {
            return;
        }

        // Only the manual toggle is read: unless it is checked, the method is Auto.
        GuildProveMethod method = manualJoinToggle.value ? GuildProveMethod.Manual : GuildProveMethod.Auto;
        Engine.Instance.GuildManager.CheckBeforeSendGuildCreateRequestPacket(guildName, method, (succeeded, sent, received) =>
        {
            // The message shows whether creation succeeded or failed.
            Engine.Instance.UIContainer.CreateDialog(0,
                UIStringDatas.GetStringData(UIStringDatas.StringData.GuildCreateDialogTitle),
                UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                UIStringDatas.GetStringData(succeeded ? UIStringDatas.StringData.GuildCreateDialogResultSucceeded : UIStringDatas.StringData.GuildCreateDialogResultFailed),
                null, null, 0);

            if (succeeded)
            {
                fadeOutEffect(0f);
            }
        });
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
