/*
 * Asks for a character name, prefilled from the knight name plus a class number, and passes the
 * class ID and the typed name to a caller action on confirm. Every button click fades the dialog
 * out. SetNameChangeData reuses the dialog for renaming.
 */
using System;

using Assets.Script.Engine;

public class CreateCharacterDialog : DialogComponent
{

	#region UnityComponents

	public UIButton m_confirmButton;
	public UIButton m_cancelButton;

	public UILabel m_titleLabel;
	public UILabel m_infoLabel;
	public UILabel m_confirmButtonLabel;
	public UIInput m_inputLabel;

	#endregion
	#region Private Members

	private Action<int, string> OnCharacterCreateAction;
	private int m_classID = -1;
	//버튼 활성화, 비활성화를 저장할 변수
	//트루면 활성화
	private bool m_buttonState = false;
	#endregion

	#region UnityFunctions

	protected override void Start()
	{
		base.Start();
		m_confirmButton.isEnabled = m_buttonState;
	}

	void Update()
	{
		// Confirm is enabled only while the input has at least two characters, and isEnabled is
		// written only when that state changes.
		bool inputState = (m_inputLabel.value.Length >= 2);

		if (m_buttonState != inputState)
		{
			m_confirmButton.isEnabled = inputState;
			m_buttonState = inputState;
		}
	}
	#endregion


	#region Public

	public void SetData(int classID, Action<int, string> onCharacterCreateAction)
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterNameCreate);
		m_infoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PleaseInputName);
		m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Create);

		string kingKnightName = Engine.Instance.KnightAgeName;
		if (!string.IsNullOrEmpty(kingKnightName))
		{
			// A name longer than nine characters is cut to its first eight, so a 10-character name
			// becomes 8 and a 9-character name stays whole; classID + 1 is then appended, so
			// classID 2 adds 3.
			if (kingKnightName.Length > 9)
			{
				kingKnightName = kingKnightName.Substring(0, 8);
			}

			// With an empty knight name the class ID is not stored and keeps its previous value,
			// which is -1 if it was never set.
			m_classID = classID;
			m_inputLabel.value = kingKnightName + (classID + 1);
		}
		OnCharacterCreateAction = onCharacterCreateAction;
	}

	public void SetNameChangeData(int classID, Action<int, string> onCharacterCreateAction, string txt)
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChangeCharacterName);
		m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ChangeSelectCharacterName);

		string kingKnightName = Engine.Instance.KnightAgeName;
		m_inputLabel.defaultText = UIStringDatas.GetStringData(UIStringDatas.StringData.ChangeCharacterNameLimit);
		if (!string.IsNullOrEmpty(kingKnightName))
		{
			if (kingKnightName.Length > 9)
			{
				kingKnightName = kingKnightName.Substring(0, 8);
			}

			m_classID = classID;
		}
		OnCharacterCreateAction = onCharacterCreateAction;
		m_infoLabel.text = txt;
	}

	public void OnButtonClick(UnityEngine.GameObject target)
	{
		if (target == m_confirmButton.gameObject)
		{
			OnCharacterCreateAction(m_classID, m_inputLabel.value);
		}
		fadeOutEffect();
	}
	#endregion
}
