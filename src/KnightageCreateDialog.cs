/*
 * Lets the player type a knightage name, checks it, and reports the confirmed name. Submitting the
 * input disables the create button and starts the engine's name-check coroutine. The result key
 * re-enables the button only when it is 0 and otherwise shows the matching ErrorTable message.
 * Pressing the enabled button shows the confirmation object and hands the typed name to
 * OnPushConfirm.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using System;
using Assets.Script.Service;

/// <summary>
/// 기사단 조직 다이얼로그
/// </summary>
public class KnightageCreateDialog : MonoBehaviour
{
	public UIButton         m_confirmButton;
	public UILabel          m_titleLabel;
	public UILabel          m_mainInfoLabel;
	public UILabel          m_resultLabel;
	public UILabel          m_createConditionCheckLabel;
	public UILabel          m_agreeLabel;
	public UILabel          m_confirmObjectLabel;
	public UIInput          m_inputLabel;
	public UILabel          m_confirmButtonLabel;

	public GameObject       m_confirmObject;
	public Action<string>   OnPushConfirm;

	void Start()
	{
		m_titleLabel.text                       = UIStringDatas.GetStringData(UIStringDatas.StringData.CreateKnightage);
		m_mainInfoLabel.text                    = UIStringDatas.GetStringData(UIStringDatas.StringData.CreateKnightageInfo);
		m_inputLabel.defaultText                = UIStringDatas.GetStringData(UIStringDatas.StringData.InputKnightageName);
		m_createConditionCheckLabel.text        = UIStringDatas.GetStringData(UIStringDatas.StringData.CreateKnightageConditionCheck);
		m_confirmButtonLabel.text               = UIStringDatas.GetStringData(UIStringDatas.StringData.Create);
		m_agreeLabel.text                       = UIStringDatas.GetStringData(UIStringDatas.StringData.AgreeCreateKightage);
		// The button starts disabled so nothing can be created before a name passes the check.
		m_confirmButton.isEnabled               = false;
		
		WebEvent.IsKnightCreateDialog = true;
	}
	
	public void UIInputSummit()
	{
		CheckConfirm();
	}
	
	public void UIInputChange()
	{

	}
	
	void CheckConfirm()
	{
		// Kept disabled until the check answers, so an earlier pass cannot be confirmed while a
		// new name is being checked.
		m_confirmButton.isEnabled = false;
		StartCoroutine(Engine.Instance.KnightageNameCheck(m_inputLabel.value, OnNameCheckResult));
	}

	void OnNameCheckResult(int resultKey)
	{
		if (resultKey == 0)
		{
			m_confirmButton.isEnabled = true;
			m_resultLabel.text = string.Empty;
		}
		else
		{
			m_confirmButton.isEnabled = false;
			m_resultLabel.text = ErrorTable.Get(resultKey);
		}
	}

	public void OnButtonClick(GameObject target)
	{
		if (target == m_confirmButton.gameObject)
		{
			m_confirmObject.SetActive(true);
		    // The confirmation text is the typed name followed by the localized knightage word.
		    m_confirmObjectLabel.text = m_inputLabel.value + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.Knightage);
			OnPushConfirm(m_inputLabel.value);
		}
	}


}
