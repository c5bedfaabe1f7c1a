/*
 * Sets up a test scene in which one creature is driven by hand and its animation states are played
 * from on-screen buttons. Awake configures the shared engine, decal meshes, an optional weather
 * object and a time-option wrapper; Start then registers the player with the engine and gives
 * every other creature tagged "Creature" a generated NetID and AI. Update ticks the engine each
 * frame and keeps the weather object on the player. FixedUpdate feeds the MoveController unless a
 * scripted move has locked it. OnGUI reads the player's current animation and calls its state
 * methods directly, setting or clearing that lock as it goes.
 */
using System;
using UnityEngine;
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Engine.Option;
using Assets.Script.Common.DecalMesh;
using Random = UnityEngine.Random;

namespace Assets.Script
{
    public class CreatureAnimatorScript : MonoBehaviour
    {
        /// <summary>
        /// Handed to the engine's CreateMyPlayer in InitPlayer; it is not used anywhere else here.
        /// </summary>
        public GameObject m_characterLight;
        /// <summary>
        /// Optional decal mesh data loaded in Awake; when it is unassigned the decal manager is
        /// left cleared.
        /// </summary>
        public TextAsset m_decalMeshFile;
        /// <summary>
        /// Copied into the engine's CanFight once in Awake, so changing it later has no effect.
        /// </summary>
        public bool m_fightMode = true;
        public GameObject weatherConditionPref;
        GameObject m_weather;

        public CreatureScript m_player;
        /// <summary>
        /// Text field buffer for the "User Define" button, which plays whatever animation name is
        /// typed here.
        /// </summary>
        string m_userDefineAnimName = string.Empty;
        /// <summary>
        /// NetID counter: the player is created with the starting value 100, and each tagged
        /// creature found later increments it before use.
        /// </summary>
        int m_netID = 100;
        /// <summary>
        /// Typed into the skill text field and parsed by name as an OptionGroup when "Master Skill
        /// Item" is pressed.
        /// </summary>
        string m_skillGrownGroup = "Skill1";

        void Awake()
        {
            // Awake runs before Start, so the engine has its camera, fight flag and decals before
            // any creature is initialised.
            Engine.Engine.Instance.Camera = Camera.main.GetComponent<CameraScript>();
            Engine.Engine.Instance.CanFight = m_fightMode;
            // Empties the manager before loading, so only meshes from this object's file are kept.
            DecalMeshManager.Clear();
            if (m_decalMeshFile != null)
            {
                DecalMeshManager.Load(m_decalMeshFile);
            }
            if (weatherConditionPref != null)
            {
                m_weather = (GameObject)Instantiate(weatherConditionPref);
            }
            // Built here because InitPlayer, which runs later from Start, passes this wrapper to
            // CreateMyPlayer.
            m_timeOptionManagerWrap = new TimeOptionManagerWrap(Engine.Engine.Instance.TimeOptionManager);
        }

        void Start()
        {            
            // The player must be set up first, because InitOtherCreature compares each creature's
            // NetID with the player's to skip it.
            InitPlayer();
            InitOtherCreature();
        }

        void InitOtherCreature()
        {
            GameObject[] arrCreature = GameObject.FindGameObjectsWithTag("Creature");
            foreach (GameObject creatureObj in arrCreature)
            {
                // The counter rises before the skip check, so skipped objects still use up an ID.
                // For example, with tagged objects [player, A, B], the player uses 101 and is
                // skipped, A gets 102 and B gets 103.
                ++m_netID;
                CreatureScript creature = creatureObj.GetComponent<CreatureScript>();
                
                if (m_player.NetID == creature.NetID)
                {
                    continue;
                }
                
                // Scene creatures get a minimal info record: their own type, name, class and max
                // HP, zero experience and empty skill, option and elemental lists.
                CreatureInfo creatureInfo = new CreatureInfo(creature.CreatureType, string.Empty, creature.Name, creature.ClassID, new NetID(m_netID), creature.Stat.m_maxHp, creature.Stat.Level, Exp.Zero, null, new SkillGrownID[0], new TimeOptionInfo[0], ElementalType.None, new ElementalInfo[0]);
                creature.InitCreature(creatureInfo, true, false, false, true, CreatureShaderUtil.LightQuality.OnePixelLight, true, false, false, -1, null);
                creature.InitAI();
            }
        }

        /// <summary>
        /// Picks the player, builds its CreatureInfo, registers it with the engine, then creates
        /// the MoveController that FixedUpdate uses.
        /// </summary>
        private void InitPlayer()
        {
            // An unassigned or inactive m_player is replaced by the first object tagged "Creature"
            // that Unity returns.
            if (Util.IsNull(m_player) || !m_player.Activate)
            {
                GameObject playerObject = GameObject.FindGameObjectWithTag("Creature");
                m_player = playerObject.GetComponent<CreatureScript>();
            }

            if (Util.IsNull(m_player))
            {
                return;
            }

            CreatureInfo playerCreatureInfo;
            // User creatures take their info from the engine by class ID. Any other type is built
            // from the component's own fields, at level 1 with zero experience and empty inventory
            // and skill lists.
            if (m_player.CreatureType == CreatureType.User)
            {
                playerCreatureInfo = Engine.Engine.Instance.GetPlayerInfo(m_player.ClassID);
            }
            else
            {
                playerCreatureInfo = new CreatureInfo(m_player.CreatureType, string.Empty, m_player.Name, m_player.ClassID, new NetID(m_netID), m_player.Stat.m_maxHp,
                    new Level(1), new Exp(0), new InventoryItem[0], new SkillGrownID[0], new TimeOptionInfo[0], ElementalType.None, new ElementalInfo[0]);
            }

            // The info is stored and the class ID set before CreateMyPlayer, which runs after
            // both.
            Engine.Engine.Instance.SetPlayerInfo(playerCreatureInfo);
            Engine.Engine.Instance.PCClassID = m_player.ClassID;
            Engine.Engine.Instance.CreateMyPlayer(m_player, m_netID, m_characterLight, null, m_timeOptionManagerWrap);
            if (Engine.Engine.Instance.Player.SkillGrownManager != null)
            {
            }
            m_moveController = new MoveController();
        }

		/// <summary>
		/// Created at the end of InitPlayer, once the player has been registered.
		/// </summary>
		MoveController m_moveController;
		/// <summary>
		/// Set by the Walk, Run, Jump, Advance and Retreat buttons so MoveController input does not
		/// override the move they started. Most other buttons clear it again.
		/// </summary>
		bool m_moveControllLocked = false;
        protected TimeOptionManagerWrap m_timeOptionManagerWrap = null;

		void Update()
		{
            Engine.Engine.Instance.Update();

            // Keeps the weather instance centred on the player each frame.
            if (m_weather != null)
                m_weather.transform.position = Engine.Engine.Instance.Player.Position;
		}

		void FixedUpdate()
		{
			if (m_moveControllLocked)
			{
				return;
			}

			m_moveController.Update();
		}

		/// <summary>
		/// Redrawn every GUI event. It shows animation progress at the top and four button columns
		/// side by side, laid out by GUILayout.
		/// </summary>
		void OnGUI()
		{
			CreatureScript creature = Engine.Engine.Instance.Player;
			if (Util.IsNull(creature))
			{
				return;
			}

			CreatureScript player = creature;

			GUIStyle label = new GUIStyle();
			label.fixedWidth = 120f;
			label.alignment = TextAnchor.MiddleCenter;
			label.fontStyle = FontStyle.Bold;

			GUILayout.BeginArea(new Rect(0, 0, Screen.width, Screen.height));

            #region [ PlayerSliderValue ]
			// Centres the 200-pixel-wide readout. For example, a 1280-pixel screen gives 1280 *
			// 0.5 - 100 = 540.
			float middle = Screen.width * 0.5f - 100;
			Rect playerSlider = new Rect(middle, 0, 200, 50);
			float sliderValue = 0;

			// While standing, the slider stays at 0 and no text is drawn.
			if (player.CurrentStateType != CreatureStateType.Stand)
			{
				// Both stay -1 unless the creature is attacking and a hit's animation name matches
				// the current animation. The values then come from that hit's mask.
				int patternIndex = -1;
				int patternLevel = -1;

				if (player.CurrentStateType == CreatureStateType.Attack)
				{
					AttackTable.Attack attack = player.GetAttackStateInfo();
					if (attack != null)
					{
						foreach (AttackTable.Hit hit in attack.Hits)
						{
							if (hit.AnimationName == player.CurrentAnimationName)
							{
								patternIndex = hit.Mask.Index;
								patternLevel = hit.Mask.Level;
								break;
							}
						}
					}
				}

				sliderValue = player.CurrentAnimationNormalizedTime;
				// "Creature Time" shows the unscaled animation time and length, and "Real Time"
				// shows the other pair.
				string texts = string.Format("[{0}-{1}]{2} \n Creature Time : {3:0.00}/{4:0.00} \n Real Time : {5:0.00}/{6:0.00}", patternIndex, patternLevel, player.CurrentAnimationName, player.CurrentUnscaledAnimationTime, player.CurrentUnscaledAnimationLength, player.CurrentAnimationTime, player.CurrentAnimationLength);
				GUI.Label(new Rect(middle, 15, 200, 50), texts);
			}

			// The slider's return value is discarded, so it only displays progress and dragging it
			// changes nothing.
			GUI.HorizontalSlider(playerSlider, sliderValue, 0f, 1.0f);
			#endregion

			#region  [ Move ]
			// Columns are opened and closed inside the regions, so a column does not line up with
			// a region. The first column holds Move through Attack, the second holds Skill, and
			// the rest follow a flexible space.
			GUILayout.BeginHorizontal();
			
			GUILayout.BeginVertical();

			GUILayout.Label("Move", label);

			// GUI.color is global GUI state, so each coloured group restores this value
			// afterwards.
			Color defaultColor = GUI.color;
			Color green = Color.green;
			Color red = Color.red;

			if (GUILayout.Button("Stand"))
			{
				m_moveControllLocked = false;
				player.Stand();
			}

			if (GUILayout.Button("Walk"))
			{
				m_moveControllLocked = true;
				player.MoveDirection(new Vector2(0, 1), false);
			}

			if (GUILayout.Button("Run"))
			{
				m_moveControllLocked = true;
				player.MoveDirection(new Vector2(0, 1), true);
			}

			if (GUILayout.Button("Jump"))
			{
                m_moveControllLocked = true;
                player.Jump(false);
			}

            // Turn buttons are drawn only when the creature has turn support, and they leave the
            // movement lock as it is.
            if (player.HasTurn)
            {
                if (GUILayout.Button("Turn Left"))
                    player.Turn(TurnType.Left);
                if (GUILayout.Button("Turn Left Big"))
                    player.Turn(TurnType.LeftFast);
                if (GUILayout.Button("Turn Right"))
                    player.Turn(TurnType.Right);
                if (GUILayout.Button("Turn Right Big"))
                    player.Turn(TurnType.RightFast);
            }
            #endregion

            #region [ Spawn/Die ]

			GUILayout.Label("Spawn/Die", label);

			if (GUILayout.Button("Spawn"))
			{
                // The spawn variant is set before Spawn so that call uses it. The creature
                // respawns where it stands and facing the way it faces.
                player.SpawnAnimType = SpawnAnimType.spawn;
				m_moveControllLocked = false;
				player.Spawn(player.Position, player.RotationY, null);
			}
			if (GUILayout.Button("Spawn1"))
			{
				m_moveControllLocked = false;
                player.SpawnAnimType = SpawnAnimType.spawn1;
				player.Spawn(player.Position, player.RotationY, null);
			}
			if (GUILayout.Button("Spawn2"))
			{
				m_moveControllLocked = false;
                player.SpawnAnimType = SpawnAnimType.spawn2;
				player.Spawn(player.Position, player.RotationY, null);
			}

			if (GUILayout.Button("Die"))
			{
				m_moveControllLocked = false;
				player.Die(DefeatType.None);
			}

			if (GUILayout.Button("Die Knockdown"))
			{
				m_moveControllLocked = false;
				player.Die(DefeatType.Knockdown);
			}

			GUI.color = green;
			if (GUILayout.Button("Revive"))
			{
				m_moveControllLocked = false;
				player.Revive(player.Position, player.RotationY, 10000);
			}
			GUI.color = defaultColor;

            #endregion

            #region [ Attack ]

			GUILayout.Label("Attack", label);

			// "Attack Full" passes the hit count, and each per-hit button passes (0, index). With
			// three hits this draws "Attack Full" plus Attack[0] to Attack[2].
			AttackTable.Attack attackInfo = creature.GetAttack();
			if (attackInfo != null)
			{
				AttackTable.Hit[] hits = attackInfo.Hits;
				int length = hits.Length;

				if (GUILayout.Button("Attack Full"))
				{
					player.Attack(length);
				}

				for (int i = 0; i < length; ++i)
				{
					if (GUILayout.Button(string.Format("Attack[{0}]", i)))
					{
						m_moveControllLocked = false;
						player.Attack(0, i);
                        
					}
				}
			}

			GUI.color = green;
			if (GUILayout.Button("Counter Attack"))
			{
				m_moveControllLocked = false;
				player.GuardCounter(player.RotationY, null);
			}
			GUI.color = defaultColor;
            #endregion

            #region [ Skill ]

			GUILayout.EndVertical();
			
			GUILayout.BeginVertical();

			GUILayout.Label("Skill", label);

			// One button is drawn per skill slot, numbered from 0 to SkillLength - 1.
			int skillLength = player.SkillLength;
			for (int i = 0; i < skillLength; ++i)
			{
				if (GUILayout.Button(string.Format("Skill[{0}]", i)))
				{
					m_moveControllLocked = false;
					player.Skill(i, CombatButtonType.None);
                    
				}
			}
			m_skillGrownGroup = GUILayout.TextField(m_skillGrownGroup);

			if (GUILayout.Button("Master Skill Item"))
			{
				if (player.SkillGrownManager != null)
                {
                    // Enum.Parse throws on a name that is not an OptionGroup member, and the empty
                    // catch swallows that and any later error. A mistyped group therefore does
                    // nothing.
                    try
                    {
                        OptionGroup grownGroup = (OptionGroup)Enum.Parse(typeof(OptionGroup), m_skillGrownGroup);
                        IGrownGroup group = player.SkillGrownManager.GetGrownGroup(grownGroup);
                        group.ForceMasterNext();
                        // Each mastery button applies its change through ApplyAndNoSave straight
                        // after making it.
                        player.SkillGrownManager.ApplyAndNoSave();
                    }
                    catch
                    {}					
				}
			}

			if (GUILayout.Button("Master Skill Group"))
			{
				if (player.SkillGrownManager != null)
                {
					player.SkillGrownManager.ForceMasterNextGroup();
					player.SkillGrownManager.ApplyAndNoSave();
				}
			}

			if (GUILayout.Button("Master Skill"))
			{
				if (player.SkillGrownManager != null)
				{
					// Passes int.MaxValue to ForceMasterAll, then shows a bubble with a 5 argument
					// as visible confirmation.
					player.SkillGrownManager.ForceMasterAll(int.MaxValue);
					player.SkillGrownManager.ApplyAndNoSave();

					player.CreateSpeechBubble("Skill Master!", 5, false, false);
				}
			}

			if (GUILayout.Button("Reset Skill Master"))
			{
				if (player.SkillGrownManager != null)
				{
					player.SkillGrownManager.ResetMasteredAll();
					player.SkillGrownManager.ApplyAndNoSave();
				}
			}

			GUILayout.EndVertical();
			
			GUILayout.FlexibleSpace();
			
			GUILayout.BeginVertical();
            #endregion

            #region [ Social ]

			GUILayout.Label("Social", label);

			GUI.color = green;
			if (GUILayout.Button("Applause"))
			{
				m_moveControllLocked = false;
				player.Activicon(ActiviconState.nonbattle_applause);
			}

			if (GUILayout.Button("Smile"))
			{
				m_moveControllLocked = false;
				player.Activicon(ActiviconState.nonbattle_smile);
			}

			if (GUILayout.Button("Hello"))
			{
				m_moveControllLocked = false;
				player.Activicon(ActiviconState.nonbattle_hello);
			}

			GUILayout.Label("Pvp", label);
			
			if (GUILayout.Button("Pvp Lobby"))
			{
				m_moveControllLocked = false;
				// Two animation names are handed to Acting together, in the order start then
				// stand.
				string[] anims = { "pvp_lobby_start", "pvp_lobby_stand" };
				player.Acting(anims, false, 0f, null, 0, false, 0, false);
			}

			if (GUILayout.Button("Pvp Win"))
			{
				m_moveControllLocked = false;
				string[] anims = { "pvp_win_start", "pvp_win_stand" };
				player.Acting(anims, false, 0f, null, 0, false, 0, false);
			}

			if (GUILayout.Button("Pvp Lose"))
			{
				m_moveControllLocked = false;
				string[] anims = { "pvp_lose_start", "pvp_lose_stand" };
				player.Acting(anims, false, 0f, null, 0, false, 0, false);
			}

			GUILayout.Label("User Define", label);
			GUI.color = defaultColor;
			m_userDefineAnimName = GUILayout.TextField(m_userDefineAnimName);
			if (GUILayout.Button("Do it"))
			{
				m_moveControllLocked = false;
				// Plays the single typed name, which may be empty if the field was cleared.
				player.Acting(m_userDefineAnimName, false, 0f, null, 0, false, 0, false);
			}
            #endregion

            #region [ Defeat ]

			GUILayout.EndVertical();
			
			GUILayout.BeginVertical();

			GUILayout.Label("Guard", label);
			GUI.color = green;
			if (GUILayout.Button("Guard"))
			{
				m_moveControllLocked = false;
				player.GuardStart();
			}

			if (GUILayout.Button("Blocking"))
			{
				m_moveControllLocked = false;
				player.Blocking(null, player.RotationY, true);
			}

			if (GUILayout.Button("Guard End"))
			{
				m_moveControllLocked = false;
				player.GuardEnd(false);
			}
			GUI.color = defaultColor;

			GUILayout.Label("Defeat", label);
			if (GUILayout.Button("Shield Destroy"))
			{
				m_moveControllLocked = false;
				// Sends a guard-defeat result first, then removes the shield.
				player.OnDealResult(player.RotationY, DefeatType.GuardDefeat, GroggyType.None, false, null, 0f, 0f, false, 0.0f, false, false);
				player.DestroyShield();
				
			}

			if (GUILayout.Button("Defeat"))
			{
				m_moveControllLocked = false;
				// Each defeat button sends OnDealResult with the player's own rotation, the chosen
				// DefeatType, no groggy, and false, null or zero for the remaining arguments.
				player.OnDealResult(player.RotationY, DefeatType.Defeat, GroggyType.None, false, null, 0f, 0f, false, 0.0f, false, false);
			}

			if (GUILayout.Button("Knockback"))
			{
				m_moveControllLocked = false;
				player.OnDealResult(player.RotationY, DefeatType.Knockback, GroggyType.None, false, null, 0f, 0f, false, 0.0f, false, false);
			}

			if (GUILayout.Button("KnockDown"))
			{
				m_moveControllLocked = false;
				player.OnDealResult(player.RotationY, DefeatType.Knockdown, GroggyType.None, false, null, 0f, 0f, false, 0.0f, false, false);
			}

			if (GUILayout.Button("Blocked"))
			{
				m_moveControllLocked = false;
				player.Blocked(player.RotationY);
			}

			if (GUILayout.Button("Stun"))
			{
				m_moveControllLocked = false;
				player.OnDealResult(player.RotationY, DefeatType.Stun, GroggyType.None, false, null, 0f, 0f, false, 0.0f, false, false);
			}

			if (GUILayout.Button("Guard Defeat"))
			{
				m_moveControllLocked = false;
				player.OnDealResult(player.RotationY, DefeatType.GuardDefeat, GroggyType.None, false, null, 0f, 0f, false, 0.0f, false, false);
			}

			GUILayout.Label("Groggy", label);
			if (GUILayout.Button("Groggy"))
			{
				m_moveControllLocked = false;
				player.OnDealResult(player.RotationY, DefeatType.None, GroggyType.Groggy, false, null, 0f, 0f, false, 0.0f, false, false);
			}
			// The success and fail buttons appear only while the creature is in the Groggy2 state
			// of a Groggy result. They do not touch the movement lock.
			if (player.GroggyType == GroggyType.Groggy &&
				player.CurrentStateType == CreatureStateType.Groggy2)
			{
				GUI.color = red;
				if (GUILayout.Button("Groggy Success"))
				{
					player.NotifyGroggySuccess();
				}

				if (GUILayout.Button("Groggy Fail"))
				{
					player.NotifyGroggyFail();
				}
				GUI.color = defaultColor;
			}

			if (GUILayout.Button("Groggy Down"))
			{
				m_moveControllLocked = false;
				player.OnDealResult(player.RotationY, DefeatType.None, GroggyType.GroggyDown, false, null, 0f, 0f, false, 0.0f, false, false);
			}
			
			GUILayout.Label("ETC", label);
			if (GUILayout.Button("Advance"))
			{
				m_moveControllLocked = true;
				player.Advance();
			}

			if (GUILayout.Button("Retreat"))
			{
				m_moveControllLocked = true;
				player.Retreat(0f);
			}

			GUI.color = red;
			// The && short-circuits, so the button is not drawn at all when there is no
			// transformation component. Only the first transformation entry is applied, and only
			// if one exists.
			if (player.CreatureTransformation != null && GUILayout.Button("Transformation"))
			{
				m_moveControllLocked = false;
				if (player.CreatureTransformation.m_transformations.Length > 0)
				{
					player.CreatureTransformation.m_transformations[0].Apply();
				}
			}

			if (GUILayout.Button("Threaten"))
			{
				m_moveControllLocked = false;
				player.Threaten();
			}
			GUI.color = defaultColor;

			GUI.color = green;
			if (GUILayout.Button("Victory"))
			{
				m_moveControllLocked = false;
				player.Victory(false, 1);
			}

			if (GUILayout.Button("Victory2"))
			{
				m_moveControllLocked = false;
				player.Victory(true, 2);
			}

			if (GUILayout.Button("Select Scene"))
			{
				m_moveControllLocked = false;
				player.SelectScene();
			}

			if (GUILayout.Button("Lose"))
			{
				m_moveControllLocked = false;
				player.Lose();
			}
            #endregion

            // Restores the colour so the next GUI pass starts from the default.
            GUI.color = defaultColor;
			
			GUILayout.EndVertical();
			
			GUILayout.EndHorizontal();

			GUILayout.EndArea();
		}
    }

    #region [ Data ]

    /// <summary>
    /// Serializable so Unity can store and show these fields on other components. Each string is an
    /// asset bundle path, and its attribute names the asset type the path is expected to point to.
    /// </summary>
    [System.Serializable]
    public class CreatureContentsReplacement
    {
        [AssetBundlePath(typeof(RuntimeAnimatorController))]
        public string m_animatorControllerPrefabName;

        [AssetBundlePath(typeof(MotionEffectScript))]
        public string m_motionEffectPrefabName;

        [AssetBundlePath(typeof(MotionSoundScript))]
        public string m_motionSoundPrefabName;

        [AssetBundlePath(typeof(CameraAttachmentScript))]
        public string m_cameraAttachmentPrefabName;

        [AssetBundlePath(typeof(CreatureSkillScript))]
        public string m_skillPrefabName;

        [AssetBundlePath(typeof(GiveBirthScript))]
        public string m_giveBirthPrefabName;

        [AssetBundlePath(typeof(ArchmageOrbScript))]
        public string m_archmageOrbScriptPrefabName;
    }

    /// <summary>
    /// Holds the values passed to its constructor: where to spawn, which way to face, HP and
    /// respawn count. It has no other behaviour.
    /// </summary>
    public class CreatureSpwanInfo
    {
        public Vector3 m_position;
        public float m_rotationY;
        public int m_HP;
        public int m_respawnCount;

        public CreatureSpwanInfo(Vector3 position, float rotationY, int hp, int respawnCount)
        {
            m_position = position;
            m_rotationY = rotationY;
            m_HP = hp;
            m_respawnCount = respawnCount;
        }
    }

    //클라이언트 선에서의 스폰 적 정보
    public class CreatureClientInfo
    {
        //리젠 몇 번 했나
        public int m_respawnCount;

        /// <summary>
        /// Leaves m_respawnCount at the C# default of 0.
        /// </summary>
        public CreatureClientInfo()
        {
        }
    }

    #endregion
}
