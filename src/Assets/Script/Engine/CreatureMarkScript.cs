/*
 * Builds and keeps the overhead UI for one creature: a pooled name and HP mark placed under the UI
 * container, a speech bubble container, and optional lock and dispatch markers in world space.
 * SetOwner must run before Create, which builds the mark through CreateMark and then the bubble
 * container and lock marker. Each LateUpdate projects the creature into UI space, moves the mark
 * and bubble there, refreshes the HUD target view and the off-screen enemy indicator, and hides
 * parts that creature or engine flags suppress. The combat region spawns pooled floating damage,
 * heal, miss and text marks above the creature, and OnDestroy releases the spawned objects.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Script.Engine
{
	public class CreatureMarkScript : MonoBehaviour
	{
		public enum MarkHeight
		{
			Creature, Value,
		}

		CreatureScript m_creature;
		CharacterMark m_markScript;
		SpeechBubbleContainer m_speechBubbleContainer;

		GameObject m_lockMark;
		GameObject m_dispatchMark;

		public MarkHeight m_markHeight;
		[When("m_markHeight", typeof(MarkHeight), (int)MarkHeight.Value, false)]
		public float m_markHeightValue;

		/// <summary>
		/// Guild warfare combat uses its own friend and enemy mark prefabs; every other combat type
		/// uses the default pair.
		/// </summary>
		static GameObject FriendMarkPrefab { get { return Engine.Instance.CombatType == CombatType.GuildWarFare ? Engine.Instance.DataManager.m_guildWarFareFriendMarkPrefab : Engine.Instance.DataManager.m_friendMarkPrefab ; } }
		static GameObject EnemyMarkPrefab { get { return Engine.Instance.CombatType == CombatType.GuildWarFare ? Engine.Instance.DataManager.m_guildWarFareEnemyMarkPrefab : Engine.Instance.DataManager.m_enemyMarkPrefab ; } }

		/// <summary>
		/// Creature mode follows the creature's own height, while Value mode uses the fixed
		/// m_markHeightValue, so the mark can be placed independently of the model.
		/// </summary>
		float Height { get { return m_markHeight == MarkHeight.Creature ? m_creature.Height : m_markHeightValue; } }

		public void SetOwner(CreatureScript creatureScript)
		{
			m_creature = creatureScript;
		}

		/// <summary>
		/// Needs SetOwner first and does nothing without an owner. Because CreateMark returns false
		/// when a mark already exists, a second call stops there and leaves the bubble container,
		/// lock marker and elemental as they are.
		/// </summary>
		public void Create()
		{
			if (m_creature == null) { return; }

			if (CreateMark() == false) { return; }

			var speechPrefab = m_creature.IsMyTeam ? Engine.Instance.DataManager.m_speechBubbleContainer : Engine.Instance.DataManager.m_enemySpeechBubbleContainer;
			// An earlier bubble container is destroyed so only one follows this creature.
			if (m_speechBubbleContainer != null)
			{
				Destroy(m_speechBubbleContainer.gameObject);
			}
			m_speechBubbleContainer = Instantiate(speechPrefab);
			// The container goes under the shared speech bubble parent with unit scale, so it uses
			// that parent's UI scaling.
			m_speechBubbleContainer.transform.parent = Engine.Instance.UIContainer.GetSpeechBubbleContainers().transform;
			m_speechBubbleContainer.transform.localScale = Vector3.one;

			// The lock marker is returned to the pool and rebuilt. It appears only when the
			// creature asks for it and a prefab is configured, and it is placed once at the
			// creature's position; nothing in this class moves it afterwards.
			if (m_lockMark != null)
			{
				GameObjectPool.Destroy(m_lockMark, true);
				m_lockMark = null;
			}
			if (m_creature.ShowLockMark && Engine.Instance.DataManager.m_characterLockPrefab != null)
			{
				m_lockMark = GameObjectPool.Instantiate(Engine.Instance.DataManager.m_characterLockPrefab, true);
				m_lockMark.transform.position = m_creature.Position;
				m_lockMark.transform.localScale = Vector3.one;
			}
			
			m_markScript.SetElemental(m_creature.ElementalType);
		}

		/// <summary>
		/// Returns true only when a new mark was spawned and set up. It returns false if a mark
		/// already exists, the pool gave nothing, or the spawned object has no CharacterMark, in
		/// which case the object goes back to the pool.
		/// </summary>
		public bool CreateMark()
		{
			if (m_markScript != null) { return false; }

			var mark = m_creature.IsMyTeam ? FriendMarkPrefab : EnemyMarkPrefab;
			var markObj = GameObjectPool.Instantiate(mark, true);
			if (markObj == null)
			{
                return false;
			}
			
			m_markScript = markObj.GetComponent<CharacterMark>();
			if (m_markScript == null)
			{
				GameObjectPool.Destroy(markObj);
				return false;
			}
			
			m_markScript.transform.parent = Engine.Instance.UIContainer.GetCretureMarkContainer().transform;
			m_markScript.transform.localScale = Vector3.one;
			
			m_markScript.SetType(m_creature.CreatureType);
			m_markScript.SetVisibleStatus(m_creature.HasNameMark, m_creature.HasHpBar);

			// Name labels are set only when the creature shows a name. In normal combat, user
			// creatures also get a title, a royal rank icon (only for ranks above zero) and guild
			// labels; in free-for-all the local player's name turns yellow; other combat types get
			// just the name.
			if (m_creature.HasNameMark)
			{
				switch (Engine.Instance.CombatType)
				{
				case CombatType.Normal:
					if (m_creature.CreatureType == CreatureType.User)
					{
						if (m_creature.EquippedTitle > 0)
						{
							SetEquippedTitle(m_creature.EquippedTitle);
						}
						if (0 < m_creature.RoyalRank)
						{
							SetRoyalRankIcon(m_creature.RoyalRank);
						}
						m_markScript.SetGuildLabel(m_creature.GuildName, string.Empty);
						m_markScript.SetGuildMarkLabel(m_creature.GuildMarkInfo);
						m_markScript.SetGuildFlagDepth(m_creature.IsMySelf);
					}
					break;
				case CombatType.FreeForAll:
					if (m_creature.IsMySelf)
					{
						m_markScript.SetNameLabelColor(Color.yellow);
					}
					break;
				}
				m_markScript.SetNameMark(m_creature.Name, m_creature.RoyalRank);
			}
            return true;
		}


		/// <summary>
		/// 스킨 변경으로 인해 캐릭터마크를 다시 생성해야 하는 경우 호출된다. 
		/// </summary>
		public void ChangeMark()
		{
            // Only rebuilds an existing mark; the new one picks its prefab again from team and
            // combat type. The bubble container and lock marker are not touched.
            if (m_markScript == null) { return; }

			GameObjectPool.Destroy(m_markScript.gameObject);
			m_markScript = null; 
			CreateMark(); 
		}
		
		public void SetEquippedTitle(int equippedTitle)
		{
			// When the title lookup fails, the title label gets null. The name mark is then set
			// again together with the royal rank.
			ServerLibrary.Packets.TitleInfo titleInfo = ServerLibrary.Packets.MissionTable.GetTitle(equippedTitle);
			m_markScript.SetTitleLabel(titleInfo != null ? titleInfo.Name : null);
			m_markScript.SetNameMark(m_creature.Name, m_creature.RoyalRank);
		}
		
		public void SetRoyalRankIcon(int royalRank)
		{
			m_markScript.SetRoyalRankIcon(ServerLibrary.Packets.MissionTable.GetRoyalRankInfo(royalRank).IconURL);
		}

		public void SetNameMark(string playerName)
		{
			if (m_markScript != null)
			{
				m_markScript.SetNameMark(playerName);
			}
		}

		public void SetGuildName(string guildName, string guildMark)
		{
			if (m_markScript != null)
			{
				m_markScript.SetGuildLabel(guildName , guildMark);
			}
		}

		public void SetGuildMark(ServerLibrary.Packets.Guild.GuildEmblemMiniInfo markInfo)
		{
			if(m_markScript != null)
			{
				m_markScript.SetGuildMarkLabel(markInfo);
			}
		}

        public void SetChangeGuildName(string guildName , string guildMark)
        {
            if (m_markScript != null)
            {
                m_markScript.SetGuildChangeLabel(guildName, guildMark);
            }
        }

        public void SetChangeGuildMark(ServerLibrary.Packets.Guild.GuildEmblemMiniInfo markInfo)
        {
            if (m_markScript != null)
            {
                m_markScript.SetGuildChangeMarkLabel(markInfo);
            }
        }

		public void SetElemental(ServerLibrary.Packets.ElementalType type = ServerLibrary.Packets.ElementalType.None)
		{
			if (m_markScript != null)
			{
				m_markScript.SetElemental(type);
			}
		}

		/// <summary>
		/// Hides this creature's entry in the combat HUD target view; the last argument is true for
		/// own-team statues.
		/// </summary>
		void DisableTargetView()
		{
			if (Engine.Instance.UIContainer.CombatHUDScene == null)
			{
                return;
			}

			Engine.Instance.UIContainer.CombatHUDScene.TargetViewVisibleStatus(m_creature.NetID, false, m_creature.m_useGroggyValue, (m_creature.CreatureType == CreatureType.Statue) && m_creature.IsMyTeam);
		}

		void UpdateTargetView()
		{
			if (Engine.Instance.UIContainer.CombatHUDScene == null)
			{
				return;
			}

			// The HUD gauge and the overhead HP bar replace each other: LateUpdate shows the
			// overhead bar only when this returns false.
			var show = ShouldShowHpGauge();
			Engine.Instance.UIContainer.CombatHUDScene.TargetViewVisibleStatus(m_creature.NetID, show, m_creature.m_useGroggyValue, (m_creature.CreatureType == CreatureType.Statue) && m_creature.IsMyTeam);
			if (show)
			{
				// The rate passed to the HUD is HpRate doubled, or tripled for own-team statues.
				// The boss check comes first, so a boss always gets the doubling. Example: HpRate
				// 0.4 gives 0.8, or 1.2 for an own-team statue.
				float bosspercent = m_creature.HpRate;
				bool isStatue = (m_creature.CreatureType == CreatureType.Statue) && m_creature.IsMyTeam;

				if(CreatureTypeHelper.IsBoss(m_creature.CreatureType))
				{
					bosspercent *= 2;
				}
				else if(isStatue == true)
				{
					bosspercent *= 3;
				}
				else
				{
					bosspercent *= 2;
				}
				
				Engine.Instance.UIContainer.CombatHUDScene.SetTargetData(m_creature.NetID, m_creature.Hp.RawValue, m_creature.Name, 
					m_creature.m_useGroggyValue, isStatue, m_creature.ElementalType, bosspercent);
			}
		}

		/// <summary>
		/// False when there is no combat HUD scene, when the creature does not want the gauge, or
		/// when it is dead.
		/// </summary>
		bool ShouldShowHpGauge()
		{
			if (Engine.Instance.UIContainer.CombatHUDScene == null)
			{
				return false;
			}

			if (!m_creature.ShouldShowHpGauge)
			{
				return false;
			}

			if (m_creature.IsDead)
			{
				return false;
			}
			
			return true;
		}
		//3d 객체를 따라가게 해주는 함수.
		void LateUpdate()
		{
			//켜진 마크가 없으면 패스
			if (m_markScript == null)
			{
				return;
			}

			// Order matters: UpdateMark sets the UI position that UpdateSpeechBubble copies, and
			// the hide check below runs after UpdateTargetView so it can override the target view
			// just shown.
			UpdateMark();

			UpdateTargetView();

			UpdateSpeechBubble();

			// The creature's mark-disable flag, the engine's interactive UI hide or a UI hide on
			// the creature each hide the name, HP bar and target view for this frame; the next
			// frame works everything out again.
			if (m_creature.MarkDisabled || Engine.Instance.HideInteractiveUI || m_creature.IsHide(CreatureHide.UI))
			{
				DisableTargetView();
				m_markScript.SetVisibleNameMark(false);
				m_markScript.SetVisibleHpBar(false);
			}
			else
			{
                m_markScript.SetVisibleNameMark(m_creature.HasNameMark);
                m_markScript.SetVisibleHpBar(m_creature.HasHpBar && (false == ShouldShowHpGauge()));
			}
		}

		void UpdateMark()
		{
			// The anchor is half of Height above the root, so a Height of 2 puts it 1 unit up. It
			// is converted from world to UI coordinates every frame.
			var position = m_creature.RootPosition + new Vector3(0, Height * 0.5f, 0);
			m_markScript.transform.localPosition = Engine.Instance.GetWorldToUIPosition(position);

			UpdateIndicator(position);
			m_markScript.SetHpPercent(m_creature.HpRate);
		}
		
		void UpdateSpeechBubble()
		{
			m_speechBubbleContainer.transform.localPosition = m_markScript.transform.localPosition;
		}

		void UpdateIndicator(Vector3 position)
		{
			// The edge indicator is only for living enemies, and only while neither the creature's
			// flags nor the engine hide it.
			var isEnemy = m_creature.Hp.RawValue > 0 && !m_creature.IsMyTeam;
            var dirOutOfUI = Vector3.zero;
			var dirAngleOfUI = 0f;
            var shouldShow = (m_creature.HideIndicator == false) && !Engine.Instance.HideInteractiveUI && !m_creature.IsHide(CreatureHide.UI) && isEnemy;
			if (shouldShow)
			{
				Vector3 edgePoint;
                // shouldShow stays true only if CommonMath.GetEdgeViewportPoint returns true. Its
                // edge point is converted to UI coordinates, and its angle turns the indicator.
                shouldShow &= CommonMath.GetEdgeViewportPoint(position, out edgePoint, out dirAngleOfUI);
                dirOutOfUI = Engine.Instance.GetViewportToUIPosition(edgePoint);
			}

            if(m_markScript != null)
            {
                // The indicator is also hidden while user control is halted.
                var visibleIndicator = (Engine.Instance.UserControlHalt.Halt == false) && shouldShow;
                m_markScript.ShowIndicator(visibleIndicator, dirOutOfUI, dirAngleOfUI);
            }
		}

		void OnDestroy()
		{
			// The mark goes first because DestroyCharacterMark clears the bubble container, which
			// is destroyed just after.
			DestroyCharacterMark();

			if (m_speechBubbleContainer != null)
			{
				Destroy(m_speechBubbleContainer.gameObject);
				m_speechBubbleContainer = null;
			}

			if (m_lockMark != null)
			{
				GameObjectPool.Destroy(m_lockMark, true);
				m_lockMark = null;
			}

			if (m_dispatchMark != null)
			{
				GameObjectPool.Destroy(m_dispatchMark, true);
				m_dispatchMark = null;
			}
		}

		public void DestroyCharacterMark()
		{
			if (m_markScript != null)
			{
				// Bubbles are cleared before the mark goes back to the pool.
				m_speechBubbleContainer.Clear();

				GameObjectPool.Destroy(m_markScript.gameObject);
				m_markScript = null;
			}
		}

		#region...Combat...
		//데미지 마크를 캐릭터 머리 위에 생성하는 로직을 하려면..
		public void ShowDamageMark(bool isCritical, int damageValue, bool showHitPosition, Vector3 attackerPosition)
		{
			// Nothing is shown while the engine does not allow fighting.
			if (!Engine.Instance.CanFight)
			{
				return;
			}

            Vector3 markPosition;

            // With showHitPosition, the mark sits 2.5 units from the attacker in the direction
            // given by CommonMath.GetRotationY and 2.5 units up. Otherwise it sits the creature's
            // full Height above its position.
            if (showHitPosition)
            {
                var rotY = CommonMath.GetRotationY(attackerPosition, m_creature.RootPosition);
                var posOffset = CommonMath.RotateToVec2(rotY);
                posOffset.Normalize();
                posOffset *= 2.5f;
                markPosition = attackerPosition + new Vector3(posOffset.x, 2.5f, posOffset.y);
            }
            else
            {
                markPosition = m_creature.Position + new Vector3(0, Height, 0);
            }

			var damageMarkScript = GetDamageMarkScript();
			// The third argument is true for creatures not on the local team.
			damageMarkScript.setData(isCritical, damageValue.ToString(), !m_creature.IsMyTeam, markPosition);
		}

		//회피 데미지 마크를 머리 위에 생성하는 로직.
		public void ShowAvoid(ServerLibrary.Packets.NetID attackerID)
		{
			if (!Engine.Instance.CanFight)
			{
				return;
			}
			
			var markPosition = m_creature.Position + new Vector3(0, Height, 0);
            var player = Engine.Instance.Player;
            // Miss is shown only when the attacker is the engine's player or that player is
            // flagged IsMySelf.
            if (attackerID == player.NetID || player.IsMySelf)
            {
                var damageMarkScript = GetDamageMarkScript();
                damageMarkScript.setData(false, "Miss", !m_creature.IsMyTeam, markPosition, 1.0f , true);
            }
		}

        public void ShowIncHpMark(int value)
        {
            if (!Engine.Instance.CanFight)
            {
                return;
            }

            // Values of zero or more on enemy user creatures are not shown. Non-negative values
            // get a plus sign, so 25 shows "+25" and -10 shows "-10".
            if (value >= 0 && !m_creature.IsMyTeam && m_creature.CreatureType == CreatureType.User)
            {
                return;
            }
            var markPosition = m_creature.Position + new Vector3(0, Height, 0);
            var damageMarkScript = GetDamageMarkScript();
            string str = string.Empty;
            if (value >= 0)
            {
                str = "+";
            }
            str += value.ToString();

            damageMarkScript.setData(false, str, !m_creature.IsMyTeam, markPosition);
        }

        public void ShowContents(string contents , float speed = 1.0f)
        {
            if (!Engine.Instance.CanFight)
            {
                return;
            }

            var markPosition = m_creature.Position + new Vector3(0, Height, 0);
            var damageMarkScript = GetDamageMarkScript();
            damageMarkScript.setData(contents, markPosition, false , speed);
        }

        public void ShowKillPoint(int value)
        {
            var markPosition = m_creature.Position + new Vector3(0, Height, 0);
            // Spawned with Instantiate instead of the pool, put under the UI root with unit scale,
            // and filled through DamageMark.SetData with the raw number.
            var killPointObject = (GameObject)Instantiate(Engine.Instance.DataManager.m_damageMarkPrefab);

            killPointObject.transform.parent = Engine.Instance.UIRoot.transform;
            killPointObject.transform.localScale = Vector3.one;
            
            var killPointMark = killPointObject.GetComponent<DamageMark>();
            killPointMark.SetData(value, markPosition);
        }

		/// <summary>
		/// Takes a damage mark from the pool. Only an object with no parent yet is attached to the
		/// UI root and rescaled, so reused objects keep their parent. It is then moved far outside
		/// the visible area before the caller sets its data.
		/// </summary>
		static DamageMark GetDamageMarkScript()
		{
			GameObject damageMarkObj = GameObjectPool.Instantiate(Engine.Instance.DataManager.m_damageMarkPrefab, true);
			if (damageMarkObj.transform.parent == null)
			{
				damageMarkObj.transform.parent = Engine.Instance.UIRoot.transform;
				damageMarkObj.transform.localScale = Vector3.one;
			}
			damageMarkObj.transform.localPosition = new Vector3(10000, 0, 0); // fake pos; 

			return damageMarkObj.GetComponent<DamageMark>();
		}

		public void CreateSpeechBubble(string speech, float delayTime , bool overridePrevious)
		{
            // Bubble calls are ignored while no mark exists.
            if (m_markScript == null)
            {
                return;
            }

			m_speechBubbleContainer.CreateSpeechBubble(speech, delayTime, overridePrevious);
		}

		public void CreateStateDisplayBubble(bool state , string speech)
		{
			if (m_markScript == null)
			{
				return;
			}

			m_speechBubbleContainer.StateDisplayBubble(state, speech);
		}

		public void HideSpeechBubble()
		{
			// The bubble is hidden one second later through a coroutine, which Unity stops if this
			// component's object is destroyed or deactivated.
			StartCoroutine(HideSpeechBubbleDelay());
		}

		IEnumerator HideSpeechBubbleDelay()
		{
			yield return new WaitForSeconds(1.0f);

			m_speechBubbleContainer.HideBubble();
		}


		#endregion

		public void SetNameLabelColor(Color color)
        {
            m_markScript.SetNameLabelColor(color);
		}

        public void SetDispatch(bool isDispatch)
        {
            // Without a dispatch prefab the call does nothing, including removing an existing
            // marker.
            if (Engine.Instance.DataManager.m_characterDispatchPrefab == null)
            {
                return;
            }

            if(isDispatch)
            {
                // Created only once while dispatched, so repeated true calls keep the current
                // marker. At creation it takes the creature's rotation and sits at the creature's
                // position plus the configured offset, rotated by the creature.
                if(m_dispatchMark == null)
                {
                    m_dispatchMark = GameObjectPool.Instantiate(Engine.Instance.DataManager.m_characterDispatchPrefab, true);
                    m_dispatchMark.transform.rotation = m_creature.transform.rotation;
                    m_dispatchMark.transform.position = m_creature.Position + m_creature.transform.rotation * Engine.Instance.DataManager.m_characterDispatchOffset;
                    m_dispatchMark.transform.localScale = Vector3.one;
                }
            }
            else
            {
                if (m_dispatchMark != null)
                {
                    GameObjectPool.Destroy(m_dispatchMark, true);
                    m_dispatchMark = null;
                }
            }
		}

        public void SetVisibleGuildMark(bool visible)
        {
            // Visibility is set through the sprite's alpha, not by deactivating the object.
            float alpha = visible ? 1.0f : 0.0f;

            var guildMarkSprite = m_markScript.m_guildMark.GetComponent<UISprite>();
            if (guildMarkSprite != null)
            {
                guildMarkSprite.alpha = alpha;
            }
        }
	}
}
