/*
 * Drives a difficulty selector. A parent toggle shows the current choice, and one renderer stands
 * for each difficulty. Awake gives the renderers their textures and names. SetData sets the panel
 * depth and which difficulties are unlocked. Clicking an unlocked renderer stores its index,
 * updates the parent's texture and label, reports the 1-based level and closes the parent toggle.
 * SelectedToggleIndex takes a 1-based level back the other way.
 */
using UnityEngine;
using System;
using Assets.Script.Common;

public class WorldmapLevelSelectToggle : MonoBehaviour {
	[SerializeField]
	private WorldmapLevelSelectToggleRenderer[] m_renderers;
	[SerializeField]
	private UIToggle m_parentToggle;
	[SerializeField]
	private UILabel m_parentToggleLabel;
	[SerializeField]
	private UITextureLoaderFromAssetBundle m_parentTexture;
	[SerializeField]
	private string[] m_imageURLs;
	[SerializeField]
	private UIButton m_helpButton;

	private bool m_parentSelectedStates;
	/// <summary>
	/// Three slots, but Awake fills only 0 and 1, so a third image URL would get a null label.
	/// </summary>
	private string[] m_toggleName = new string[3];
	private Action<int> m_callBack;
	/// <summary>
	/// Stays -1 until a click or SelectedToggleIndex sets a choice.
	/// </summary>
	private int m_selectedIndex = -1;
	private bool m_isWorldMapChoiceDialog = true;

	/// <summary>
	/// A formula value of 0 hides both the parent toggle and the help button. Renderer 1 unlocks
	/// through CheckLastClearMapID, and the others unlock while their index is at most maxLevel.
	/// For example, with maxLevel 0, renderer 0 is on and renderer 2 is off.
	/// </summary>
	public void SetData(int depth, int maxLevel, Action<int> callBack){
		if(LocalFormulaTable.Get(Assets.Script.Common.LocalFormulaDataTitle.UIControl_Subjugation_GradeButton).Value == 0)
		{
			m_parentToggle.gameObject.SetActive(false);
			m_helpButton.gameObject.SetActive(false);
		}

		transform.GetComponent<UIPanel>().depth = depth;	
		for (int i=0; i<m_renderers.Length; i++){
			if (i == 1)
				m_renderers[1].isEnabled = CheckLastClearMapID();
			else
				m_renderers[i].isEnabled = i <= maxLevel;
		}

		m_callBack = callBack;
	}

	public bool isWorldMapChoiceDialog {
		get {return m_isWorldMapChoiceDialog;}
		set {m_isWorldMapChoiceDialog = value;}
	}

	/// <summary>
	/// 부모토글의 선택 여부를 반환함.
	/// </summary>
	public bool ParentToggleState {
		get {return m_parentSelectedStates;}
		set {m_parentSelectedStates = value;}
	}

	/// <summary>
	/// 현재 선택된 난이도를 나타냄.
	/// index는 0base임.
	/// </summary>
	public int SelectedToggleIndex {
		get{return m_selectedIndex;}
		// Maps a 1-based level to a renderer. 2 becomes 1 and every other value becomes 0, so the
		// callback's selectedIdx + 1 turns back into the same index. The renderer's toggle is then
		// set and the parent updated.
		set{
			m_selectedIndex = value;
			if(m_selectedIndex==2)
				m_selectedIndex = 1;
			else if(m_selectedIndex==1)
				m_selectedIndex = 0;
			else
				m_selectedIndex = 0;
			m_renderers[m_selectedIndex].value = true;
			SetParentTextureURL(m_selectedIndex);
		}
	}
	
	void Awake(){
		m_toggleName[0] = UIStringDatas.GetStringData(UIStringDatas.StringData.Medium);
		m_toggleName[1] = UIStringDatas.GetStringData(UIStringDatas.StringData.Hard);
		// Loops over m_imageURLs, so m_renderers must be at least that long.
		for (int i=0; i<m_imageURLs.Length; i++) { 
			m_renderers[i].SetTexture(m_imageURLs[i]);
			m_renderers[i].SetLabel(m_toggleName[i]);
		}
	}

	/// <summary>
	/// The help button opens its dialog and stops. A locked renderer shows a short notice and
	/// returns before the parent toggle closes. A target matching no renderer still closes the
	/// parent.
	/// </summary>
	public void OnButtonClick(GameObject target){
		if(target == m_helpButton.gameObject)
		{
			Assets.Script.Engine.Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_stage, SubHelpType.Help_stage_6);
			return;
		}

		int selectedIdx = -1;
		
		for (int i=0; i<m_renderers.Length; i++){
			if (m_renderers[i].gameObject == target){
				if(m_renderers[i].isEnabled == false)
				{
					Assets.Script.Engine.Engine.Instance.UIContainer.CreateNotice(false, UIStringDatas.GetString(UIStringDatas.StringData.ModeGradeNotOpen), null, string.Empty, NoticeWindow.CloseType.Timer, 0.5f);
					return;
				}
				selectedIdx = i;
			}
		}

		if (selectedIdx != -1){
			m_selectedIndex = selectedIdx;

			SetParentTextureURL(selectedIdx);

			if (m_callBack != null)
				m_callBack(selectedIdx + 1);

		}

		m_parentToggle.value = false;
	}

	private void SetParentTextureURL(int index){
		m_parentTexture.SetTextureName(m_imageURLs[index]);
		m_parentToggleLabel.text = m_toggleName[index];
	}

	public void ForceCloseToggle(){
		m_parentToggle.value = false;
	}
	
	public void Dispose(){
		Destroy(gameObject);
	}

	/// <summary>
	/// True when any cleared map's raw ID is at least the formula's limit. An empty clear list
	/// gives false.
	/// </summary>
	private bool CheckLastClearMapID()
	{
		var list = Assets.Script.Engine.Engine.Instance.MapClearInfos;
		int limitMapID = LocalFormulaTable.Get(Assets.Script.Common.LocalFormulaDataTitle.HardStage_GradeBtn_OpenCondition).Value;

		for(int i = 0; i < list.Length; ++i)
		{
			if(list[i].MapID.RawValue >= limitMapID)
				return true;
		}

		return false;
	}
}
