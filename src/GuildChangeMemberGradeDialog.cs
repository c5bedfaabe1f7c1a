/*
 * Dialog for changing a guild member's grade. SetData remembers the member and checks the toggle
 * whose index equals the member's grade. On confirm, SelectedGrade reads the first checked toggle
 * and raises ChangeMemberPosition with the member's UserID, but only if that grade differs from
 * the stored one. SetData must run before confirm, since both read m_member.
 */
using System;
using UnityEngine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;

/// <summary>
/// 길드원의 등급을 바꾸는 창. 등급마다 토글이 하나씩 있고(GuildMemberGrade 순서), 확인을 누르면
/// 고른 등급을 ChangeMemberPosition으로 알린 뒤 닫힌다. 지금 등급과 같으면 알리지 않는다.
/// </summary>
public class GuildChangeMemberGradeDialog : DialogComponent
{
    public UILabel titleLabel;
    public UILabel memberNameLabel;
    public UILabel currentGradeLabel;

    /// <summary>
    /// GuildMemberGrade 값으로 번호를 매긴 토글들 (0: 길드장 ...).
    /// </summary>
    public UIToggle[] gradeToggles;
    public UILabel[] gradeLabels;

    public UIButton confirmButton;
    public UIButton closeButton;

    public event Action<UserID, GuildMemberGrade> ChangeMemberPosition;

    private GuildMemberInfo m_member;

    protected override void Awake()
    {
        base.Awake();

        if (confirmButton != null) EventDelegate.Set(confirmButton.onClick, OnClickConfirmButton);
        if (closeButton != null) EventDelegate.Set(closeButton.onClick, OnClickCloseButton);
    }

    public void SetData(GuildMemberInfo member)
    {
        m_member = member;

        memberNameLabel.text = member.CreatureName;
        currentGradeLabel.text = member.GuildMemberGrade.GetString();

        for (int i = 0; i < gradeToggles.Length; i++)
        {
            // Toggle index i stands for the grade with value i, so the array must follow
            // GuildMemberGrade order.
            gradeToggles[i].value = (i == (int)member.GuildMemberGrade);
            // Labels are optional and may be fewer than the toggles; toggles past the end keep
            // their existing label text.
            if (gradeLabels != null && i < gradeLabels.Length)
            {
                gradeLabels[i].text = ((GuildMemberGrade)i).GetString();
            }
        }
    }

    private GuildMemberGrade SelectedGrade
    {
        get
        {
            // Returns the first checked toggle. With none checked it falls back to the current
            // grade, which confirm then treats as no change.
            for (int i = 0; i < gradeToggles.Length; i++)
            {
                if (gradeToggles[i].value)
                {
                    return (GuildMemberGrade)i;
                }
            }
            return m_member.GuildMemberGrade;
        }
    }

    private void OnClickConfirmButton()
    {
        GuildMemberGrade grade = SelectedGrade;
        // The event is also skipped when nobody subscribes, and the dialog closes either way.
        if (grade != m_member.GuildMemberGrade && ChangeMemberPosition != null)
        {
            ChangeMemberPosition(m_member.UserID, grade);
        }
        fadeOutEffect(0f);
    }

    private void OnClickCloseButton()
    {
        fadeOutEffect(0f);
    }
}
