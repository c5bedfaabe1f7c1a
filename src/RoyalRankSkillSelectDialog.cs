/*
 * Lets the player pick one of a rank's two tactical skills. SetData stores both skill titles,
 * their descriptions and a confirm callback. ChangeToggle moves the arrow and the description to
 * the toggle being switched on. OnButtonClick passes 0 or 1 to the callback on confirm and calls
 * the fade-out for any button.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class RoyalRankSkillSelectDialog : DialogComponent 
{
    public UILabel m_titleLabel;
    public UILabel m_infoLabel;
    public UILabel m_infoSubLabel;
    public UILabel m_descLabel;
    public Transform m_descArrow;
    public UILabel m_confirmButtonLabel;
    public UILabel m_selectLabel0;
    public UILabel m_selectLabel1;

    public UIButton m_confirmButton;
    public UIButton m_closeButton;

    public UIToggle m_toggle0;
    public UIToggle m_toggle1;

    public UILabel m_skillTitleLabel0;
    public UILabel m_skillTitleLabel1;

    private string[] descs;

    public System.Action<int> OnConfimAction;
    

    protected override void  Start()
    {
        base.Start();
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChooseTacticalSkill);
        m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChooseTacticalSkillInfo);
        m_infoSubLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChooseTacticalSkillSubInfo);
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
    }

    public void SetData(RoyalRankInfo info, System.Action<int> onComfirm)
    {
        m_skillTitleLabel0.text = info.Skill1Title;
        m_skillTitleLabel1.text = info.Skill2Title;

        descs = new string[2];
        descs[0] = info.Skill1Desc;
        descs[1] = info.Skill2Desc;

        OnConfimAction = onComfirm;
    }

    /// <summary>
    /// 전술스킬 토글을 변경한다
    /// </summary>
    /// <param name="target"></param>
    public void ChangeToggle(GameObject target)
    {
        // SetData fills descs, so it must run before any toggle changes. A toggle switching off
        // changes nothing.
        UIToggle toggle = target.GetComponent<UIToggle>();

        if (toggle.value == true)
        {
            Vector3 arrowPos = m_descArrow.position;
            arrowPos.x = target.transform.position.x; /// 화살표 위치만 이동 시킴
            m_descArrow.position = arrowPos;

            m_descLabel.text = (toggle == m_toggle0) ? descs[0] : descs[1];
        }
    }

    public void OnButtonClick(GameObject target)
    {
        // Index 1 is chosen whenever toggle 0 is off. Only the confirm button calls the callback,
        // and SetData must already have supplied it. Every target, including close, reaches the
        // fade-out.
        int result = (m_toggle0.value) ? 0 : 1;
        if (target == m_confirmButton.gameObject)
        {
            OnConfimAction(result);
        }
        fadeOutEffect();
    }
}
