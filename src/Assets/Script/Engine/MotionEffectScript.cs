/*
 * Plays particle effects tied to an owner's animations, plus a few long-lived effects attached to
 * the owner. SetOwner must run first: it stores the IMotionEffectOwner that every effect is
 * attached through, and it fills a lookup from animation name to the Items set in the inspector.
 * Play finishes the previous animation's effects through Clear and queues one ItemInstance for
 * each usable Item. Update then spawns each queued effect once its delay, scaled by the animation
 * speed, has passed. The eternal, extra eternal and guard effects are single handles that the Show
 * methods create once and that Destroy or KillEternalEffect release, while PlayBlood spawns a
 * detached hit effect after a short wait.
 */
using System.Collections;
using System.Collections.Generic;

using Assets.Script.Common;
using Assets.Script.Engine.Effect;

using UnityEngine;

namespace Assets.Script.Engine
{
    public class MotionEffectScript : MonoBehaviour
    {
        /// <summary>
        /// When m_bloodOnHitPoint is set, blood is placed this far from the attacker's position,
        /// measured horizontally.
        /// </summary>
        private const float BloodOnHitDistance = 2.5f;

        /// <summary>
        /// Height added above the attacker's position for blood placed on the hit point.
        /// </summary>
        private const float BloodOnHitHeight = 1.5f;

        public GameObject m_eternalEffect;

        [AssetBundlePath(typeof(GameObject))]
        public string m_eternalEffectPath;

        public Vector3 m_eternalEffectOffset;

        public GameObject m_extraEternalEffect;

        [AssetBundlePath(typeof(GameObject))]
        public string m_extraEternalEffectPath;

        public Vector3 m_extraEternalEffectOffset;

        public GameObject m_guardEffect;

        /// <summary>
        /// Bone found through CreatureScript.GetBone to place blood when the hit point is not used;
        /// if the bone is missing, blood goes to 70% of the owner's height.
        /// </summary>
        public string m_bloodSrcBone = "Bip001 Neck";

        public bool m_bloodOnHitPoint = false;

        public Item[] m_motionEffects;

        /// <summary>
        /// Maps an animation name to every Item that fires on it; several Items may share one
        /// animation, and Play queues all of them.
        /// </summary>
        private readonly Dictionary<string, List<Item>> m_effectDic = new Dictionary<string, List<Item>>();

        /// <summary>
        /// Effects queued or running for the current animation. It is null after Clear until a Play
        /// finds a matching animation, and the public methods check for that before looping.
        /// </summary>
        private List<ItemInstance> m_currentItems;

        private IEffectHandle m_eternalEffectHandle = null;

        private IEffectHandle m_extraEternalEffectHandle = null;

        private IEffectHandle m_guardEffectHandle = null;

        /// <summary>
        /// Each Item.Delay is divided by this value, so at 2.0 an effect with a 0.5 s delay spawns
        /// after 0.25 s. Only UpdateEffectPlaySpeed changes it.
        /// </summary>
        private float m_animationSpeed = 1.0f;

        private IMotionEffectOwner m_owner;

        public void SetOwner(IMotionEffectOwner owner)
        {
            this.m_owner = owner;
            this.Init();
        }

        private void Init()
        {
            // Items with no animation name, or with neither a prefab nor a bundle path, are
            // dropped here and never reach the lookup.
            foreach (var item in this.m_motionEffects)
            {
                if (item.Animation == null)
                {
                    continue;
                }
                if (item.Effect == null && string.IsNullOrEmpty(item.EffectPath))
                {
                    continue;
                }
                this.AddToDictionary(item);
            }

            var creature = this.m_owner as CreatureScript;
            // When gold drop is on, creature owners get the coin effect on both death animations;
            // it is added detached, not important and ignoring scale.
            if (creature != null && (Engine.Instance.CombatRecorder.IsGoldDrop))
            {
                var coinEffect = Engine.Instance.DataManager.GetCoinEffect(creature.CreatureType);
                if (coinEffect != null)
                {
                    this.AddToDictionary(new Item("die", coinEffect, string.Empty, true, false, true));
                    this.AddToDictionary(new Item("die_knockdown", coinEffect, string.Empty, true, false, true));
                }
            }
        }

        private void AddToDictionary(Item item)
        {
            List<Item> items;

            if (!this.m_effectDic.TryGetValue(item.Animation, out items))
            {
                items = new List<Item>();
                this.m_effectDic.Add(item.Animation, items);
            }

            items.Add(item);
        }

        /// <summary>
        /// Unity calls this each frame. It keeps the eternal effect at the owner's root and spawns
        /// delayed effects that are due.
        /// </summary>
        private void Update()
        {
            this.CheckEternalEffect();
            this.CheckExtraEternalEffect();
            this.ProcessInstantiateEffects();
        }

        /// <summary>
        /// Releases only the two eternal handles; unlike Destroy, it leaves the guard effect and
        /// the animation effects in place.
        /// </summary>
        public void KillEternalEffect()
        {
            if (this.m_eternalEffectHandle != null)
            {
                this.m_eternalEffectHandle.Destroy(false);
                this.m_eternalEffectHandle = null;
            }

            if (this.m_extraEternalEffectHandle != null)
            {
                this.m_extraEternalEffectHandle.Destroy(false);
                this.m_extraEternalEffectHandle = null;
            }
        }

        public void Destroy()
        {
            if (this.m_eternalEffectHandle != null)
            {
                this.m_eternalEffectHandle.Destroy(false);
                this.m_eternalEffectHandle = null;
            }

            if (this.m_extraEternalEffectHandle != null)
            {
                this.m_extraEternalEffectHandle.Destroy(false);
                this.m_extraEternalEffectHandle = null;
            }

            this.HideGuardEffect();

            if (this.m_currentItems != null)
            {
                foreach (var itemInstance in this.m_currentItems)
                {
                    itemInstance.Destroy();
                }

                this.m_currentItems.Clear();
                this.m_currentItems = null;
            }
        }

        /// <summary>
        /// The eternal handles hide when either flag is set, while animation effects follow only
        /// hide, so hideEternalEffect on its own hides just the eternal ones.
        /// </summary>
        public void Hide(bool hide, bool hideEternalEffect)
        {
            if (this.m_eternalEffectHandle != null)
            {
                this.m_eternalEffectHandle.Hide(hide || hideEternalEffect);
            }

            if (this.m_extraEternalEffectHandle != null)
            {
                this.m_extraEternalEffectHandle.Hide(hide || hideEternalEffect);
            }

            if (this.m_currentItems != null)
            {
                foreach (var itemInstance in this.m_currentItems)
                {
                    itemInstance.Hide(hide);
                }
            }
        }

        private void ProcessInstantiateEffects()
        {
            if (this.m_currentItems != null)
            {
                foreach (var itemInstance in this.m_currentItems)
                {
                    // A null handle means the effect has not spawned yet; once CreateEffect stores
                    // a handle, the instance is skipped on later frames.
                    if (itemInstance.EffectHandle == null)
                    {
                        // 재생 시간이 안되었으면 생성할 필요 없음.
                        itemInstance.ElapsedTime += Engine.Instance.DeltaTime;
                        if (itemInstance.ElapsedTime < itemInstance.Item.Delay / this.m_animationSpeed)
                        {
                            continue;
                        }

                        this.CreateEffect(itemInstance);
                    }
                }
            }
        }

        private void CheckEternalEffect()
        {
            if (this.m_eternalEffectHandle == null)
            {
                return;
            }

            if (this.m_eternalEffectHandle.ActiveSelf)
            {
                // Repositioned every frame while active, so the effect follows the owner's root
                // plus m_eternalEffectOffset.
                this.m_eternalEffectHandle.Position = this.m_owner.RootPosition + this.m_eternalEffectOffset;
            }
        }

        private void CheckExtraEternalEffect()
        {
            if (this.m_extraEternalEffectHandle == null)
            {
                return;
            }
        }

        public void Play(string animationName)
        {
            // The previous animation's effects are finished first without forcing, so KillOnEnd
            // effects end and effects that are nearly due still spawn.
            this.Clear(false);

            List<Item> items;
            if (this.m_effectDic.TryGetValue(animationName, out items))
            {
                this.m_currentItems = new List<ItemInstance>();
                foreach (var item in items)
                {
                    if (item.Effect == null && string.IsNullOrEmpty(item.EffectPath))
                    {
                        continue;
                    }
                    var itemInstance = new ItemInstance(item);
                    this.m_currentItems.Add(itemInstance);
                }
            }
        }

        private void CreateEffect(ItemInstance itemInstance)
        {
            var attachInfo = EffectAttachInfo.Create(itemInstance.Item.Effect, itemInstance.Item.EffectPath);
            if (attachInfo == null)
            {
                return;
            }

            // With WorldCoord, Offset and RotateOffset are applied in world space; otherwise they
            // are relative to the owner, and IgnoreScale is passed along.
            if (itemInstance.Item.WorldCoord)
            {
                attachInfo.SetWorldCoordTransform(itemInstance.Item.Offset, Quaternion.Euler(itemInstance.Item.RotateOffset));
            }
            else
            {
                attachInfo.SetLocalCoordTransform(itemInstance.Item.Offset, Quaternion.Euler(itemInstance.Item.RotateOffset), itemInstance.Item.IgnoreScale);
            }

            // Detached effects start at StartBoneName and are then left where they are; attached
            // effects follow AttachBoneName.
            if (itemInstance.Item.Dettach)
            {
                attachInfo.Dettach = true;
                attachInfo.AttachBoneName = itemInstance.Item.StartBoneName;
            }
            else
            {
                attachInfo.AttachBoneName = itemInstance.Item.AttachBoneName;
            }

            attachInfo.Important = itemInstance.Item.Important;

            itemInstance.EffectHandle = this.m_owner.AttachEffect(attachInfo);
        }

        public void Clear(bool forceClear = false)
        {
            if (this.m_currentItems != null)
            {
                // Speeds on spawned effects are reset to 1 before the list is dropped, so effects
                // left running play at normal speed after the animation changes.
                this.ChangeEffectsSpeed(1.0f);
                this.ChangeParticlesSpeed(1.0f);
                this.ChangeTimerDestructSpeed(1.0f);

                foreach (var itemInstance in this.m_currentItems)
                {
                    // Forced clearing destroys every spawned effect at once with Destroy(true),
                    // whatever its KillOnEnd flag.
                    if (forceClear)
                    {
                        if (itemInstance.EffectHandle != null)
                        {
                            itemInstance.EffectHandle.Destroy(true);
                            itemInstance.EffectHandle = null;
                        }
                    }
                    else if (itemInstance.Item.KillOnEnd)
                    {
                        if (itemInstance.EffectHandle != null)
                        {
                            // If the particles can be killed at once, the handle is destroyed now;
                            // otherwise DestroyAfter destroys it 3 seconds later. In both cases
                            // the instance drops its handle.
                            if (itemInstance.EffectHandle.TryKillAllParticles())
                            {
                                itemInstance.EffectHandle.Destroy(false);
                            }
                            else
                            {
                                this.StartCoroutine(this.DestroyAfter(itemInstance.EffectHandle, 3.0f));
                            }
                            itemInstance.EffectHandle = null;
                        }
                    }
                    else if ((itemInstance.ElapsedTime + 0.1f) >= itemInstance.Item.Delay / this.m_animationSpeed && itemInstance.EffectHandle == null)
                    {
                        // 남은 이펙트를 생성해 준다.
                        this.CreateEffect(itemInstance);
                    }
                }

                // After this, handles that were not killed are no longer tracked, so Hide, speed
                // changes and Destroy do not reach them.
                this.m_currentItems = null;
            }
        }

        private IEnumerator DestroyAfter(IEffectHandle effectHandle, float f)
        {
            yield return new WaitForSeconds(f);
            effectHandle.Destroy(false);
        }

        public void UpdateEffectPlaySpeed(float animationSpeed)
        {
            // With no running animation the new speed is not stored, so m_animationSpeed keeps its
            // last value.
            if (this.m_currentItems == null)
            {
                return;
            }
            if (this.m_animationSpeed == animationSpeed)
            {
                return;
            }

            this.m_animationSpeed = animationSpeed;
            this.ChangeEffectsSpeed(animationSpeed);
            this.ChangeParticlesSpeed(animationSpeed);
            this.ChangeTimerDestructSpeed(animationSpeed);
        }

        private void ChangeTimerDestructSpeed(float animationSpeed)
        {
            foreach (var itemInstance in this.m_currentItems)
            {
                if (itemInstance.EffectHandle == null)
                {
                    continue;
                }
                itemInstance.EffectHandle.ChangeTimerDestructSpeed(animationSpeed);
            }
        }

        private void ChangeParticlesSpeed(float animationSpeed)
        {
            foreach (var itemInstance in this.m_currentItems)
            {
                if (itemInstance.EffectHandle == null)
                {
                    continue;
                }
                itemInstance.EffectHandle.ChangeParticlesSpeed(animationSpeed);
            }
        }

        private void ChangeEffectsSpeed(float animationSpeed)
        {
            foreach (var itemInstance in this.m_currentItems)
            {
                if (itemInstance.EffectHandle == null)
                {
                    continue;
                }
                itemInstance.EffectHandle.ChangeEffectsSpeed(animationSpeed);
            }
        }

        public void PlayBlood(CreatureScript attacker, int attackerClassID, Vector3? attackerPosition, float height)
        {
            // Unity cannot start a coroutine on an inactive GameObject, so an inactive owner shows
            // no blood.
            if (!this.gameObject.activeInHierarchy)
            {
                return;
            }

            var bloodEffect = Engine.Instance.DataManager.GetBloodEffect(attackerClassID, height);
            this.StartCoroutine(this.PlayBloodCoroutine(attacker, bloodEffect, attackerPosition));
        }

        public void ShowGuardEffect()
        {
            if (this.m_guardEffectHandle != null)
            {
                return;
            }

            if (this.m_guardEffect == null)
            {
                return;
            }

            var attachInfo = new EffectAttachInfo(this.m_guardEffect);
            attachInfo.Important = true;
            this.m_guardEffectHandle = this.m_owner.AttachEffect(attachInfo);
        }

        public void HideGuardEffect()
        {
            if (this.m_guardEffectHandle == null)
            {
                return;
            }

            this.m_guardEffectHandle.Destroy(false);
            this.m_guardEffectHandle = null;
        }

        public void ShowEternalEffect()
        {
            if (this.m_eternalEffectHandle != null)
            {
                return;
            }

            var attachInfo = EffectAttachInfo.Create(this.m_eternalEffect, this.m_eternalEffectPath);
            if (attachInfo == null)
            {
                return;
            }
            attachInfo.SetLocalCoordTransform(this.m_eternalEffectOffset);
            attachInfo.Important = true;
            this.m_eternalEffectHandle = this.m_owner.AttachEffect(attachInfo);
        }

        public void ShowExtraEternalEffect()
        {
            if (this.m_extraEternalEffectHandle != null)
            {
                return;
            }

            var attachInfo = EffectAttachInfo.Create(this.m_extraEternalEffect, this.m_extraEternalEffectPath);
            if (attachInfo == null)
            {
                return;
            }
            attachInfo.SetLocalCoordTransform(this.m_extraEternalEffectOffset);
            attachInfo.Important = true;
            this.m_extraEternalEffectHandle = this.m_owner.AttachEffect(attachInfo);
        }

        private IEnumerator PlayBloodCoroutine(CreatureScript attacker, GameObject bloodEffect, Vector3? attackerPosition)
        {
            // Positions are read after this 0.1 s wait, not at the moment of the hit.
            yield return new WaitForSeconds(0.1f);

            Vector3 worldPos = this.transform.position;

            // In hit-point mode, a 2D direction from CommonMath is normalised and scaled to 2.5,
            // then added to the attacker's position along with 1.5 of height.
            if (this.m_bloodOnHitPoint && attackerPosition != null)
            {
                float attackerToTarget = CommonMath.GetRotationY((Vector3)attackerPosition, this.m_owner.RootPosition);

                Vector2 dir = CommonMath.RotateToVec2(attackerToTarget);
                dir.Normalize();
                dir *= BloodOnHitDistance;

                worldPos = (Vector3)attackerPosition + new Vector3(dir.x, BloodOnHitHeight, dir.y);
            }
            else
            {
                var creatureScript = this.m_owner as CreatureScript;
                if (creatureScript != null)
                {
                    Transform bloodBone = creatureScript.GetBone(this.m_bloodSrcBone);
                    if (bloodBone == null)
                    {
                        // Without the bone, blood goes above this transform at 70% of the owner's
                        // height; a height of 2 gives 1.4.
                        worldPos = worldPos + new Vector3(0, this.m_owner.Height * 0.7f, 0);
                    }
                    else
                    {
                        worldPos = bloodBone.transform.position;
                    }
                }
            }

            EffectAttachInfo attachInfo = new EffectAttachInfo(bloodEffect);
            attachInfo.SetWorldCoordTransform(worldPos, this.transform.rotation);
            // The attacker's transform is passed only when Util.IsNull reports that the attacker
            // is present.
            attachInfo.OtherTransform = Util.IsNull(attacker) ? null : attacker.Transform;
            // Blood is always detached, so it stays where it spawned instead of following the
            // owner.
            attachInfo.Dettach = true;

            this.m_owner.AttachEffect(attachInfo);
        }

        /// <summary>
        /// An entry edited in the inspector for one effect on one animation. Name and Important are
        /// hidden there, and When shows only the bone field that matches Dettach, as CreateEffect
        /// reads it.
        /// </summary>
        [System.Serializable]
        public class Item
        {
            [HideInInspector]
            public string Name;

            public string Animation;

            public GameObject Effect;

            [AssetBundlePath(typeof(GameObject))]
            public string EffectPath;

            public Vector3 Offset;

            public float Delay;

            public bool KillOnEnd;

            public bool Dettach;

            public bool WorldCoord;

            [HideInInspector]
            public bool Important;

            [When("Dettach", false)]
            public string AttachBoneName;

            [When("Dettach", true)]
            public string StartBoneName;

            public bool IgnoreScale;

            public Vector3 RotateOffset = Vector3.zero;

            public Item(string animation, GameObject effect, string effectPath, bool dettach, bool important, bool ignoreScale)
            {
                this.Animation = animation;
                this.Effect = effect;
                this.EffectPath = effectPath;
                this.Dettach = dettach;
                this.Important = important;
                this.IgnoreScale = ignoreScale;
            }
        }

        /// <summary>
        /// Per-Play state for one Item: the time since Play, and the effect handle once spawned,
        /// which stays null until then.
        /// </summary>
        private class ItemInstance
        {
            public ItemInstance(Item item)
            {
                this.Item = item;
            }

            public Item Item { get; private set; }

            public IEffectHandle EffectHandle { get; set; }

            public float ElapsedTime { get; set; }

            public void Destroy()
            {
                if (this.EffectHandle != null)
                {
                    this.EffectHandle.Destroy(false);
                    this.EffectHandle = null;
                }
            }

            public void Hide(bool hide)
            {
                if (this.EffectHandle != null)
                {
                    this.EffectHandle.Hide(hide);
                }
            }
        }
    }

}
