/*
 * Fills one row of a guild list from either a random-guild entry or a join-request entry and
 * forwards button clicks to callbacks set by the owner. SetData stores the guild ID, and for
 * random entries also the join method and name, which OnButtonClick later passes to the matching
 * callback. Each callback is optional, and a button whose callback is unset does nothing.
 */
using System;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using UnityEngine;

public class GuildItemRenderer : MonoBehaviour
{
    /// <summary>
    /// These values are captured by SetData and handed to the callbacks on click.
    /// </summary>
    private GuildID targetGuildId;
    private GuildProveMethod targetGuildProveMethod;
    private string targetGuildName;

    public Action<GuildID> ClickGuildInfoButton;
    public Action<GuildID, GuildProveMethod, string> ClickGuildJoinButton;
    public Action<GuildID> ClickGuildJoinCancelButton;

    public UILabel guildGradeLabel;
    public UILabel guildNameLabel;
    public UILabel guildLevelLabel;
    public UILabel guildMemberCountLabel;
    public LevelBackground guildMasterLevelLabel;
    public UILabel guildMasterNameLabel;
    public UIButton guildInfoButton;
    public UIButton guildJoinAutoButton;
    public UIButton guildJoinManualButton;
    public UIButton guildJoinCancelButton;
    public UITextureLoaderFromAssetBundle guildMarkTexture;
    public UISprite guildMainBackgroundSprite;
    public UISprite guildMainEdgeSprite;

    public void SetData(GuildRandomInfo info) {
        targetGuildId = info.GuildID;
        targetGuildProveMethod = info.GuildProveMethod;
        targetGuildName = info.GuildName;

        guildGradeLabel.text = info.GuildLevel.ToGuildGradeString();
        guildLevelLabel.text = Util.MakeReadableLevel(info.GuildLevel.RawValue);
        guildNameLabel.text = info.GuildName;
        // Example: a guild with 12 users whose level allows 30 fills the format with "12" and
        // "30".
        guildMemberCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogJoiningStatusFormat,
            info.GuildUserCount.ToString(), info.GuildLevel.GetGuildMemberMaxCount().ToString());

        // The mark icon comes from the main mark table by MainIndex and is tinted with the main
        // color; the background and edge take the inner and outer base colors.
        guildMarkTexture.SetTextureName(GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(info.GuildEmblemInfo.MainIndex).IconName);
        guildMarkTexture.GetComponent<UITexture>().color = Util.IntToColor(info.GuildEmblemInfo.MainColor);
        guildMainBackgroundSprite.color = Util.IntToColor(info.GuildEmblemInfo.BaseInnerColor);
        guildMainEdgeSprite.color = Util.IntToColor(info.GuildEmblemInfo.BaseOutterColor);

        // One of the two join buttons is shown for Auto or Manual; any other method hides both.
        guildJoinAutoButton.gameObject.SetActive(info.GuildProveMethod == GuildProveMethod.Auto);
        guildJoinManualButton.gameObject.SetActive(info.GuildProveMethod == GuildProveMethod.Manual);
    }

    public void SetData(GuildJoinInfo info) {
        // Only the ID is stored here; the join method and name keep their values from any earlier
        // SetData call, and the join buttons' visibility is not changed.
        targetGuildId = info.GuildID;

        guildGradeLabel.text = info.GuildLevel.ToGuildGradeString();
        guildLevelLabel.text = Util.MakeReadableLevel(info.GuildLevel.RawValue);
        guildNameLabel.text = info.GuildName;
        guildMemberCountLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogJoiningStatusFormat,
            info.GuildUserCount.ToString(), info.GuildLevel.GetGuildMemberMaxCount().ToString());
        // The master level widget is skipped when it is not assigned.
        if (guildMasterLevelLabel != null)
            guildMasterLevelLabel.SetData(info.LeaderLevel);
        guildMasterNameLabel.text = info.LeaderUserName;

        guildMarkTexture.SetTextureName(GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(info.GuildEmblem.MainIndex).IconName);
        guildMarkTexture.GetComponent<UITexture>().color = Util.IntToColor(info.GuildEmblem.MainColor);
        guildMainBackgroundSprite.color = Util.IntToColor(info.GuildEmblem.BaseInnerColor);
        guildMainEdgeSprite.color = Util.IntToColor(info.GuildEmblem.BaseOutterColor);
    }

    /// <summary>
    /// Matches the clicked object against each button; both join buttons raise the same callback
    /// with the stored method and name, and a click on anything else is ignored.
    /// </summary>
    public void OnButtonClick(GameObject target) {
        if (ClickGuildInfoButton != null && target == guildInfoButton.gameObject)
            ClickGuildInfoButton(targetGuildId);
        else if (ClickGuildJoinButton != null && (target == guildJoinAutoButton.gameObject || target == guildJoinManualButton.gameObject))
            ClickGuildJoinButton(targetGuildId, targetGuildProveMethod, targetGuildName);
        else if (ClickGuildJoinCancelButton != null && target == guildJoinCancelButton.gameObject)
            ClickGuildJoinCancelButton(targetGuildId);
    }
}
