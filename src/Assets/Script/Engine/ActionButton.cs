/*
 * Drives the combat HUD's action button from the player's current groggy target: each Update asks
 * the player's GroggyTargetFinder for a target and its groggy type, picks the skill or ride action
 * that type maps to, and sets the button's visual state and enabled flag to match. A target marker
 * effect and an indicator object are kept on the chosen target and rebuilt only when the target's
 * NetID changes between frames. OnButtonDown acts on what the last Update stored, so Update must
 * run before a press is handled.
 */
namespace Assets.Script.Engine
{
    public class ActionButton : IActionButton
    {
        #region Private Fields

        private readonly CombatHUDScene m_uiCombatScene;

        private CreatureScript m_target;
        private bool m_groggyAvailable;
        /// <summary>
        /// Skill cast on press: a ButtonMapping entry for the groggy types, -2 to mount a ridable
        /// target, -1 when nothing applies.
        /// </summary>
        private int m_groggySkillID;

        /// <summary>
        /// Both this effect and the indicator below are torn down before any replacement is made,
        /// so at most one of each exists at a time.
        /// </summary>
        private IEffectHandle m_groggyTargetEffect;
        private UnityEngine.GameObject m_groggyTargetIndicator;

        #endregion

        #region Instance Management

        public ActionButton(CombatHUDScene uiCombatScene)
        {
            m_uiCombatScene = uiCombatScene;

            // The flag Update later feeds from groggy availability starts false, so the button
            // stays inactive until the first Update.
            m_uiCombatScene.SetButtonStatus(CombatButtonType.Action, false, string.Empty, 1.0f, true, 0);
        }

        #endregion

        #region Public Interface

        public void Update()
        {
            GroggyType beforeGroggyType;
            // Captured before the finder overwrites m_target, so a change of target can be
            // detected after the lookup.
            ServerLibrary.Packets.NetID prevTargetNetID = this.GetPrevTargetNetID();
            this.m_groggyAvailable = Engine.Instance.Player.GroggyTargetFinder.Get(out this.m_target, out beforeGroggyType);
            this.m_groggySkillID = -1;
            switch (beforeGroggyType)
            {
                case GroggyType.Groggy:
                    // Targets flagged Groggy2InsteadGroggy take the alternate Groggy2 skill
                    // instead of the regular one.
                    if (this.m_target.GroggyInfo == GroggyInfo.Groggy2InsteadGroggy)
                    {
                        this.m_groggySkillID = Engine.Instance.Player.ButtonMapping.Groggy2;
                    }
                    else
                    {
                        this.m_groggySkillID = Engine.Instance.Player.ButtonMapping.Groggy;
                    }
                    break;
                case GroggyType.GroggyDown:
                    this.m_groggySkillID = Engine.Instance.Player.ButtonMapping.GroggyDown;
                    break;
                case GroggyType.GroggyRidable:
                    // -2 is set only when the creature can actually be ridden; otherwise the ID
                    // stays -1.
                    if (this.m_target.IsRidable)
                    {
                        this.m_groggySkillID = -2;
                    }
                    break;
                default:
                    break;
            }

            // While riding, the button always shows GetOff and stays enabled so it can dismount,
            // whatever the lookup found.
            if (Engine.Instance.Player.IsRiding)
            {
                this.m_uiCombatScene.ActionButtonStateChange(CombatHUDButtonScript.ActionButtonState.GetOff);
                this.m_uiCombatScene.SetButtonStatus(CombatButtonType.Action, true, string.Empty, 1.0f, true, 0);
            }
            else
            {
                switch (beforeGroggyType)
                {
                    case GroggyType.None:
                        this.m_uiCombatScene.ActionButtonStateChange(CombatHUDButtonScript.ActionButtonState.None);
                        break;
                    case GroggyType.Groggy:
                        this.m_uiCombatScene.ActionButtonStateChange(CombatHUDButtonScript.ActionButtonState.Groggy);
                        break;
                    case GroggyType.GroggyDown:
                        this.m_uiCombatScene.ActionButtonStateChange(CombatHUDButtonScript.ActionButtonState.GroggyDown);
                        break;
                    case GroggyType.GroggyRidable:
                        this.m_uiCombatScene.ActionButtonStateChange(CombatHUDButtonScript.ActionButtonState.GetOn);
                        break;
                }

                // Outside riding, the button is usable only when the finder reported an available
                // target.
                this.m_uiCombatScene.SetButtonStatus(CombatButtonType.Action, this.m_groggyAvailable, string.Empty, 1.0f, true, 0);
            }

            this.CheckGroggyTargetEffectCreate(this.m_groggyAvailable, prevTargetNetID);
            
            // Runs every frame with the current target and effect, either of which may be null.
            Util.UpdateGroggyEffect(this.m_target, this.m_groggyTargetEffect);
        }

        private ServerLibrary.Packets.NetID GetPrevTargetNetID()
        {
            if(Util.IsNull(this.m_target))
            {
                return ServerLibrary.Packets.NetID.Invalid;
            }
            return this.m_target.NetID;
        }

        /// <summary>
        /// Effects follow the target: cleared when nothing is available, rebuilt when an available
        /// target's NetID differs from the previous frame's (e.g. switching from creature A to B),
        /// and left alone for the same target.
        /// </summary>
        private void CheckGroggyTargetEffectCreate(bool groggyAvailable, ServerLibrary.Packets.NetID prevTargetNetID)
        {
            if (!groggyAvailable)
            {
                this.DestroyGroggyTargetEffect();
                this.DestroyGroggyTargetIndicator();
            }
            else if (!Util.IsNull(this.m_target) && this.m_target.NetID != prevTargetNetID)
            {
                this.CreateGroggyTargetEffect(this.m_target);
                this.CreateGroggyTargetIndicator(this.m_target);
            }
        }

        private void CreateGroggyTargetEffect(CreatureScript creature)
        {
            this.DestroyGroggyTargetEffect();
            UnityEngine.GameObject prefab = Engine.Instance.DataManager.GetGroggyTargetEffectPrefab(creature.GroggyType);
            this.m_groggyTargetEffect = Util.CreateGroggyEffect(creature, prefab);
        }

        private void DestroyGroggyTargetEffect()
        {
            if (this.m_groggyTargetEffect == null)
            {
                return;
            }

            this.m_groggyTargetEffect.Destroy(false);
            this.m_groggyTargetEffect = null;
        }

        private void CreateGroggyTargetIndicator(CreatureScript creature)
        {
            this.DestroyGroggyTargetIndicator();
            UnityEngine.GameObject prefab = Engine.Instance.DataManager.GetGroggyTargetIndicatorPrefab(creature.GroggyType);
            // A null prefab leaves no indicator for this groggy type.
            if (prefab == null)
            {
                return;
            }
            this.m_groggyTargetIndicator = GameObjectPool.Instantiate(prefab);
            
            CoopIndicatorScript indicator = this.m_groggyTargetIndicator.GetComponent<CoopIndicatorScript>();
            // Without a CoopIndicatorScript the pooled instance is returned at once, so
            // m_groggyTargetIndicator never holds an uninitialized object.
            if (indicator == null)
            {
                this.DestroyGroggyTargetIndicator();
                return;
            }

            indicator.Initialize(creature);
        }

        private void DestroyGroggyTargetIndicator()
        {
            if (this.m_groggyTargetIndicator == null)
            {
                return;
            }
            GameObjectPool.Destroy(this.m_groggyTargetIndicator);
            this.m_groggyTargetIndicator = null;
        }

        public void OnButtonDown()
        {
            // Dismounting takes precedence over any groggy action while riding.
            if (Engine.Instance.Player.IsRiding)
            {
                Engine.Instance.Player.Unride();
                return;
            }

            if (!this.m_groggyAvailable)
            {
                return;
            }

            // Markers are cleared before the action is issued; a later Update rebuilds them only
            // if the target's NetID changes, since CheckGroggyTargetEffectCreate ignores the same
            // target.
            this.DestroyGroggyTargetEffect();
            this.DestroyGroggyTargetIndicator();
            // IsRidable is checked again at press time before mounting.
            if (this.m_groggySkillID == -2 && this.m_target.IsRidable)
            {
                Engine.Instance.Player.Ride(this.m_target);
            }
            else
            {
                Engine.Instance.Player.Skill(this.m_groggySkillID, CombatButtonType.Action, -1, this.m_target, false, 0, -1);
            }
        }

        public void OnButtonUp()
        {
        }

        public void OnButtonDoubleClick()
        {
        }

        #endregion
    }
}
