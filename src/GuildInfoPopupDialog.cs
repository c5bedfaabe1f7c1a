/*
 * Shows a popup with one guild's details and member list, fetched from the server by guild ID. A
 * caller invokes SetTargetGuildId, which stores the IDs and opener settings and sends the request.
 * The reply callback replaces the cached guild info and member list, then refreshes the info
 * labels, notice text, flag and member list in that order. The flag model is instantiated on the
 * first refresh and recolored on later ones, and a zoom toggle rescales it. Clicking a member's
 * camp button asks whichever village or camp scene logic is present to visit that player.
 */
using System;
using System.Collections.Generic;
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using UnityEngine;

public class GuildInfoPopupDialog : DialogComponent
{
    [SerializeField, Header("길드 정보")]
    private UILabel guildInfoTitleLabel;
    [SerializeField]
    private UILabel guildInfoTitleGradeLabel;
    [SerializeField]
    private UILabel guildInfoTitleLevelLabel;
    [SerializeField]
    private UILabel guildInfoTitleGuildNameLabel;
    [SerializeField]
    private UILabel guildInfoMemberCountLabel;
    [SerializeField]
    private UILabel guildInfoJoinMethodLabel;
    [SerializeField]
    private UILabel guildInfoMasterUserNameLabel;
    [SerializeField]
    private UILabel guildInfoMasterLevelLabel;
    [SerializeField]
    private UILabel guildInfoMasterCreatureNameLabel;
    [SerializeField]
    private UILabel guildInfoGradeLabel;
    [SerializeField]
    private UILabel guildInfoLevelLabel;
    [SerializeField]
    private UILabel guildInfoExpLabel;
    [SerializeField]
    private UILabel guildGoldLabel;
    [SerializeField]
    private UIProgressBar guildInfoExpProgressbar;
    [SerializeField]
    private UITextList guildInfoNotificationLabel;
    [SerializeField]
    private UIScrollView guildInfoNotificationScrollView;
    [SerializeField]
    private LevelBackground m_levelBackground;

    [SerializeField, Header("길드 멤버")]
    private UIWrapContentEx guildMemberList;
    [SerializeField]
    private UIContainerProxy guildMemberSortButton;
    [SerializeField]
    private UILabelHelper guildMemberCountLabel;

    [Header("깃발")]
    [SerializeField]
    private GameObject m_flagPrefab;
    [SerializeField]
    private GameObject m_flagObject;
    [SerializeField]
    private GameObject m_flagProp;
    [SerializeField]
    private UIButton m_viewPlusButton;
    [SerializeField]
    private UISprite m_viewPlusButtonSprite;
    [SerializeField]
    private UIWidget m_flagClipWidget;

    private GuildFlagScirpt m_showWindowFlag;

    /// <summary>
    /// Starts as the manager's invalid placeholder so SetTargetGuildId has an object whose GuildID
    /// it can assign before any reply arrives; the reply then replaces the whole value.
    /// </summary>
    private GuildInfo targetGuildInfo = GuildManager.MakeInvalidGuildInfo();
    /// <summary>
    /// Copy of the members from the last reply, sorted in place and also read by the info labels,
    /// so it must be filled before InvalidateGuildInfo runs.
    /// </summary>
    private List<GuildMemberInfo> targetGuildMemberInfos;
    /// <summary>
    /// Sort direction for the member list; with its default of false the list comes out in
    /// ascending ConnectTime.
    /// </summary>
    private bool guildMemberOrderByIncreaseDate;
    private GuildID m_oldGuildID;

    /// <summary>
    /// True while the flag is shown at the enlarged 190 scale; OnViewPlusButton flips between the
    /// two states.
    /// </summary>
    private bool m_isFlagZoomIn;

    /// <summary>
    /// Opener type and parameter stored by SetTargetGuildId and handed back in the reservation made
    /// after a successful camp visit.
    /// </summary>
    private DialogOpener.DialogOpenerType m_callBackOpener;
    private int m_openerParam;


    protected override void Awake() {
        // Wires the recycled rows of the member list to fill themselves from each GuildMemberInfo
        // the list hands over.
        guildMemberList.onInitializeItem += OnInitializeGuildMemberItemRenderer;
    }

    /// <summary>
    /// Entry point: records the target and back IDs and the opener to restore, then requests data;
    /// the labels stay unfilled until the reply arrives. The opener defaults to GuildVersusDialog.
    /// </summary>
    public void SetTargetGuildId(GuildID guildId, GuildID backGuildID,
        DialogOpener.DialogOpenerType callBackOpener = DialogOpener.DialogOpenerType.GuildVersusDialog,
        int openerParam = 0) {
        targetGuildInfo.GuildID = guildId;
        m_oldGuildID = backGuildID;
        m_callBackOpener = callBackOpener;
        m_openerParam = openerParam;
        RequestGuildInfo();
    }

    private void RequestGuildInfo() {
        // The reply goes to OnReceiveGuildInfo, which is the only path that refreshes the dialog's
        // contents.
        Engine.Instance.GuildManager.SendGuildInfoRequestPacket(targetGuildInfo.GuildID, true, OnReceiveGuildInfo);
    }

    private void OnReceiveGuildInfo(bool succeeded, GuildInfoRequestPacket sent, GuildInfoConfirmPacket received) {
        if (!succeeded) {
            // On failure the dialog fades out at once, with zero duration, instead of showing
            // placeholder data.
            fadeOutEffect(0.0f);
            return;
        }

        targetGuildInfo = received.GuildInfo;
        // Copies the received members into a list so they can be sorted in place.
        targetGuildMemberInfos = new List<GuildMemberInfo>(received.GuildMemberInfos);
        // Members are assigned before this call because InvalidateGuildInfo reads their count.
        InvalidateGuildInfo();
        InvalidateGuildMembers();
    }

    private void InvalidateGuildInfo() {
        guildInfoTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTabnameInfo);
        guildInfoTitleGradeLabel.text = targetGuildInfo.GuildLevel.ToGuildGradeString();
        guildInfoTitleLevelLabel.text = Util.MakeReadableLevel(targetGuildInfo.GuildLevel.RawValue);

        guildInfoTitleGuildNameLabel.text = targetGuildInfo.GuildName
            + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.GuildListDialogTitle);

        var guildLevelInfo = GuildLevelTable.GetGuildLevelInfo(targetGuildInfo.GuildLevel);
        var guildMemberCountFormat =
            UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberCountFormat);

        // Example: with 12 members loaded and a level whose Max_Member is 30, the format string
        // receives 12 and 30.
        guildInfoMemberCountLabel.text = string.Format(guildMemberCountFormat,
            targetGuildMemberInfos.Count, guildLevelInfo.Max_Member);
        guildInfoJoinMethodLabel.text = targetGuildInfo.GuildProveMethod.GetString();
        // Groups thousands, so 1234567 shows as 1,234,567, and 0 still shows as 0 because of the
        // trailing 0 digit.
        guildGoldLabel.text = targetGuildInfo.GuildGold.ToString("##,##0");
        GuildMemberInfo master;
        // If the leader is not among the loaded members, the master labels keep whatever text they
        // held before.
        if (TryFindMaster(out master)) {
            guildInfoMasterUserNameLabel.text = master.UserName;
            m_levelBackground.SetData(master.Level);
            guildInfoMasterCreatureNameLabel.text = master.CreatureName;
        }

        guildInfoGradeLabel.text = targetGuildInfo.GuildLevel.ToGuildGradeString();
        guildInfoLevelLabel.text = Util.MakeReadableLevel(targetGuildInfo.GuildLevel.RawValue);
        // The same value drives both the bar and the label; "P0" prints a fraction such as 0.37 as
        // 37 percent with no decimals.
        var calcGuildExp = GuildLevelTable.CalcGuildExp(targetGuildInfo.GuildLevel, targetGuildInfo.GuildExp);
        guildInfoExpProgressbar.value = calcGuildExp;
        guildInfoExpLabel.text = calcGuildExp.ToString("P0");

        InitNotification();
        m_flagProp.GetComponent<UITextureLoaderFromAssetBundle>().SetTextureName("flag_back");
        InitGuildFlagObject(targetGuildInfo.GuildEmblem);
    }

    private bool IsMyGuild() {
        return Engine.Instance.GuildManager.myGuildInfo.GuildID == targetGuildInfo.GuildID;
    }

    /// <summary>
    /// wrapIndex and realIndex are not read; the row is filled only from data, which must be a
    /// GuildMemberInfo or the cast throws.
    /// </summary>
    private void OnInitializeGuildMemberItemRenderer(GameObject go, int wrapIndex, int realIndex, object data) {
        var component = go.GetComponent<GuildMemberItemRenderer>();

        var guildMember = (GuildMemberInfo)data;
        component.SetData(guildMember, false);
        // Each row reports camp clicks back to this dialog.
        component.ClickCamp = OnClickCamp;
    }

    private void OnClickCamp(UserID userId, ClassID classId) {
        // Stores the viewed guild ID on the manager before the visit request is sent.
        Engine.Instance.GuildManager.backupGuildBattleGuildID = targetGuildInfo.GuildID;
        var logicObject = FindObjectOfType<VillageLogicScript>();
        // Tries village scene logic first, then camp scene logic; if neither exists in the scene,
        // the click does nothing.
        if (logicObject != null)
            logicObject.SendOtherPlayerCampFire(userId, OnReceivedOtherPlayerCampFire);
        else {
            var campLogicObject = FindObjectOfType<CampFireLogicScript>();
            if (campLogicObject != null)
                campLogicObject.SendOtherPlayerCampFire(userId, OnReceivedOtherPlayerCampFire);
        }
    }

    private void OnReceivedOtherPlayerCampFire(bool isSuccess) {
        // Only a successful visit reserves a dialog to reopen, built from the opener type and
        // parameter given to SetTargetGuildId; a failure leaves villageDialogOpener unchanged.
        if (isSuccess)
            Engine.Instance.villageDialogOpener =
                new DialogOpener.DialogOpenerReserveInfo(m_callBackOpener, new object[] {m_openerParam});
    }

    private void InvalidateGuildMembers() {
        // Trace: with the flag false, members with ConnectTime 10 (a) and 20 (b) compare as (20 -
        // 10) * -1 = -10, so the 10 comes first; with the flag true the order reverses.
        targetGuildMemberInfos.Sort((a, b) => {
            return (int)(b.ConnectTime - a.ConnectTime) * (guildMemberOrderByIncreaseDate ? 1 : -1);
        });

        // The sort button gets an up arrow when the flag is true and a down arrow otherwise.
        guildMemberSortButton.SetText(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberSortDate)
            + (guildMemberOrderByIncreaseDate ? " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowUp)
                : " " + UIStringDatas.GetStringData(UIStringDatas.StringData.ArrowDown)));

        // Hands the sorted list to the wrapped list, whose item callback set up in Awake fills
        // each row.
        guildMemberList.SetDatas(targetGuildMemberInfos, false);

        var guildLevelInfo = GuildLevelTable.GetGuildLevelInfo(targetGuildInfo.GuildLevel);
        guildMemberCountLabel.SetFormat(new string[] { targetGuildMemberInfos.Count.ToString(), guildLevelInfo.Max_Member.ToString() });
    }

    /// <summary>
    /// Reuses the existing flag when there is one by resetting its three mark keys and four colors;
    /// otherwise it builds a new flag from the emblem.
    /// </summary>
    private void InitGuildFlagObject(GuildEmblemInfo myGuildFlag) {
        if (m_showWindowFlag != null) {
            //완성된 이미지가 있다면 그것을 재활용하도록 하자.
            m_showWindowFlag.SetFlagKey(myGuildFlag.BaseIndex);
            m_showWindowFlag.SetFlagMainMarkKey(myGuildFlag.MainIndex);
            m_showWindowFlag.SetFlagSubMarkKey(myGuildFlag.SubIndex);
            m_showWindowFlag.SetFlagBaseColor(Util.IntToColor(myGuildFlag.BaseInnerColor));
            m_showWindowFlag.SetFlagLineColor(Util.IntToColor(myGuildFlag.BaseOutterColor));
            m_showWindowFlag.SetFlagMainMarkColor(Util.IntToColor(myGuildFlag.MainColor));
            m_showWindowFlag.SetFlagSubMarkColor(Util.IntToColor(myGuildFlag.SubColor));
        }
        else {
            GuildFlagDialog.GuildFlagInformation guildInfo;
            // Index order is base, main, sub for the IDs and base inner, base outer, main, sub for
            // the colors, matching what CreateShowWindowFlag reads.
            guildInfo.m_ID = new int[3];
            guildInfo.m_color = new Color[4];
            guildInfo.m_ID[0] = myGuildFlag.BaseIndex;
            guildInfo.m_ID[1] = myGuildFlag.MainIndex;
            guildInfo.m_ID[2] = myGuildFlag.SubIndex;
            guildInfo.m_color[0] = Util.IntToColor(myGuildFlag.BaseInnerColor);
            guildInfo.m_color[1] = Util.IntToColor(myGuildFlag.BaseOutterColor);
            guildInfo.m_color[2] = Util.IntToColor(myGuildFlag.MainColor);
            guildInfo.m_color[3] = Util.IntToColor(myGuildFlag.SubColor);

            // Rotated 180 degrees about Y; the position passed here is replaced once the flag is
            // parented and moved to the anchor.
            m_showWindowFlag = CreateShowWindowFlag(
                guildInfo,
                Vector3.one,
                Quaternion.Euler(0.0f, 180.0f, 0.0f), true);
            m_showWindowFlag.transform.parent = m_flagObject.transform;
            // 108 is the zoomed-out scale; SetFlagZoomOut restores this same scale and Anchor
            // position.
            m_showWindowFlag.gameObject.transform.localScale = new Vector3(108.0f, 108.0f, 200.0f);
            m_showWindowFlag.gameObject.transform.localPosition = m_showWindowFlag.transform.parent.FindChild("Anchor").localPosition;
            // Clips the flag to m_flagClipWidget's area as seen by the UI camera.
            m_showWindowFlag.setClipCoordFromWidget(Engine.Instance.UICamera, m_flagClipWidget);
        }
    }

    /// <summary>
    /// Instantiates the prefab and applies IDs and colors in the index order built by
    /// InitGuildFlagObject, so the arrays must hold at least 3 IDs and 4 colors.
    /// </summary>
    private GuildFlagScirpt CreateShowWindowFlag(GuildFlagDialog.GuildFlagInformation info, Vector3 position, Quaternion rotation, bool isMyself) {
        GameObject flag = (GameObject)Instantiate(m_flagPrefab, position, rotation);
        GuildFlagScirpt script = flag.GetComponent<GuildFlagScirpt>();
        script.SetFlagKey(info.m_ID[0]);
        script.SetFlagMainMarkKey(info.m_ID[1]);
        script.SetFlagSubMarkKey(info.m_ID[2]);
        script.SetFlagBaseColor(info.m_color[0]);
        script.SetFlagLineColor(info.m_color[1]);
        script.SetFlagMainMarkColor(info.m_color[2]);
        script.SetFlagSubMarkColor(info.m_color[3]);
        return script;
    }

    /// <summary>
    /// Both branches use m_showWindowFlag, which exists only after the first successful reply.
    /// </summary>
    public void OnViewPlusButton(GameObject target) {
        if (m_isFlagZoomIn)
            SetFlagZoomOut();
        else
            SetFlagZoomIn();
    }

    private void SetFlagZoomIn() {
        m_isFlagZoomIn = true;
        m_viewPlusButtonSprite.spriteName = "RunePlusBtn";
        m_viewPlusButton.normalSprite = "RunePlusBtn";
        // Example: the zoomed flag sits 150 units below the Anchor's y and keeps its current x and
        // z.
        m_showWindowFlag.gameObject.transform.localScale = new Vector3(190.0f, 190.0f, 200.0f);
        m_showWindowFlag.gameObject.transform.localPosition = new Vector3(m_showWindowFlag.gameObject.transform.localPosition.x,
            m_showWindowFlag.transform.parent.FindChild("Anchor").localPosition.y - 150.0f, m_showWindowFlag.gameObject.transform.localPosition.z);
        // The backdrop prop is hidden while zoomed in and shown again on zoom out.
        m_flagProp.SetActive(false);
    }

    private void SetFlagZoomOut() {
        m_isFlagZoomIn = false;
        m_viewPlusButtonSprite.spriteName = "RuneMinusBtn";
        m_viewPlusButton.normalSprite = "RuneMinusBtn";
        m_showWindowFlag.gameObject.transform.localScale = new Vector3(108.0f, 108.0f, 200.0f);
        m_showWindowFlag.gameObject.transform.localPosition = m_showWindowFlag.transform.parent.FindChild("Anchor").localPosition;
        m_flagProp.SetActive(true);
    }

    private void InitNotification() {
        guildInfoNotificationLabel.textLabel.text = targetGuildInfo.GuildNotify;
        // Marks the label dirty and resets the scroll view so a long notice starts from the top.
        guildInfoNotificationLabel.textLabel.SetDirty();
        guildInfoNotificationScrollView.ResetPosition();
    }

    private bool TryFindMember(UserID userId, out GuildMemberInfo member) {
        foreach (GuildMemberInfo info in targetGuildMemberInfos) {
            if (info.UserID != userId)
                continue;

            member = info;
            return true;
        }

        // When no member matches, it returns a default-constructed member and false.
        member = new GuildMemberInfo();
        return false;
    }

    private bool TryFindMaster(out GuildMemberInfo master) {
        return TryFindMember(targetGuildInfo.LeaderUserID, out master);
    }

    public void OnClose(GameObject target) {
        fadeOutEffect(0.0f);
    }
}
