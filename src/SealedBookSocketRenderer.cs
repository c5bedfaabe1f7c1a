/*
 * Draws one socket of a sealed book and turns its two buttons into callbacks tagged with the
 * socket index for the owning dialog. SetData stores the callbacks and the stone, and
 * SetRendererState shows the visuals for Empty, EquipPossibility or Equip. The dialog switches
 * sockets between Empty and EquipPossibility while a material is selected. The equip and change
 * animations block the screen while they play, and when they finish they release it and call
 * m_onFinishedAnimationEvent.
 */
using UnityEngine;
using Assets.Script.Engine;
using Assets.Script.Common;

public class SealedBookSocketRenderer : MonoBehaviour {
	/// <summary>
	/// EquipPossibility is an empty socket marked as a target for the selected stone; Equip means
	/// the socket holds a stone.
	/// </summary>
	public enum State : int
	{
		Empty = 0,
		EquipPossibility,
		Equip
	}

	public UITextureLoaderFromAssetBundle m_socketTecture;
	public UISprite m_socketIconSprite;
	public UILabel m_nameLabel;
	public UILabel m_valueLabel;
	public GameObject m_equipPossibilityObject;
	public GameObject m_removeStoneObject;
	public GameObject m_changeSocketObject;
	public Animation m_rightEquipAnimation;
	public Animation m_equipAnimation;
	public Animation m_changeAnimation;

	public UIButton m_equipButton;
	public UIButton m_removeOfChnageButton;

	public GameObject m_timeLimitIcon;

	int m_socketIndex;
	int m_stackItemType;
	StackItemTableID m_stackItemTableId;
	StackItemInfo m_itemInfo = null;
	State m_state = State.Empty;

	System.Action<int>	m_onChangeSocket = null;
	System.Action<int> m_onEquipStone = null;
	System.Action<int>	m_onRemoveStone = null;

	/// <summary>
	/// Set by the dialog to re-lay out its grid after an equip or change animation.
	/// </summary>
	public System.Action m_onFinishedAnimationEvent = null;

	public State CurrentState
	{
		get{ return m_state; }
	}

	/// <summary>
	/// Hooks the start and finish events of the equip and change animations. The start event blocks
	/// the screen, and the finish event disables the dimmer and calls the finish callback.
	/// </summary>
	void Start()
	{
		UIAnimationEventTrigger trigger = m_equipAnimation.GetComponent<UIAnimationEventTrigger>();

		if(trigger != null)
		{
			trigger.onStartedEvent += OnStartAnimation;
			trigger.onFinishedEvent += OnFinishAnimation;
		}

		UIAnimationEventTrigger trigger2 = m_changeAnimation.GetComponent<UIAnimationEventTrigger>();
		trigger2.onStartedEvent += OnStartAnimation;
		trigger2.onFinishedEvent += OnFinishAnimation;
	}

	void OnStartAnimation(GameObject target)
	{
		Engine.Instance.UIContainer.BlockScreen(false, 2f);
	}

	void OnFinishAnimation(GameObject target)
	{
		Engine.Instance.UIContainer.DisableDimmer();

		if(m_onFinishedAnimationEvent != null)
			m_onFinishedAnimationEvent();
	}

	/// <summary>
	/// The state follows from the stone ID: Invalid gives Empty, any other ID gives Equip. The
	/// time-limit icon is updated only when the stone ID resolves to an item.
	/// </summary>
	public void SetData(int index, int socketTypeIndex, StackItemTableID equipedStacItemId, bool isMine, System.Action<int> onChange, System.Action<int> onEquip, System.Action<int>  onRemove)
	{
		m_socketIndex = index;
		m_stackItemType = socketTypeIndex;
		m_onChangeSocket = onChange;
		m_onEquipStone = onEquip;
		m_onRemoveStone = onRemove;

		m_socketIconSprite.spriteName = UIDefines.GetSealStoneIcon(socketTypeIndex);
		m_stackItemTableId = equipedStacItemId;
		m_itemInfo = StackItemTable.GetInfo(equipedStacItemId);

		if(m_itemInfo != null)
		{	
			m_timeLimitIcon.SetActive(m_itemInfo.LimitID != -1);
		}

		State state = (m_stackItemTableId == StackItemTableID.Invalid) ? State.Empty : State.Equip;

		SetRendererState(state);
		SetButtonSatate(isMine);
	}

	/// <summary>
	/// The remove control shows only in Equip and the change control in the other two states, so
	/// the shared button means remove or change depending on the state.
	/// </summary>
	public void SetRendererState(State state)
	{
		m_state = state;
		
		m_removeStoneObject.SetActive(state == State.Equip);
		m_changeSocketObject.SetActive(state != State.Equip);
		this.m_socketTecture.gameObject.SetActive(state == State.Equip);
		m_equipPossibilityObject.SetActive(state == State.EquipPossibility);
		
		switch(state)
		{
		case State.Empty:	case State.EquipPossibility:
			m_nameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookEmptySlot);
			m_valueLabel.text = string.Empty;
			this.m_rightEquipAnimation.gameObject.SetActive(false);
			break;
		case State.Equip:

			// An Equip state whose ID did not resolve keeps the previous texture and labels.
			if(m_itemInfo == null)
				break;

			m_socketTecture.SetTextureName(m_itemInfo.IconID);

			// LimitID -1 means no time limit. Otherwise the stone shows normally until game time
			// reaches LimitInfo.FinishDay, and after that it is drawn grey with the limited
			// message.
			if(m_itemInfo.LimitID == -1 || Util.GetGameTimeSince() < m_itemInfo.LimitInfo.FinishDay)
			{
				m_socketTecture.GetTexture().color = Color.white;
				m_nameLabel.text = Util.TrimAll(m_itemInfo.UniqueOption.GetDesc());
				m_valueLabel.text = Util.TrimAll(m_itemInfo.UniqueOption.GetValue());
			}
			else
			{
				m_socketTecture.GetTexture().color = Color.gray;
				m_nameLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedMessage);
				m_valueLabel.text = string.Empty;
			}

			break;
		}
	}

	/// <summary>
	/// For someone else's book, the equip button is disabled and the remove/change button is
	/// hidden.
	/// </summary>
	void SetButtonSatate(bool isMine)
	{
		m_equipButton.isEnabled = isMine;
		m_removeOfChnageButton.gameObject.SetActive(isMine);
	}

	/// <summary>
	/// The equip animation plays whenever item info exists. The extra matching-type animation plays
	/// only when the stone's item type equals the type mapped from this socket's type.
	/// </summary>
	public void SetEquipAnimation()
	{
		if(m_itemInfo == null)
			return;

		StackItemType socketType = UIUnitConverter.GetStackItemTypeBySocketIndex(m_stackItemType);

		if(socketType == m_itemInfo.StackItemType)
		{
			this.m_rightEquipAnimation.gameObject.SetActive(true);
			this.m_rightEquipAnimation.Play();
		}
		else
		{
			this.m_rightEquipAnimation.gameObject.SetActive(false);
		}

		this.m_equipAnimation.gameObject.SetActive(true);
		this.m_equipAnimation.Play();
	}
	
	public void SetChangeAnimation()
	{
		this.m_changeAnimation.gameObject.SetActive(true);
		this.m_changeAnimation.Play();
	}

	/// <summary>
	/// The shared button reports a removal in Equip, or a socket change otherwise. The equip button
	/// reports only in EquipPossibility, so equipping needs a material selected in the dialog
	/// first.
	/// </summary>
	public void OnClickButton(GameObject target)
	{
		if(target == this.m_removeOfChnageButton.gameObject)
		{
			if(m_state == State.Equip)
			{
				if(m_stackItemTableId == StackItemTableID.Invalid)
					return;

				if(m_onRemoveStone != null)
					m_onRemoveStone(this.m_socketIndex);
			}
			else
			{
				if(m_onChangeSocket != null)
					m_onChangeSocket(this.m_socketIndex);
			}
		}
		else if(target == this.m_equipButton.gameObject)
		{
			if(m_state != State.EquipPossibility)
				return;

			if(m_onEquipStone != null)
				m_onEquipStone(this.m_socketIndex);
		}
	}
}
