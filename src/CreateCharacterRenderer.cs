using UnityEngine;

using Assets.Script.Engine;
using Assets.Script.Common;

public class CreateCharacterRenderer : MonoBehaviour
{
	#region UnityComponents

	public UISprite _IconSprite;
	public UISprite _OverIcon;
	public UILabel _JobNameLabel;
	public UIToggle _Toggle;

	public UISprite _leveIcon;

	//가디언 계열 UI 추가
	public UISprite _sprite_FrameTop;
	public UISprite _sprite_FrameBottom;
	public UISprite _backgroundSprite;
	public UILabel _LevelName;

	public GameObject _dispatchLockObj;
	public UILabel _dispatchLcokLabel;
	
	#endregion

	#region Private Members

	//트루만 생성가능
	//캐릭터 아이콘 생성이 불가할때 사용
	private bool m_createPossible;
	//선택 된 컨테이너의 색상을 변경하기 위한 저장변수
	private bool m_toggleState;

	//캐릭터 생성 상태를 확인하기 위한 변수
	//트루면 준비중으로 띄운다.
	private bool m_LimitState;
	#endregion

	#region Public

	/// <summary>
	/// Levels up to Max_Class_Level show as is; higher levels show relative to it with a guardian
	/// frame. For example, with a maximum of 100, level 103 shows "Lv.3".
	/// </summary>
	public void setData(int _job, int _levelData, string name, bool _isDispatch = false)
	{
		if (_levelData < FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value + 1)
		{
			//생성이 가능하다는 표시 여기서는 트루
			m_createPossible = true;
			string level = "Lv." + _levelData;
			_LevelName.text = level;
			//가디언 레벨을 판단하여 아이콘 스프라이트 변경
            if (_job == (int)ClassType.GUARDIAN_OF_JUSTICE || _job == (int)ClassType.GUARDIAN_OF_NATURE || _job == (int)ClassType.GUARDIAN_OF_CHAOS)
			{
				_leveIcon.spriteName = "guardian_frame";
				_sprite_FrameTop.spriteName = "guardian_top";
				_sprite_FrameBottom.spriteName = "guardian_bottom";
			}
			else
			{
				_leveIcon.spriteName = "normal_frame";
				_sprite_FrameTop.spriteName = "normal_top";
				_sprite_FrameBottom.spriteName = "normal_bottom";
			}

			// Level -1 or an empty name marks the slot as empty, which hides the level label and
			// its icon.
			if (_levelData == -1 || name == string.Empty)
			{
				m_createPossible = false;

				_LevelName.text = string.Empty;
				_leveIcon.gameObject.SetActive(false);
			}
			return;
		}

		//생성이 가능하다는 표시 여기서는 트루
		//가디언 계열 레벨일 경우 설정 값
		m_createPossible = true;
		string strLevel = "Lv." + (_levelData - FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value);
		_LevelName.text = strLevel;
		_LevelName.gradientTop = Util.HexStringToColor("FFEABBFF");
		_LevelName.gradientBottom = Util.HexStringToColor("BD8745FF");

		_leveIcon.spriteName = "guardian_frame";
		_sprite_FrameTop.spriteName = "guardian_top";
		_sprite_FrameBottom.spriteName = "guardian_bottom";

		if (_levelData == -1 || name == string.Empty)
		{
			m_createPossible = false;

			_LevelName.text = string.Empty;
			_leveIcon.gameObject.SetActive(false);
		}

        // The dispatch lock is shown only on the guardian-level path, because the lower branch
        // returns before reaching it.
        if (_isDispatch)
        {
            _dispatchLockObj.SetActive(true);

            if (Engine.Instance.DispatchManager.CheckDispatchNewBad())
                _dispatchLcokLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchFinish);
            else
                _dispatchLcokLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchProgress);
        }
	}

	//선택 된 컨테이너의 색을 변경하기 위한 함수
	void Update()
	{
		// The label color changes only when the toggle value changes, not on every frame.
		if (m_toggleState != _Toggle.value)
		{
			m_toggleState = _Toggle.value;
			_JobNameLabel.color = _Toggle.value ? new Color(1f, 1f, 1f) : new Color(0.6f, 0.6f, 0.6f);
		}
	}

	/// <summary>
	/// 캐릭터 생성 가능여부를 메인에서 확인하여 캐릭터 생성이 가능하지 않을때 사용한다.
	/// </summary>
	public void SetCreateLimitState(bool state = false)
	{
		// When the table value is 0, the collider is turned off so the card cannot be tapped.
		if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_CharacterSelect_Button).Value == 0)
		{
			gameObject.GetComponent<BoxCollider>().enabled = false;
		}
		_backgroundSprite.color = Util.HexStringToColor("00FFFFFF");

		m_createPossible = false;

		m_LimitState = true;
	}

	public bool CreateLimitPossible()
	{
		return m_LimitState;
	}

	/// <summary>
	/// 해당 하는 직업의 아이콘 생성이 가능한지 받아간다.
	/// </summary>
	/// <returns></returns>
	public bool CreatePossible()
	{
		// This is the inverse of m_createPossible, so it returns true when the slot cannot be
		// created.
		return m_createPossible == false;
	}

	public void SetToggleState(bool state)
	{
		_Toggle.value = state;
	}

	public bool GetToggleState()
	{
		return _Toggle.value;
	}
	#endregion

}
