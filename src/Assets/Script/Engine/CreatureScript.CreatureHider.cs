using Assets.Script.Common;
using Assets.Script.Engine.Effect;
using System;
using Assets.Script.Engine.WeaponTrail;
#region SUBCOMBAT


#endregion

using UnityEngine;
namespace Assets.Script.Engine
{
    /// <summary>
    /// 캐릭터 스크립트.
    /// 몬스터/à¸‹à¸­à¸£à¹Œà¸—ë ˆë¥¼ í¬í•¨í•œ ëª¨ë“  ìºë¦¬í„°ë¥¼ í‘œí˜„하는 스크립트이다.
    /// 캐릭터 이펙트도 이 스크립트를 사용한다.
    /// </summary>
    public sealed partial class CreatureScript : NetIDScript, IMotionEffectOwner, IMotionSoundOwner, ITransform, IPathAgent, ITarget
    {
        /// <summary>
        /// ìºë¦­í„° ìˆ¨ê¸°ê¸° ê³„ì‚°ì„ ìœ„í•œ í´ëž˜ìŠ¤.
        /// </summary>
        private class CreatureHider
        {
            /// <summary>
            /// Current combination of hide flags; None means everything is shown. Stays None until
            /// the first Hide call that changes it.
            /// </summary>
            private CreatureHide m_hideState;
            private CreatureHidePriority m_curPriority;
            private readonly CreatureScript m_creature;
            /// <summary>
            /// Captured once in the constructor, including inactive children, so renderers added to
            /// the hierarchy later are not toggled by HideBodies.
            /// </summary>
            private readonly Renderer[] m_bodyRenderers;
            
            /// <summary>
            /// ìƒì„±ìž
            /// </summary>
            public CreatureHider(CreatureScript creature)
            {
                m_creature = creature;
                m_bodyRenderers = m_creature.gameObject.GetComponentsInChildren<Renderer>(true);
            }

            /// <summary>
            /// ìˆ¨ê²¨ì¡ŒëŠ”ì§€ ê²€ì‚¬
            /// </summary>
            /// <param name="checkState">ê²€ì‚¬í•  ìƒíƒœ</param>
            /// <returns>ê²€ì‚¬í•  ìƒíƒœê°€ í¬í•¨ë˜ì–´ìžˆìœ¼ë©´ true</returns>
            public bool IsHide(CreatureHide checkState)
            {
                // Every bit in checkState must be set, so checking a combined mask returns false
                // if only some of its bits are hidden.
                return ((m_hideState & checkState) == checkState);
            }

            /// <summary>
            /// ìºë¦­í„° ìˆ¨ê¸°ê¸°
            /// </summary>
            /// <param name="hideState">ìˆ¨ê¸¸ ìƒíƒœ</param>
            /// <param name="priority">ìˆ¨ê¸¸ ìš°ì„ ìˆœìœ„</param>
            public void Hide(CreatureHide hideState, CreatureHidePriority priority)
            {
                // An identical request is a no-op, except a same-state call at a different
                // priority, which may still raise or lower the stored priority below.
                if (m_hideState == hideState)
                {
                    if (hideState == CreatureHide.None)
                    {
                        return;
                    }

                    if (m_curPriority == priority)
                    {
                        return;
                    }
                }

                // Lower-priority requests never override a stronger one, including requests to
                // show again (None); only an equal or higher priority can change the state.
                if (priority < m_curPriority)
                {
                    return;
                }

                if (hideState == CreatureHide.None)
                {
                    // Showing everything resets the priority so any later hide request, even a low
                    // one, can take effect.
                    priority = CreatureHidePriority.Neutral;
                }
                m_curPriority = priority;

                // The priority may have been updated above while the flags are unchanged; skip
                // reapplying visibility to every component in that case.
                if (m_hideState == hideState)
                {
                    return;
                }

                m_hideState = hideState;
                if (m_creature.m_decalScript != null)
                {
                    m_creature.m_decalScript.Hide(IsHide(CreatureHide.Shadow));
                }

                // Effect drives both the motion effects and the weapon trails, so hiding effects
                // also hides trails.
                HideInCreature(IsHide(CreatureHide.Body), IsHide(CreatureHide.Effect), IsHide(CreatureHide.EternalEffect));
                HideWeaponTrail(IsHide(CreatureHide.Effect));
                HidePet(IsHide(CreatureHide.Pet));
            }

            /// <summary>
            /// ìºë¦­í„°ê°€ ê°€ì§€ê³  ìžˆëŠ” ì˜¤ë¸Œì íŠ¸(ì˜¤ë¸Œì íŠ¸ì— ë‹¬ë¦° ìŠ¤í¬ë¦½íŠ¸)ë“¤ì„ ìˆ¨ê¸°ê±°ë‚˜ ë‹¤ì‹œ ë³´ì´ê²Œ ì„¤ì •í•œë‹¤.
            /// </summary>
            /// <param name="hideBody">ìºë¦­í„° ë³¸ì²´ë¥¼ ìˆ¨ê¸°ê¸° ìœ„í•œ í”Œëž˜ê·¸</param>
            /// <param name="hideEffect">ì´íŽ™íŠ¸ë¥¼ ìˆ¨ê¸°ê¸° ìœ„í•œ í”Œëž˜ê·¸</param>
            /// <param name="hideEternalEffect">ì˜êµ¬ ì´íŽ™íŠ¸ë¥¼ ìˆ¨ê¸°ê¸° ìœ„í•œ í”Œëž˜ê·¸</param>
            private void HideInCreature(bool hideBody, bool hideEffect, bool hideEternalEffect)
            {
                // Animation culling is forced while the body is hidden and released when it shows
                // again.
                if (hideBody)
                {
                    m_creature.ForceAnimationCulling(true);
                }
                else
                {
                    m_creature.ForceAnimationCulling(false);
                }
                if (m_creature.m_coopIndicator != null)
                {
                    // The indicator follows the body, not the effect flag.
                    m_creature.m_coopIndicator.Show(!hideBody);
                }
                if (m_creature.m_motionEffectInstance != null)
                {
                    m_creature.m_motionEffectInstance.Hide(hideEffect, hideEternalEffect);
                }

                if (m_creature.m_itemEffectManager != null)
                {
                    m_creature.m_itemEffectManager.Hide(hideBody);
                }

                if (m_creature.m_equipScript != null)
                {
                    m_creature.m_equipScript.Hide(hideBody);
                }

                if (m_creature.m_optionManager != null)
                {
                    m_creature.m_optionManager.HideEffect(hideEffect);
                }

                if (m_creature.m_archmageOrbScriptInstance != null)
                {
                    m_creature.m_archmageOrbScriptInstance.m_effectHandle.Hide(hideEffect);
                }

                HideBodies(hideBody);
            }

            /// <summary>
            /// ìºë¦­í„° ë³¸ì²´ë¥¼ ì´ë£¨ê³  ìžˆëŠ” Renderer(SkinnedMeshRenderer, MeshRenderer)를 숨기거나 다시 보이게 설정한다.
            /// </summary>
            /// <param name="hideBody">true이면 모든 Renderer를 숨긴다.</param>
            private void HideBodies(bool hideBody)
            {
                if (m_bodyRenderers == null)
                {
                    return;
                }

                for (int index = 0; index < m_bodyRenderers.Length; index++)
                {
                    if (m_bodyRenderers[index] == null)
                    {
                        continue;                        
                    }

                    // Null entries are skipped because renderers captured at construction may have
                    // been destroyed since.
                    m_bodyRenderers[index].enabled = !hideBody;
                }
            }

            /// <summary>
            /// ìºë¦­í„°ê°€ ê°€ì§€ê³  ìžˆëŠ” WeaponTrailRenderer를 숨기거나 다시 보이게 설정한다.
            /// WeaponTrailRenderer가 여러개일 때 모든 WeaponTrailRenderer를 숨기거나 다시 보이게 설정한다.
            /// </summary>
            private void HideWeaponTrail(bool isHide)
            {
                // Iterates the dictionary directly; it must not be null when Hide applies a new
                // state.
                foreach (WeaponTrail.IWeaponTrailDrawer weaponTrail in m_creature.m_weaponTrailDrawers.Values)
                {
                    weaponTrail.Hide(isHide);
                }
            }

            /// <summary>
            /// Pet을 숨기거나 다시 보이게 한다.
            /// </summary>
            private void HidePet(bool isHide)
            {
                PetManager petManager = m_creature.m_petManager;
                if (petManager != null)
                {
                    petManager.HidePet(isHide);
                }
            }            
        }
    }
}
