/*
 * Shows one row of the guild list in one of two modes. The GuildMemberInfo overload fills a member
 * row, and the GuildAcceptInfo overload fills a join applicant's row. Each overload stores the
 * user and class ids and sets isMember. OnButtonClick uses that flag to decide which callback the
 * second and third buttons raise: grade change or kick for members, accept or reject for
 * applicants. The first button always raises ClickCamp with the stored ids.
 */
using UnityEngine;

using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using System;

// 리스트 위에 붙는 녀석
public class GuildMemberItemRenderer : MonoBehaviour
{
    public Action<UserID, ClassID> ClickCamp;
    public Action<UserID> ClickChangeGrade;
    public Action<UserID> ClickKick;
    public Action<UserID> ClickJoiningAccept;
    public Action<UserID> ClickJoiningReject;

    public UISprite classPortrait;
    public UISprite onlineMark;
    public UILabel userNameLabel;
    public UILabel creatureNameLabel;
    public UILabel lastAccessDataLabel;

    public LevelBackground m_levelObejct;
    public GameObject[] gradeMarks;
    public GameObject attendedMark;

    public UIContainerProxy button0;
    public UIContainerProxy button1;
    public UIContainerProxy button2;

    private UserID userId;
    private ClassID classId;

    /// <summary>
    /// Set by whichever SetData ran last, and read on every click.
    /// </summary>
    private bool isMember;

    public void SetData(GuildMemberInfo info,bool IsAttendedToday = false)
    {
        isMember = true;
        button0.SetText(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberRendererEnterCamp));
        // Disables the camp button on the local user's own row, so nobody enters their own camp
        // from the list.
        button0.button.isEnabled = info.UserID != Assets.Script.Engine.Engine.Instance.UserID;
        // button1 and button2 may be absent on member rows, so their labels are guarded;
        // clicks check button1 before comparing against it.
        if (button1 != null)
        {
            button1.SetText(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberRendererAppoint));
        }

        if (button2 != null)
        {
            button2.SetText(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberRendererKick));
        }

        this.userId = info.UserID;
        this.classId = info.ClassID;
        classPortrait.spriteName = UIUnitConverter.ClassIDToClassIcon(classId);
        onlineMark.gameObject.SetActive(true);
        // The online mark is re-activated here because the applicant overload hides it, and rows
        // can be reused between modes.
        onlineMark.spriteName = info.IsOnline ? "friendsUI_on" : "friendsUI_off";
        userNameLabel.text = string.Format("{0} {1}", info.UserName, UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage));
        creatureNameLabel.text = info.CreatureName;
        m_levelObejct.SetData(info.Level);

        // ConnectTime is read as Unix seconds, and the label shows only its month and day.
        DateTime  connectTimeToDatetime = Util.ConvertUnix2DateTime((int)info.ConnectTime);
        lastAccessDataLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberRendererLastAccessFormat, connectTimeToDatetime.Month.ToString(), connectTimeToDatetime.Day.ToString());

        // The grade enum's numeric value indexes gradeMarks, so exactly one mark shows when it is
        // in range. For example, a grade of 2 shows only gradeMarks[2]; a value outside the array
        // shows none.
        int gradeMarkIndex = (int)info.GuildMemberGrade;

        for(int i = 0; i < gradeMarks.Length; ++i)
        {
            gradeMarks[i].SetActive(i == gradeMarkIndex);
        }

        // attendedMark is optional on the prefab, so the daily-attendance mark is set only when it
        // exists.
        if (attendedMark != null)
        {
            attendedMark.SetActive(IsAttendedToday);
        }
    }

    public void SetData(GuildAcceptInfo info)
    {
        isMember = false;

        // Applicant rows always enable the camp button, with no check for the local user.
        button0.button.isEnabled = true;
        button0.SetText(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberRendererEnterCamp));
        button1.SetText(UIStringDatas.GetStringData(UIStringDatas.StringData.Agreement));
        button2.SetText(UIStringDatas.GetStringData(UIStringDatas.StringData.Decline));

        this.userId = info.UserID;
        this.classId = info.ClassID;

        classPortrait.spriteName = UIUnitConverter.ClassIDToClassIcon(classId);
        onlineMark.gameObject.SetActive(false);
        // Applicant names carry a readable level prefix ahead of the name, which member rows omit.
        userNameLabel.text = string.Format("{0} {1} {2}", Util.MakeReadableLevel(info.Level), info.UserName, UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage));
        creatureNameLabel.text = info.CreatureName;
        m_levelObejct.SetData(info.Level);

        // Counts ConnectTime seconds forward from the default DateTime, midnight on 1 January of
        // year 1.
        DateTime lastAccessTime = new DateTime().AddSeconds(info.ConnectTime);
        lastAccessDataLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogMemberRendererLastAccessFormat, lastAccessTime.Month.ToString(), lastAccessTime.Day.ToString());

        // Applicants have no guild grade, so every grade mark and the attendance mark are hidden.
        for(int i = 0; i < gradeMarks.Length; ++i)
        {
            gradeMarks[i].SetActive(false);
        }

        if (attendedMark != null)
        {
            attendedMark.SetActive(false);
        }
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == button0.gameObject)
        {
            if(ClickCamp!=null)
                ClickCamp(userId, classId);
        }
        else if (button1 != null && target == button1.gameObject)
        {
            // The same second button means "appoint" for members and "accept" for applicants,
            // matching the labels set in SetData.
            if (isMember)
            {
                if(ClickChangeGrade!=null)
                    ClickChangeGrade(userId);
            }
            else
            {
                if(ClickJoiningAccept!=null)
                    ClickJoiningAccept(userId);
            }
        }
        else if (target == button2.gameObject)
        {
            // The third button kicks a member or rejects an applicant, depending on the row mode.
            if (isMember)
            {
                if(ClickKick!=null)
                    ClickKick(userId);
            }
            else
             if(ClickJoiningReject!=null)
                    ClickJoiningReject(userId);
        }
    }
}
