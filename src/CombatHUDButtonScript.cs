/*
 * Drives the combat HUD's buttons. It turns NGUI presses into CombatButtonType values raised
 * through OnPress and OnRelease, and it draws the state that callers push in: icons, cooldown
 * fills, lock labels, charge counts and particle effects attached to buttons. The class has no
 * Update method, so the event-button and potion cooldowns only advance when UpdateButtonState is
 * called, which subtracts Engine.Instance.DeltaTime each time. State is shared across methods:
 * m_buttonEnableLock overrides any enable request, m_groggyEffect and m_commandEffect hold at most
 * one looping effect each, and the potion counts and remaining cooldowns use float.MinValue to
 * mean an idle cooldown. Presses and new effects only go through while IsInteractionLock is true.
 */
#region

using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using Assets.Script.Engine.Option;
using Assets.Script.Logic.Exploration;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

#endregion

public class CombatHUDButtonScript : MonoBehaviour
{
	/// <summary>
	/// Icon states for the action button. ActionButtonStateChange picks a sprite for each value,
	/// and GetOff also shrinks the button and sets m_isRiding.
	/// </summary>
	public enum ActionButtonState
	{
		None,
		GetOn,
		GetOff,
		Groggy,
		GroggyDown
	}

	/// <summary>
	/// While true, OnButtonAction forwards presses and ButtonEffectController may spawn effects.
	/// When false, both are blocked.
	/// </summary>
	private bool m_isInteractionLock = true;
	/// <summary>
	/// Seconds an HP potion stays on cooldown after PotionUseItem. UpdateHpPotionCoolTime divides
	/// the remaining time by this to get the fill rate.
	/// </summary>
	private const float HpPotionCoolTime = 10f;
	private const float SpecialPotionCoolTime = 10f;
	public UITextureLoaderFromAssetBundle potionIcon;
	public UITextureLoaderFromAssetBundle specialPotionIcon;

	[Header("전투 관련 버튼")]
	public CombatButton normalAttackCombatButton;

	public CombatButton actionCombatButton;
	public CombatButton commandCombatButton;
	public CombatButton guardCombatButton;
	public CombatButton skill1CombatButton;
	public CombatButton skill2CombatButton;
	public CombatButton supportCombatButton;
	public CombatButton potionCombatButton;
	public CombatButton specialPotionCombatButton;
	public CombatButton eventCombatButton;
	public CombatButton tagTagStrikeButton;
	/// <summary>
	/// Set by SetButtonStatus's switch and passed on to buttonStatusChange. CombatButton is a
	/// struct, so this holds a copy of the widget references, not the widgets. For a type the
	/// switch does not handle, it keeps whichever button the previous call chose.
	/// </summary>
	private CombatButton m_changeCombatButton;

	[Header("Skill1,2 버튼")]
	public UILabel skill1LockLabel;

	public UILabel skill2LockLabel;
	public UISprite skill1LockSprite;
	public UISprite skill2LockSprite;
	public GameObject skillActiveObject1;
	public GameObject skillActiveObject2;

	[Header("fx Effect 연결")]
	public GameObject skillEffectActive;

	public GameObject skillEffectPassive;
	public GameObject skillEffectGroggyLoop;
	public GameObject potionEffect;

	[Header("")]
	public GameObject normalAttackGrowEffect;

	[Header("Groggy Gauges")]
	public UISlider skullGauge;

	[Header("")]
	public UIGrid centerButtonUIGrid;

	[Header("화면 중심부 ProgressBar")]
	[SerializeField]
	private UISprite m_centrallProgressBar;

	[Header("자동 전투 버튼")]
	public GameObject autoCombatButtonAnimationGameObject;

	public UITextureLoaderFromAssetBundle autoCombatButtonOnOffTexture;
	public UIToggle autoCombatButtonToggle;
	public Animation autoLoopAnimation;

	[Header("줌인 버튼")]
	public UITextureLoaderFromAssetBundle actionCameraTexture;

	public UIToggle actionCameraButton;
	public UILabel actionCameraButtonLabel;

	[Header("자동 이동 버튼 (탐험 용)")]
	public UIButton autoMoveButton;

	/// <summary>
	/// Raised with the pressed button's type from OnButtonAction, or directly by ForceButtonPress.
	/// </summary>
	public event Action<CombatButtonType> OnPress;

	public event Action<CombatButtonType> OnRelease;

	/// <summary>
	/// Turning interaction off removes the groggy and passive effects. In combat types where
	/// PotionEnabled is true, the potion button's visibility also follows the new value.
	/// </summary>
	public bool IsInteractionLock
	{
		get { return this.m_isInteractionLock; }
		set
		{
			if (!value)
			{
				this.ButtonEffectController(EffectType.GroggyEffect, this.actionCombatButton.Button, false);
				this.ButtonEffectController(EffectType.PassiveEffect, this.commandCombatButton.Button, false);
			}

			if (this.PotionEnabled)
			{
				this.potionCombatButton.Button.gameObject.SetActive(value);
			}

			this.m_isInteractionLock = value;
		}
	}

	/// <summary>
	/// Uses activeInHierarchy, so it is false whenever any parent is hidden, unlike the activeSelf
	/// checks in the potion cooldown updates.
	/// </summary>
	public bool IsActivePotionButton
	{
		get { return this.potionCombatButton.Button.gameObject.activeInHierarchy; }
	}


	/// <summary>
	/// Sets the starting textures of the auto-combat and zoom buttons before any Start runs.
	/// </summary>
	private void Awake()
	{
		this.autoCombatButtonOnOffTexture.SetTextureName("AutoButtonOn");
		this.actionCameraTexture.SetTextureName("btn_plus");
	}


	private void Start()
	{
		// Picked once from RoyalRankSkillIndex. OnActionButtonPress plays it whenever the support
		// button is pressed.
		this.m_royalRankSkillSoundID = Engine.Instance.RoyalRankSkillIndex == 0 ? "rescue02" : "rescue01";

		// The guard cooldown widget is shown only in PvP-type, free-for-all, guild battle and
		// guild warfare combat. The parent of the cooldown sprite is what gets toggled.
		bool visible = CombatTypeHelper.IsPvpType(Engine.Instance.CombatType) ||
		               Engine.Instance.CombatType == CombatType.FreeForAll ||
		               Engine.Instance.CombatType == CombatType.GuildBattle ||
		               Engine.Instance.CombatType == CombatType.GuildWarFare;
		this.guardCombatButton.CooltimeSprite.transform.parent.gameObject.SetActive(visible);
		// The zoom toggle is hidden in the tutorial and when syncing to the village server.
		// Exploration hides it too and repositions the grid so the remaining center buttons close
		// the gap.
		this.actionCameraButton.gameObject.SetActive(Engine.Instance.CombatType != CombatType.Tutorial &&
		                                             Engine.Instance.HasToSync != SyncTo.VillageServer);

		if (Engine.Instance.CombatType == CombatType.Exploration)
		{
			this.actionCameraButton.gameObject.SetActive(false);
			this.centerButtonUIGrid.Reposition();
		}

		// In tag battles the tag strike button starts visible, enabled, fully opaque and with a
		// full fill. The same widgets are dimmed by a tag strike press or by LimitTagStrikeButton.
		if (Engine.Instance.IsBattleTagType)
		{
			this.tagTagStrikeButton.Button.gameObject.SetActive(true);
			this.tagTagStrikeButton.IconSprite.spriteName = "skill_tag_striker";
			this.tagTagStrikeButton.Button.isEnabled = true;
			this.tagTagStrikeButton.CooltimeSprite.fillAmount = 1f;
			this.tagTagStrikeButton.IconSprite.alpha = 1f;
		}
	}

	/// <summary>
	/// Per-tick entry that advances the event-button cooldown and both potion cooldowns, in that
	/// order.
	/// </summary>
	public void UpdateButtonState()
	{
		this.UpdateEventButtonCoolTime();
		this.UpdateHpPotionCoolTime();
		this.UpdateSpecialPotionCoolTime();
	}


	/// <summary>
	/// A repeated call with the current state returns at once, so scale and effects are not reset.
	/// Every real change first resets the scale to 1 and clears m_isRiding. GetOff then sets riding
	/// again, removes the groggy effect and scales the button to 0.7. The default case (None) uses
	/// the same sprite and blue tint that SetIconImage gives the action button.
	/// </summary>
	public void ActionButtonStateChange(ActionButtonState state)
	{
		if (this.m_buttonState == state)
		{
			return;
		}
		m_isRiding = false;

		this.actionCombatButton.Button.transform.localScale = Vector3.one;

		string spriteName;
		Color color;

		switch (state)
		{
			case ActionButtonState.Groggy:
				spriteName = "HUDSkillButton_groggyIcon01";
				color = new Color(1f, 1f, 1f);
				break;
			case ActionButtonState.GroggyDown:
				spriteName = "HUDSkillButton_groggyIcon03";
				color = new Color(1f, 1f, 1f);
				break;
			case ActionButtonState.GetOn:
				spriteName = "HUDSkillButton_groggyIcon02";
				color = new Color(1f, 1f, 1f);
				break;
			case ActionButtonState.GetOff:
				// While m_isRiding is true, ButtonEffectController refuses to add any effect, so
				// the action button shows no flash or loop while this icon is up.
				this.m_isRiding = true;
				this.ButtonEffectController(EffectType.GroggyEffect, this.actionCombatButton.Button, false);
				this.actionCombatButton.Button.transform.localScale = new Vector3(0.7f, 0.7f, 1f);
				spriteName = "skill_getoff";
				color = new Color(1f, 1f, 1f);
				break;
			default:
				spriteName = "HUDSkillButton_groggyIcon03";
				color = new Color(0f, 0.823f, 1f);
				break;
		}

		this.m_buttonState = state;
		this.actionCombatButton.IconSprite.color = color;
		this.actionCombatButton.IconSprite.spriteName = spriteName;
	}

	/// <summary>
	/// The bar is placed only on the hidden-to-shown transition, so it stays put while visible. x
	/// and z are zeroed in the parent's local space, keeping only the height of the player's
	/// projected screen position.
	/// </summary>
	public void CentrallProgressBarSet(bool visible, float value)
	{
		if (!this.m_centrallProgressBar.gameObject.activeSelf && visible)
		{
			Vector3 target = Engine.Instance.GetWorldToUIPosition(Engine.Instance.Player.RootPosition);
			target = new Vector3(0f, target.y, 0f);
			this.m_centrallProgressBar.transform.localPosition = target;
		}

		this.m_centrallProgressBar.gameObject.SetActive(visible);
		this.m_centrallProgressBar.fillAmount = value;
	}

	/// <summary>
	/// Maps a button type to its UIButton. The potion buttons and any unlisted type return null,
	/// which the callers' null checks turn into no-ops. AutoPlay returns the UIButton component on
	/// the toggle's object.
	/// </summary>
	private UIButton CombatButtonToUIButton(CombatButtonType type)
	{
		switch (type)
		{
			case CombatButtonType.NormalAttack:
				return this.normalAttackCombatButton.Button;
			case CombatButtonType.Action:
				return this.actionCombatButton.Button;
			case CombatButtonType.Command:
				return this.commandCombatButton.Button;
			case CombatButtonType.Guard:
				return this.guardCombatButton.Button;
			case CombatButtonType.Skill1:
				return this.skill1CombatButton.Button;
			case CombatButtonType.Skill2:
				return this.skill2CombatButton.Button;
			case CombatButtonType.Event:
				return this.eventCombatButton.Button;
			case CombatButtonType.AutoPlay:
				return this.autoCombatButtonToggle.GetComponent<UIButton>();
			case CombatButtonType.SupportSkill:
				return this.supportCombatButton.Button;
			case CombatButtonType.TagStrike:
				return this.tagTagStrikeButton.Button;

			default:
				return null;
		}
	}

	/// <summary>
	/// Overwrites the attack and both skill icons. SetIconImage writes the same sprites, so
	/// whichever runs last wins.
	/// </summary>
	public void SetSkillIconTexture()
	{
		this.normalAttackCombatButton.IconSprite.spriteName = "PetSkill01";
		this.skill1CombatButton.IconSprite.spriteName = "PetSkill03";
		this.skill2CombatButton.IconSprite.spriteName = "PetSkill02";
	}

	/// <summary>
	/// Covers the combat, potion and tag strike buttons, but not the auto-combat, zoom or auto-move
	/// controls.
	/// </summary>
	public void SetAllButtonsActiveState(bool val)
	{
		this.normalAttackCombatButton.Button.gameObject.SetActive(val);
		this.actionCombatButton.Button.gameObject.SetActive(val);
		this.commandCombatButton.Button.gameObject.SetActive(val);
		this.guardCombatButton.Button.gameObject.SetActive(val);
		this.skill1CombatButton.Button.gameObject.SetActive(val);
		this.skill2CombatButton.Button.gameObject.SetActive(val);
		this.eventCombatButton.Button.gameObject.SetActive(val);
		this.supportCombatButton.Button.gameObject.SetActive(val);
		this.potionCombatButton.Button.gameObject.SetActive(val);
		this.specialPotionCombatButton.Button.gameObject.SetActive(val);
		this.tagTagStrikeButton.Button.gameObject.SetActive(val);
	}

	/// <summary>
	/// Hiding the action button also clears m_groggyEffect. A leftover reference would make
	/// ButtonEffectController skip creating the loop when buttonStatusChange re-enables the button.
	/// </summary>
	public void SetButtonActiveState(CombatButtonType type, bool visible)
	{
		UIButton button = this.CombatButtonToUIButton(type);
		if (button == null)
		{
			return;
		}

		if (type == CombatButtonType.Action && !visible)
		{
			this.ButtonEffectController(EffectType.GroggyEffect, this.actionCombatButton.Button, false);
		}

		button.gameObject.SetActive(visible);
	}

	/// <summary>
	/// Forwards to the button's UIButtonIdentifier.OnEvent. Unmapped types and buttons without that
	/// component are ignored.
	/// </summary>
	public void IdentifierOnEvent(CombatButtonType type)
	{
		UIButton button = this.CombatButtonToUIButton(type);
		if (button == null)
		{
			return;
		}

		UIButtonIdentifier identifier = button.gameObject.GetComponent<UIButtonIdentifier>();
		if (identifier != null)
		{
			identifier.OnEvent();
		}
	}

	/// <summary>
	/// With state true, it adds a copy of GetEffect's prefab as a child of the button, at the next
	/// depth so the particles draw above the button's widgets. Nothing is added while interaction
	/// is off, while riding, or when a groggy or passive instance is already tracked. ActiveEffect
	/// copies are not tracked, so each call adds a new one. With state false, only the tracked
	/// groggy or passive instance is destroyed, and ActiveEffect is ignored.
	/// </summary>
	private void ButtonEffectController(EffectType type, UIButton button, bool state = false)
	{
		if (state)
		{
			if (!this.IsInteractionLock)
			{
				return;
			}
			if (m_isRiding)
			{
				return;
			}
			if (type == EffectType.GroggyEffect && this.m_groggyEffect != null)
			{
				return;
			}
			if (type == EffectType.PassiveEffect && this.m_commandEffect != null)
			{
				return;
			}
			GameObject effect = NGUITools.AddChild(button.gameObject, this.GetEffect(type));
			UIParticleSystem particle = effect.GetComponent<UIParticleSystem>();
			if (particle != null)
			{
				particle.depth = NGUITools.CalculateNextDepth(button.gameObject);
				particle.NotUseParticleEnable = false;
			}
			if (type == EffectType.GroggyEffect)
			{
				this.m_groggyEffect = effect;
			}
			if (type == EffectType.PassiveEffect)
			{
				this.m_commandEffect = effect;
			}
		}
		else
		{
			if (type == EffectType.GroggyEffect && this.m_groggyEffect != null)
			{
				Destroy(this.m_groggyEffect);
				this.m_groggyEffect = null;
			}
			if (type == EffectType.PassiveEffect && this.m_commandEffect != null)
			{
				Destroy(this.m_commandEffect);
				this.m_commandEffect = null;
			}
		}
	}

	/// <summary>
	/// Any type other than groggy or passive falls through to the active prefab.
	/// </summary>
	private GameObject GetEffect(EffectType type)
	{
		if (type == EffectType.GroggyEffect)
		{
			return this.skillEffectGroggyLoop;
		}
		if (type == EffectType.PassiveEffect)
		{
			return this.skillEffectPassive;
		}
		return this.skillEffectActive;
	}


	/// <summary>
	/// Callers push a button's enabled flag, remaining-time text, cooldown rate (0 to 1) and level
	/// lock here. Per-type extras run first, then the chosen button goes to buttonStatusChange.
	/// Only Command, Guard, Skill1, Skill2 and SupportSkill get a cooldown fill, and only the two
	/// skills use levelLockFree and requiredLevel.
	/// </summary>
	public void SetButtonStatus(CombatButtonType type, bool enabled, string time, float coolTimePercent, bool levelLockFree, int requiredLevel)
	{
		switch (type)
		{
			case CombatButtonType.NormalAttack:
				this.m_changeCombatButton = this.normalAttackCombatButton;
				break;
			case CombatButtonType.Action:
				this.m_changeCombatButton = this.actionCombatButton;
				break;
			case CombatButtonType.Command:
				this.m_changeCombatButton = this.commandCombatButton;
				this.CoolTimeController(this.commandCombatButton, coolTimePercent, ref this.m_useCommand);
				break;
			case CombatButtonType.Guard:
				this.m_changeCombatButton = this.guardCombatButton;
				this.CoolTimeController(this.guardCombatButton, coolTimePercent, ref this.m_useRollingSkillCooltime);
				break;
			case CombatButtonType.Skill1:
				this.m_changeCombatButton = this.skill1CombatButton;
				this.CoolTimeController(this.skill1CombatButton, coolTimePercent, ref this.m_useSkillCooltime0);
				if (levelLockFree)
				{
					this.skill1LockSprite.gameObject.SetActive(false);
				}
				else
				{
					this.skill1LockSprite.gameObject.SetActive(true);
					// Example: requiredLevel 15 shows "Lv.15" over the lock sprite.
					this.skill1LockLabel.text = "Lv." + requiredLevel;
				}
				break;
			case CombatButtonType.Skill2:
				this.m_changeCombatButton = this.skill2CombatButton;
				this.CoolTimeController(this.skill2CombatButton, coolTimePercent, ref this.m_useSkillCooltime1);
				if (levelLockFree)
				{
					this.skill2LockSprite.gameObject.SetActive(false);
				}
				else
				{
					this.skill2LockSprite.gameObject.SetActive(true);
					this.skill2LockLabel.text = "Lv." + requiredLevel;
				}
				break;
			case CombatButtonType.SupportSkill:
				this.m_changeCombatButton = this.supportCombatButton;
				this.CoolTimeController(this.supportCombatButton, coolTimePercent, ref this.m_supportSkillCoolTime);
				break;
			case CombatButtonType.Event:
				this.m_changeCombatButton = this.eventCombatButton;
				this.eventCombatButton.CountLabel.text = string.Empty;

				// A launch count of 0 forces the button disabled whatever enabled was passed in,
				// and blanks the count. A positive count is shown, for example 2 shows "2". A
				// negative count leaves the label blank without forcing it disabled.
				if (this.m_eventButtonLaunchCount == 0)
				{
					this.m_useEvent = false;
					enabled = false;
					this.eventCombatButton.CountLabel.text = string.Empty;
				}
				else if (this.m_eventButtonLaunchCount > 0)
				{
					this.eventCombatButton.CountLabel.text = this.m_eventButtonLaunchCount.ToString();
				}
				break;
			case CombatButtonType.TagStrike:
				this.m_changeCombatButton = this.tagTagStrikeButton;
				break;
		}

		this.buttonStatusChange(type, this.m_changeCombatButton, enabled, time);
	}

	/// <summary>
	/// rate is the filled fraction of the cooldown. At 0 or below, the highlight is hidden. Between
	/// 0 and 1, buttonState is set to true and the highlight is shown. At 1 or above, the finish
	/// branch runs only if buttonState was set, so the button's animation plays once per cooldown
	/// rather than every tick at full. The highlight is then rotated by -360 times rate degrees
	/// around z, for example rate 0.25 gives -90.
	/// </summary>
	private void CoolTimeController(CombatButton combatButton, float rate, ref bool buttonState)
	{
		combatButton.CooltimeSprite.fillAmount = rate;

		if (rate <= 0)
		{
			if (combatButton.CooltimeHighlight != null)
			{
				combatButton.CooltimeHighlight.SetActive(false);
			}
		}
		else if (rate > 0 && rate < 1)
		{
			buttonState = true;
			if (combatButton.CooltimeHighlight != null)
			{
				combatButton.CooltimeHighlight.SetActive(true);
			}
		}
		else
		{
			if (buttonState)
			{
				buttonState = false;

				if (combatButton.CooltimeHighlight != null)
				{
					combatButton.CooltimeHighlight.SetActive(false);
				}

				if (combatButton.Button != null)
				{
					Animation anim = combatButton.Button.GetComponentInChildren<Animation>();
					if (anim != null)
					{
						anim.Play();
					}
				}
			}
		}

		if (combatButton.CooltimeHighlight != null)
		{
			combatButton.CooltimeHighlight.transform.rotation = Quaternion.Euler(0f, 0f, -(360f * rate));
		}
	}


	/// <summary>
	/// A type present in m_buttonEnableLock is always forced to disabled. The alpha, animation and
	/// enabled flag change only when the requested value differs from the button's current
	/// isEnabled. Enabled gives alpha 1 and plays the animation; disabled gives alpha 0.5 and
	/// rewinds it. If a UIButtonIdentifier holds a backed-up state, the new value goes into that
	/// backup instead of the button.
	/// </summary>
	private void buttonStatusChange(CombatButtonType _type, CombatButton combatButton, bool _enabled, string _time)
	{
		if (combatButton.Button == null)
		{
			return;
		}

		if (this.m_buttonEnableLock.ContainsKey(_type))
		{
			_enabled = false;
		}

		if (_enabled != combatButton.Button.isEnabled)
		{
			if (_enabled)
			{
				combatButton.IconSprite.alpha = 1f;
			}
			else
			{
				combatButton.IconSprite.alpha = 0.5f;
			}

			Animation anim = combatButton.Button.GetComponentInChildren<Animation>();
			if (anim != null)
			{
				if (_enabled)
				{
					anim.Play();
				}
				else
				{
					anim.Rewind();
				}
			}

			UIButtonIdentifier identifier = combatButton.Button.GetComponent<UIButtonIdentifier>();
			if (identifier != null)
			{
				if (identifier.StateIsBackup())
				{
					identifier.BackupStateChange(_enabled);
				}
				else
				{
					combatButton.Button.isEnabled = _enabled;
				}
			}
			else
			{
				combatButton.Button.isEnabled = _enabled;
			}
		}

		// Disabling a skill arms its flag. The next enabled call spawns one ActiveEffect flash and
		// disarms it, so the flash marks each disabled-to-enabled transition. Both flags start
		// false, so a skill enabled from the start gets no flash until it has been disabled once.
		if (combatButton.Button == this.skill1CombatButton.Button)
		{
			if (_enabled && this.m_skillEffectStatus1)
			{
				this.m_skillEffectStatus1 = false;
				this.ButtonEffectController(EffectType.ActiveEffect, combatButton.Button, true);
			}
			else
			{
				if (!_enabled)
				{
					this.m_skillEffectStatus1 = true;
				}
			}
		}

		if (combatButton.Button == this.skill2CombatButton.Button)
		{
			if (_enabled && this.m_skillEffectStatus2)
			{
				this.m_skillEffectStatus2 = false;
				this.ButtonEffectController(EffectType.ActiveEffect, combatButton.Button, true);
			}
			else
			{
				if (!_enabled)
				{
					this.m_skillEffectStatus2 = true;
				}
			}
		}

		// With no groggy loop and the button enabled, it spawns a flash plus the loop. If
		// ButtonEffectController refuses (interaction off or riding), m_groggyEffect stays null
		// and the next enabled call tries again. Once the loop exists, a disabled call removes it.
		if (combatButton.Button == this.actionCombatButton.Button)
		{
			if (this.m_groggyEffect == null)
			{
				if (_enabled)
				{
					this.ButtonEffectController(EffectType.ActiveEffect, combatButton.Button, true);
					this.ButtonEffectController(EffectType.GroggyEffect, combatButton.Button, true);
				}
			}
			else
			{
				if (!_enabled)
				{
					this.ButtonEffectController(EffectType.GroggyEffect, combatButton.Button, false);
				}
			}
		}

		// Same pattern as the action button, using the passive loop tracked in m_commandEffect.
		if (combatButton.Button == this.commandCombatButton.Button)
		{
			if (this.m_commandEffect == null)
			{
				if (_enabled)
				{
					this.ButtonEffectController(EffectType.ActiveEffect, combatButton.Button, true);
					this.ButtonEffectController(EffectType.PassiveEffect, combatButton.Button, true);
				}
			}
			else
			{
				if (!_enabled)
				{
					this.ButtonEffectController(EffectType.PassiveEffect, combatButton.Button, false);
				}
			}
		}


		// Guard's RemainTimeLabel is never written here, and buttons without that label skip the
		// text.
		if (combatButton.RemainTimeLabel != null && _type != CombatButtonType.Guard)
		{
			combatButton.RemainTimeLabel.text = _time;
		}
	}

	/// <summary>
	/// The event button and the special potion button share a slot, so showing one hides the other.
	/// The cooldown starts full, so the event button stays disabled for coolTime seconds before its
	/// first use.
	/// </summary>
	public void SetEventButtonState(bool state, Action eventButtonAction, float coolTime, int launchCount)
	{
		this.m_useEventButton = state;
		this.eventCombatButton.Button.gameObject.SetActive(state);
		this.specialPotionCombatButton.Button.gameObject.SetActive(!state);
		this.m_eventButtonAction = eventButtonAction;
		this.m_eventButtonCoolTime = coolTime;
		this.m_eventButtonCoolTimeLeft = coolTime;
		this.m_eventButtonLaunchCount = launchCount;
	}

	/// <summary>
	/// Can only hide the support button, never show it. It stays as it is only in Normal combat
	/// that is not a tag battle and not synced to the village server.
	/// </summary>
	public void SetSupportSkillButtonState()
	{
		bool val =
			Engine.Instance.HasToSync != SyncTo.VillageServer &&
			Engine.Instance.CombatType != CombatType.ProofTower &&
			!Engine.Instance.IsBattleTagType &&
			Engine.Instance.CombatType == CombatType.Normal;

		if (!val)
		{
			this.supportCombatButton.Button.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Used as a set, and the stored bool is never read. Disabling adds the type so
	/// buttonStatusChange keeps it off even when status updates say enabled. Enabling removes it;
	/// removing an absent key is a no-op. The direct isEnabled write here skips the alpha,
	/// animation and identifier-backup handling of buttonStatusChange.
	/// </summary>
	public void SetButtonEnable(CombatButtonType type, bool value)
	{
		if (value)
		{
			this.m_buttonEnableLock.Remove(type);
		}
		else
		{
			if (!this.m_buttonEnableLock.ContainsKey(type))
			{
				this.m_buttonEnableLock.Add(type, true);
			}
		}

		UIButton button = this.CombatButtonToUIButton(type);
		if (button != null)
		{
			button.isEnabled = value;
		}
	}

	public void SetSkillActivating(CombatButtonType buttonType, bool _enabled)
	{
		if (buttonType == CombatButtonType.Skill1)
		{
			this.skillActiveObject1.SetActive(_enabled);
		}
		else if (buttonType == CombatButtonType.Skill2)
		{
			this.skillActiveObject2.SetActive(_enabled);
		}
	}

	public void SetVillageModeState()
	{
		this.potionCombatButton.Button.gameObject.SetActive(false);
		this.specialPotionCombatButton.Button.gameObject.SetActive(false);
	}

	/// <summary>
	/// Skills and command show a number only when more than one charge is stored, so 1 or 0 shows
	/// blank. Guard always shows its count, including 0.
	/// </summary>
	public void SetSkillChargeData(CombatButtonType type, int currentCount)
	{
		switch (type)
		{
			case CombatButtonType.Skill1:
				this.skill1CombatButton.CountLabel.text = currentCount > 1 ? currentCount.ToString() : string.Empty;
				break;
			case CombatButtonType.Skill2:
				this.skill2CombatButton.CountLabel.text = currentCount > 1 ? currentCount.ToString() : string.Empty;
				break;
			case CombatButtonType.Command:
				this.commandCombatButton.CountLabel.text = currentCount > 1 ? currentCount.ToString() : string.Empty;
				break;
			case CombatButtonType.Guard:
				this.guardCombatButton.CountLabel.text = currentCount.ToString();
				break;
		}
	}

	/// <summary>
	/// Matches the target by reference against each button's GameObject. The event, potion and any
	/// unknown targets raise nothing. A null target, no subscribers, or interaction being off
	/// returns before any matching.
	/// </summary>
	private void OnButtonAction(GameObject target, Action<CombatButtonType> onAction)
	{
		if (target == null)
		{
			return;
		}

		if (onAction == null)
		{
			return;
		}

		if (!this.IsInteractionLock)
		{
			return;
		}

		if (target == this.normalAttackCombatButton.Button.gameObject)
		{
			onAction(CombatButtonType.NormalAttack);
		}
		else if (target == this.skill1CombatButton.Button.gameObject)
		{
			onAction(CombatButtonType.Skill1);
		}
		else if (target == this.skill2CombatButton.Button.gameObject)
		{
			onAction(CombatButtonType.Skill2);
		}
		else if (target == this.guardCombatButton.Button.gameObject)
		{
			onAction(CombatButtonType.Guard);
		}
		else if (target == this.actionCombatButton.Button.gameObject)
		{
			onAction(CombatButtonType.Action);
		}
		else if (target == this.commandCombatButton.Button.gameObject)
		{
			onAction(CombatButtonType.Command);
		}
		else if (target == this.supportCombatButton.Button.gameObject)
		{
			onAction(CombatButtonType.SupportSkill);
		}
		else if (target == this.tagTagStrikeButton.Button.gameObject)
		{
			onAction(CombatButtonType.TagStrike);
		}
	}

	/// <summary>
	/// Raises OnPress directly, bypassing IsInteractionLock and the target lookup.
	/// </summary>
	public void ForceButtonPress(CombatButtonType buttonType)
	{
		if (this.OnPress != null)
		{
			this.OnPress(buttonType);
		}
	}

	public void ForceButtonRelease(CombatButtonType buttonType)
	{
		if (this.OnRelease != null)
		{
			this.OnRelease(buttonType);
		}
	}

	/// <summary>
	/// Simulates a press on the event button. OnButtonAction raises nothing for it, so only the
	/// event branch of OnActionButtonPress has an effect.
	/// </summary>
	public void EventButtonController()
	{
		this.OnActionButtonPress(this.eventCombatButton.Button.gameObject);
	}

	public void OnActionButtonRelease(GameObject _target)
	{
		this.OnButtonAction(_target, this.OnRelease);
	}

	/// <summary>
	/// The branches after OnPress are not gated by IsInteractionLock. The support sound, the event
	/// callback and the tag strike all run even while presses are blocked.
	/// </summary>
	public void OnActionButtonPress(GameObject _target)
	{
		this.OnButtonAction(_target, this.OnPress);
		if (_target == this.supportCombatButton.Button.gameObject)
		{
			AudioController.Play(this.m_royalRankSkillSoundID);
		}

		if (_target == this.eventCombatButton.Button.gameObject)
		{
			// Runs the callback, restarts the full cooldown and uses up one launch. This branch
			// does not check the remaining cooldown or count itself.
			if (this.m_eventButtonAction != null)
			{
				this.m_eventButtonAction();

				this.m_eventButtonCoolTimeLeft = this.m_eventButtonCoolTime;
				this.m_eventButtonLaunchCount--;
			}
		}

		if (_target == this.tagTagStrikeButton.Button.gameObject)
		{
			// The tag strike is sent only while ShowTagStrikeState has left this true. After it is
			// sent, the button is left disabled, dimmed and empty, the same as
			// LimitTagStrikeButton.
			if (!this.m_ShowTagStrikeState)
			{
				return;
			}

			Engine.Instance.UIContainer.CombatHUDScene.OnTagStrike(Engine.Instance.Player.ClassID);
			this.tagTagStrikeButton.Button.isEnabled = false;
			this.tagTagStrikeButton.IconSprite.alpha = 0.5f;
			this.tagTagStrikeButton.CooltimeSprite.fillAmount = 0f;
		}
	}

	public void SetNormalButtonEffectState(bool type)
	{
		this.normalAttackGrowEffect.SetActive(type);
	}

	public void SetSupportSkillIcon()
	{
		string spriteName;
		if (Engine.Instance.RoyalRankSkillIndex == 0)
		{
			spriteName = "skill_support_air";
		}
		else
		{
			spriteName = "skill_support_soldier";
		}

		this.supportCombatButton.IconSprite.spriteName = spriteName;
	}

	/// <summary>
	/// Class IDs 0 to 5 each select four sprite names. Any other ID leaves them empty, blanking
	/// those icons. The action and guard icons are reset whatever the ID.
	/// </summary>
	public void SetIconImage(int classID)
	{
		string attackIconName = string.Empty;
		string skill01IconName = string.Empty;
		string skill02IconName = string.Empty;
		string commandIconName = string.Empty;

		switch (classID)
		{
			case 0:
				attackIconName = "attack";
				skill01IconName = "pc00_skill01";
				skill02IconName = "pc00_skill02";
				commandIconName = "combo";
				break;
			case 1:
				attackIconName = "attack_pc01";
				skill01IconName = "pc01_skill01";
				skill02IconName = "pc01_skill02";
				commandIconName = "combo_pc01";
				break;
			case 2:
				attackIconName = "attack";
				skill01IconName = "pc02_skill01";
				skill02IconName = "pc02_skill02";
				commandIconName = "combo";
				break;
			case 3:
				attackIconName = "attack_pc03";
				skill01IconName = "pc03_skill01";
				skill02IconName = "pc03_skill02";
				commandIconName = "combo_pc03";
				break;
			case 4:
				attackIconName = "attack_pc04";
				skill01IconName = "pc04_skill01";
				skill02IconName = "pc04_skill02";
				commandIconName = "combo_pc04";
				break;
			case 5:
				attackIconName = "attack_pc05";
				skill01IconName = "pc05_skill01";
				skill02IconName = "pc05_skill02";
				commandIconName = "combo_pc05";
				break;
		}

		this.normalAttackCombatButton.IconSprite.spriteName = attackIconName;
		this.skill1CombatButton.IconSprite.spriteName = skill01IconName;
		this.skill2CombatButton.IconSprite.spriteName = skill02IconName;
		this.commandCombatButton.IconSprite.spriteName = commandIconName;

		this.actionCombatButton.IconSprite.spriteName = "HUDSkillButton_groggyIcon03";
		this.actionCombatButton.IconSprite.color = new Color(0f, 0.823f, 1f);
		this.guardCombatButton.IconSprite.spriteName = "defense";
	}

	/// <summary>
	/// Time counts down only while the battle is not halted. At zero or below, the button is pushed
	/// as enabled with rate 1. Otherwise the text is rounded up and rate is the elapsed fraction:
	/// with coolTime 10 and 3.2 left, the text is "4" and the rate is 0.68. A coolTime of 0 starts
	/// at 0 left and takes the enabled branch, so the division never sees zero.
	/// </summary>
	private void UpdateEventButtonCoolTime()
	{
		if (!this.m_useEventButton)
		{
			return;
		}

		if (!Engine.Instance.BattleHalt.Halt)
		{
			this.m_eventButtonCoolTimeLeft -= Engine.Instance.DeltaTime;
		}

		if (this.m_eventButtonCoolTimeLeft <= 0)
		{
			this.SetButtonStatus(CombatButtonType.Event, true, string.Empty, 1f, true, 0);
		}
		else
		{
			string timeString = Mathf.Ceil(this.m_eventButtonCoolTimeLeft).ToString("0");

			float rate = 1f - this.m_eventButtonCoolTimeLeft / this.m_eventButtonCoolTime;

			this.SetButtonStatus(CombatButtonType.Event, false, timeString, rate, true, 0);
		}
	}


	/// <summary>
	/// The potion button follows PotionEnabled directly. The special potion only does so when the
	/// event button is not occupying its slot.
	/// </summary>
	public void SetActivePotionButtonState()
	{

		if (this.potionCombatButton.Button != null)
		{
			this.potionCombatButton.Button.gameObject.SetActive(this.PotionEnabled);
		}

		if (!this.eventCombatButton.Button.gameObject.activeSelf) //탐험 모드에서 포션 대신 이벤트 버튼이 사용되기 때문에 구분
		{
			this.specialPotionCombatButton.Button.gameObject.SetActive(this.PotionEnabled);
		}
	}

	/// <summary>
	/// When the equipped item is missing, empty or expired, the type's default icon from
	/// StackItemTable is shown with "0" and the button is disabled, and the count fields are left
	/// as they were. Otherwise the usable count is the smaller of the owned stack and the
	/// per-battle limit from LocalFormulaTable plus the player's stat bonus. Example: 7 owned,
	/// limit 3, bonus 2 gives 5.
	/// </summary>
	private void SetPotionData(StackItemTableID potionItemTableId, StackItemType potionItemType, int additionalPotionCount)
	{
		StackInventoryItem item = Engine.Instance.InventoryManager.GetStackInventoryItem(potionItemTableId);

		if (item == null || item.Count == 0 || item.IsExpired())
		{
			StackItemInfo stackItemInfo = StackItemTable.GetStackItemInfo(potionItemType);
			if (stackItemInfo == null)
			{
				Debug.LogErrorFormat("StackItemInfo Type {0} is Not Exist", potionItemType.ToString());
				return;
			}

			if (potionItemType == StackItemType.Potion)
			{
				this.potionIcon.SetTextureName(stackItemInfo.IconID);

				this.potionCombatButton.RemainTimeLabel.text = "0";
				this.potionCombatButton.Button.isEnabled = false;
			}
			else
			{
				this.specialPotionIcon.SetTextureName(stackItemInfo.IconID);

				this.specialPotionCombatButton.RemainTimeLabel.text = "0";
				this.specialPotionCombatButton.Button.isEnabled = false;
			}
		}
		else
		{
			if (potionItemType == StackItemType.Potion)
			{
				int potionUsePossibleCount = LocalFormulaTable.Get(LocalFormulaDataTitle.HpPotionUsePossibleCount).Value;

				this.potionIcon.SetTextureName(item.Info.IconID);
				this.m_potionCount = Math.Min(item.Count, potionUsePossibleCount + additionalPotionCount);
				this.potionCombatButton.RemainTimeLabel.text = m_potionCount.ToString();
			}
			else
			{
				int specialPotionUsePossibleCount = LocalFormulaTable.Get(LocalFormulaDataTitle.SpecialPotionUsePossibleCount).Value;

				this.specialPotionIcon.SetTextureName(item.Info.IconID);
				this.m_specialPotionCount = Math.Min(item.Count, specialPotionUsePossibleCount + additionalPotionCount);
				this.specialPotionCombatButton.RemainTimeLabel.text = m_specialPotionCount.ToString();
			}
		}
	}

	public void SetHpPotionData()
	{
		SetPotionData(Engine.Instance.InventoryManager.EquipPotionItem, StackItemType.Potion, Engine.Instance.Player.Stat.IncUsableHpPotionCount.Int);
	}

	public void SetSpecialPotionData()
	{
		SetPotionData(Engine.Instance.InventoryManager.EquipSpecialPotionItem, StackItemType.SpecialPotion, Engine.Instance.Player.Stat.IncUsableSpecialPotionCount.Int);
	}

	/// <summary>
	/// Normal combat allows potions only outside tag battles. Co-op, Defence, InfinityTower,
	/// WeekdayDungeon and EliteRaid always allow them, and every other combat type disallows them.
	/// </summary>
	private bool PotionEnabled
	{
		get
		{
			switch (Engine.Instance.CombatType)
			{
				case CombatType.Normal:
					if (Engine.Instance.IsBattleTagType == false)
						return true;
					break;
				case CombatType.Coop:
				case CombatType.Defence:
				case CombatType.InfinityTower:
				case CombatType.WeekdayDungeon:
				case CombatType.EliteRaid:
					return true;
			}
			return false;
		}
	}

	/// <summary>
	/// Drinks, then disposes the previous option handle before taking the new one, so only the
	/// latest is held. It then starts the 10 second cooldown, spends one use, records the use and
	/// refreshes the count label.
	/// </summary>
	public void PotionUseItem()
	{
		if (!this.CanUsePotion)
		{
			return;
		}

		if (Engine.Instance.Player.Hp.IsZero())
		{
			return;
		}

		Engine.Instance.Player.DrinkPotion(false);

		if (this.m_hpOptionHandle != null)
		{
			this.m_hpOptionHandle.Dispose();
			this.m_hpOptionHandle = null;
		}
		this.m_hpOptionHandle = Engine.Instance.InventoryManager.UseHpPotion();

		this.m_remainHpPotionCoolTime = HpPotionCoolTime;

		this.m_potionCount--;

		Engine.Instance.CombatRecorder.IncUsingPotionCount();

		this.potionCombatButton.RemainTimeLabel.text = m_potionCount.ToString();
	}

	/// <summary>
	/// Same sequence as PotionUseItem, using the special potion's handle, cooldown, count and
	/// recorder call.
	/// </summary>
	public void SpecialPotionUseItem()
	{
		if (!this.CanUseSpecialPotion)
		{
			return;
		}

		if (Engine.Instance.Player.Hp.IsZero())
		{
			return;
		}

		Engine.Instance.Player.DrinkPotion(true);

		if (this.m_specialOptionHandle != null)
		{
			this.m_specialOptionHandle.Dispose();
			this.m_specialOptionHandle = null;
		}
		m_specialOptionHandle = Engine.Instance.InventoryManager.UseSpecialPotion();

		this.m_remainSpecialPotionCoolTime = SpecialPotionCoolTime;

		this.m_specialPotionCount--;

		Engine.Instance.CombatRecorder.IncUsingSpecialPotionCount();

		this.specialPotionCombatButton.RemainTimeLabel.text = m_specialPotionCount.ToString();
	}

	/// <summary>
	/// Keeps a single glow on the potion button while CanUsePotion is true and removes it once the
	/// potion is unusable. The +100 depth puts it above the button's other widgets.
	/// </summary>
	public void CreatePotionEffect()
	{
		if (!this.CanUsePotion)
		{
			if (this.m_potionEffect == null)
			{
				return;
			}
			this.DestroyPotionEffect();
			return;
		}

		if (this.m_potionEffect != null)
		{
			return;
		}

		this.m_potionEffect = NGUITools.AddChild(this.potionCombatButton.Button.gameObject, this.potionEffect);
		UIParticleSystem particle = this.m_potionEffect.GetComponent<UIParticleSystem>();
		if (particle != null)
		{
			particle.depth = NGUITools.CalculateNextDepth(this.potionCombatButton.Button.gameObject) + 100;
		}
	}

	/// <summary>
	/// Unity destroys the object at the end of the frame. After that, m_potionEffect compares equal
	/// to null under Unity's equality, so CreatePotionEffect can make a new one.
	/// </summary>
	public void DestroyPotionEffect()
	{
		if (this.m_potionEffect == null)
		{
			return;
		}

		Destroy(this.m_potionEffect.gameObject);
	}

	public void SetActivePotionEffect(bool val)
	{
		if (this.m_potionEffect != null)
		{
			this.m_potionEffect.SetActive(val);
		}
	}

	/// <summary>
	/// Skipped while the button is hidden. Otherwise the enabled state is refreshed from
	/// CanUsePotion on every tick. float.MinValue means no cooldown is running. While the remaining
	/// time is 0 or more it counts down: with 2.5 of 10 seconds left, the rate is 0.75. Once it
	/// drops below 0, a final call with rate 1 and a true flag plays the finish animation, then the
	/// sentinel is restored.
	/// </summary>
	private void UpdateHpPotionCoolTime()
	{
		if (!this.potionCombatButton.Button.gameObject.activeSelf)
		{
			return;
		}

		bool currentState = this.CanUsePotion;

		this.potionCombatButton.Button.isEnabled = currentState;

		if (this.m_remainHpPotionCoolTime == float.MinValue)
		{
			return;
		}

		if (this.m_remainHpPotionCoolTime >= 0)
		{
			this.m_remainHpPotionCoolTime -= Engine.Instance.DeltaTime;

			float rate = 1f - this.m_remainHpPotionCoolTime / HpPotionCoolTime;

			this.CoolTimeController(this.potionCombatButton, rate, ref currentState);
		}
		else
		{
			bool dummyState = true;
			this.CoolTimeController(this.potionCombatButton, 1f, ref dummyState);
			this.m_remainHpPotionCoolTime = float.MinValue;
		}
	}

	/// <summary>
	/// Same countdown as UpdateHpPotionCoolTime, for the special potion button, its cooldown and
	/// CanUseSpecialPotion.
	/// </summary>
	private void UpdateSpecialPotionCoolTime()
	{
		if (!this.specialPotionCombatButton.Button.gameObject.activeSelf)
		{
			return;
		}

		bool currentState = this.CanUseSpecialPotion;

		this.specialPotionCombatButton.Button.isEnabled = currentState;

		if (this.m_remainSpecialPotionCoolTime == float.MinValue)
		{
			return;
		}

		if (this.m_remainSpecialPotionCoolTime >= 0)
		{
			this.m_remainSpecialPotionCoolTime -= Engine.Instance.DeltaTime;

			float rate = 1f - this.m_remainSpecialPotionCoolTime / SpecialPotionCoolTime;

			this.CoolTimeController(this.specialPotionCombatButton, rate, ref currentState);
		}
		else
		{
			bool dummyState = true;
			this.CoolTimeController(this.specialPotionCombatButton, 1f, ref dummyState);
			this.m_remainSpecialPotionCoolTime = float.MinValue;
		}
	}

	/// <summary>
	/// Gates the tag strike branch of OnActionButtonPress.
	/// </summary>
	public void ShowTagStrikeState(bool state)
	{
		this.m_ShowTagStrikeState = state;
	}

	/// <summary>
	/// Unlike CanUsePotion, this does not require HP to be below full.
	/// </summary>
	private bool CanUseSpecialPotion
	{
		get
		{
			return this.m_remainSpecialPotionCoolTime <= 0 &&
			       this.m_specialPotionCount > 0 &&
			       !Engine.Instance.Player.Hp.IsZero();
		}
	}

	/// <summary>
	/// HpRate must be strictly between 0 and 1, so a full-health or dead player cannot drink. A
	/// cooldown at float.MinValue counts as finished.
	/// </summary>
	private bool CanUsePotion
	{
		get
		{
			return this.m_remainHpPotionCoolTime <= 0 &&
			       this.m_potionCount > 0 &&
			       Engine.Instance.Player.HpRate < 1.0f &&
			       Engine.Instance.Player.HpRate > 0.0f;
		}
	}

	/// <summary>
	/// When the toggle is on, the camera zooms in and the label offers the opposite action, zooming
	/// out.
	/// </summary>
	public void OnClickActionCameraButton()
	{
		if (this.actionCameraButton.value == true)
		{
			Engine.Instance.Camera.ZoomIn = true;
			this.actionCameraButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ZoomOut);
		}
		else
		{
			Engine.Instance.Camera.ZoomIn = false;
			this.actionCameraButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.ZoomIn);
		}
	}

	public void SetActiveAutoCombatButton(bool val)
	{
		this.autoCombatButtonToggle.gameObject.SetActive(val);
	}

	/// <summary>
	/// Forces auto play on and syncs the toggle. It does not run PlayAutoButtonAnimation.
	/// </summary>
	public void ActivateAutoButtonState()
	{
		Engine.Instance.IsAutoPlay = true;
		this.autoCombatButtonToggle.value = Engine.Instance.IsAutoPlay;
	}

	/// <summary>
	/// Auto play stays on whenever AutoGameMode is anything but None, even with the toggle off.
	/// Both IsAutoPlay and its backup receive the same value.
	/// </summary>
	public void OnAutoPlayButtonStatus()
	{
		bool check = this.autoCombatButtonToggle.value || Engine.Instance.AutoGameMode != AutoGameMode.None;
		
		Engine.Instance.IsAutoPlay = check;
		Engine.Instance.IsAutoPlayBackup = check;

		if (!check && Engine.Instance.MoveController != null)
		{
			//--- 특별한 이유가 없으면 체크를 해제하고 바로 캐릭터의 움직임을 멈춰버림..
			Engine.Instance.MoveController.StopPlayer();
		}

		this.PlayAutoButtonAnimation();
	}

	/// <summary>
	/// Shows the looping animation and a white texture while auto play is on, and the blue tint
	/// otherwise.
	/// </summary>
	private void PlayAutoButtonAnimation()
	{
		if (Engine.Instance.IsAutoPlay)
		{
			this.autoCombatButtonAnimationGameObject.SetActive(true);
			this.autoCombatButtonOnOffTexture.GetComponent<UITexture>().color = new Color(1f, 1f, 1f);
			this.autoLoopAnimation.Play();
		}
		else
		{
			this.autoCombatButtonAnimationGameObject.SetActive(false);
			this.autoCombatButtonOnOffTexture.GetComponent<UITexture>().color = new Color(0f, 0.823f, 1f);
			this.autoLoopAnimation.Stop();
		}
	}

	/// <summary>
	/// Calls Reposition now and also sets repositionNow, so the grid is laid out again for the
	/// changed button count.
	/// </summary>
	public void SetActiveAutoMoveButton(bool val)
	{
		this.autoMoveButton.gameObject.SetActive(val);
		this.centerButtonUIGrid.Reposition();
		this.centerButtonUIGrid.repositionNow = true;
	}

	/// <summary>
	/// Searches the scene for the exploration logic on every click and does nothing if none exists.
	/// </summary>
	public void OnAutoMoveButtonClick()
	{
		ExplorationLogicScript explorationLogicScript = UnityEngine.Object.FindObjectOfType<ExplorationLogicScript>();
		if (explorationLogicScript != null)
		{
			explorationLogicScript.StopAutoMove();
		}
	}

	/// <summary>
	/// rate goes straight into the slider value, which NGUI treats as 0 to 1.
	/// </summary>
	public void SetTargetGroggySkillProgress(bool visible, float rate)
	{
		this.skullGauge.gameObject.SetActive(visible);
		this.skullGauge.value = rate;
	}

	public void LimitTagStrikeButton()
	{
		this.tagTagStrikeButton.Button.isEnabled = false;
		this.tagTagStrikeButton.IconSprite.alpha = 0.5f;
		this.tagTagStrikeButton.CooltimeSprite.fillAmount = 0f;
	}

	/// <summary>
	/// Bundle of widget references for one HUD button. CooltimeHighlight and RemainTimeLabel are
	/// null-checked where they are used, so buttons may leave them unset.
	/// </summary>
	[Serializable]
	public struct CombatButton
	{
		public UIButton Button;
		public UILabel RemainTimeLabel;
		public UILabel CountLabel;
		public UISprite IconSprite;
		public UISprite CooltimeSprite;
		public GameObject CooltimeHighlight;
	}

	/// <summary>
	/// ActiveEffect is a one-shot flash that is not tracked. PassiveEffect and GroggyEffect are
	/// loops, with at most one instance each.
	/// </summary>
	public enum EffectType
	{
		ActiveEffect, PassiveEffect, GroggyEffect
	}

	private readonly Dictionary<CombatButtonType, bool> m_buttonEnableLock = new Dictionary<CombatButtonType, bool>();

	/// <summary>
	/// float.MinValue marks an idle cooldown. It also satisfies the "&lt;= 0" test in CanUsePotion
	/// and CanUseSpecialPotion, so a potion is usable before its first use.
	/// </summary>
	private float m_remainHpPotionCoolTime = float.MinValue;
	private float m_remainSpecialPotionCoolTime = float.MinValue;

	private bool m_ShowTagStrikeState = true;

	/// <summary>
	/// Tracked looping instances. A non-null value blocks a second copy and is cleared when the
	/// effect is removed.
	/// </summary>
	private GameObject m_commandEffect;
	private GameObject m_groggyEffect;

	/// <summary>
	/// Passed by reference to CoolTimeController. True means a cooldown was seen in progress, so
	/// the finish animation plays once when the rate reaches 1.
	/// </summary>
	private bool m_useSkillCooltime0 = false;
	private bool m_useSkillCooltime1 = false;
	private bool m_useRollingSkillCooltime = false;
	private bool m_supportSkillCoolTime = false;
	private bool m_useCommand = false;
	private bool m_useEvent = false;
	/// <summary>
	/// Armed when the skill is disabled. buttonStatusChange uses them to flash once on re-enable.
	/// </summary>
	private bool m_skillEffectStatus1 = false;
	private bool m_skillEffectStatus2 = false;

	/// <summary>
	/// Set by SetEventButtonState. The time left counts down in UpdateEventButtonCoolTime, and the
	/// launch count drops on each event press.
	/// </summary>
	private Action m_eventButtonAction;
	private float m_eventButtonCoolTime;
	private float m_eventButtonCoolTimeLeft;
	private int m_eventButtonLaunchCount;
	private bool m_useEventButton = false;

	private string m_royalRankSkillSoundID = string.Empty;

	/// <summary>
	/// Handles returned when a potion is used. The previous one is disposed before each new use.
	/// </summary>
	private IOptionHandle m_hpOptionHandle;
	private IOptionHandle m_specialOptionHandle;

	/// <summary>
	/// Uses left this battle. They are capped in SetPotionData and drop by one on each drink.
	/// </summary>
	private int m_potionCount;
	private int m_specialPotionCount;
	private GameObject m_potionEffect;

	/// <summary>
	/// Starts at None, so an early ActionButtonStateChange(None) returns at once and keeps the icon
	/// SetIconImage set.
	/// </summary>
	private ActionButtonState m_buttonState = ActionButtonState.None;

	/// <summary>
	/// Set only in the GetOff state. It stops ButtonEffectController from adding effects.
	/// </summary>
	private bool m_isRiding = false;
}
