/*
 * Runs buff events on a creature's init and death. Each event picks one random buff from its list
 * and can attach the visual effect right away to every matching living target. After the
 * configured delay, it applies the buff through BuffApplyer. The effect is attached whether or not
 * the owner is under local control, but the buff itself is applied only under local control.
 */
using Assets.Script.Engine.Effect;
using UnityEngine;

namespace Assets.Script.Engine
{
    public class CreatureBuffEventScript : MonoBehaviour
    {
        public GameObject BuffEffectPrefab;

        public bool IsInitBuffEffectOn;
        public bool IsDieBuffEffectOn;

        public float InitBuffDelay;
        public float DieBuffDelay;

        public AttackTable.BuffInfo[] InitBuffInfos;
        public AttackTable.BuffInfo[] DieBuffInfos;

        /// <summary>
        /// Random.Range with integer bounds excludes the upper one, so any index from 0 to Length -
        /// 1 can be picked; an empty list yields null.
        /// </summary>
        private AttackTable.BuffInfo GetRandomBuff(AttackTable.BuffInfo[] buffs)
        {
            if (buffs.Length == 0)
            {
                return null;
            }

            return buffs[Random.Range(0, buffs.Length)];
        }

        public void OnInit(CreatureScript owner)
        {
            AttackTable.BuffInfo initBuff = GetRandomBuff(InitBuffInfos);

            if (IsInitBuffEffectOn && initBuff != null)
            {
                AttachBuffEffectToTarget(initBuff.m_buffTargetMask, owner);
            }

            // The coroutine starts even for a null buff; GiveBuff then returns without doing
            // anything.
            StartCoroutine(WaitAndGiveBuff(InitBuffDelay, initBuff, owner));
        }

        public void OnDie(CreatureScript owner)
        {
            AttackTable.BuffInfo dieBuff = GetRandomBuff(DieBuffInfos);

            if (IsDieBuffEffectOn && dieBuff != null)
            {
                AttachBuffEffectToTarget(dieBuff.m_buffTargetMask, owner);
            }

            StartCoroutine(WaitAndGiveBuff(DieBuffDelay, dieBuff, owner));
        }

        private System.Collections.IEnumerator WaitAndGiveBuff(float delay, AttackTable.BuffInfo buff, CreatureScript owner)
        {
            // With no positive delay there is no yield, so the buff is applied inside the
            // StartCoroutine call itself.
            if(delay > 0f)
            {
                yield return new WaitForSeconds(delay);
            }
            GiveBuff(buff, owner);
        }

        private void GiveBuff(AttackTable.BuffInfo buff, CreatureScript owner)
        {
            if (buff == null)
            {
                return;
            }

            //버프는 캐릭터를 가진 클라이언트에서 호스트에게만 내려준다.
            if (!owner.IsUnderMyControl)
            {
                return;
            }

            // ApplyFrom is bracketed by CombinateStart and CombinateEnd; keep the three calls
            // together and in this order.
            BuffApplyer.CombinateStart();
            BuffApplyer.ApplyFrom(new BuffTypeID(buff.m_buffTypeID), buff.m_buffLevelPerTT, buff.m_buffProbabilityPerTT, buff.m_buffTarget , buff.m_buffTargetMask, buff.m_buffRange, owner, 0, false);
            BuffApplyer.CombinateEnd();
        }

        private void AttachBuffEffectToTarget(BuffTargetMask mask, CreatureScript owner)
        {
            // Skips null and dead targets and any whose creature type the mask excludes.
            foreach (var target in Engine.Instance.CreatureRepository.Targets)
            {
                if (Util.IsNull(target))
                {
                    continue;
                }

                if (!CreatureTypeHelper.IsTarget(target.CreatureType, mask))
                {
                    continue;
                }

                if (target.IsDead)
                {
                    continue;
                }
                
                AttachBuffEffect(target, owner);
            }
        }

        private void AttachBuffEffect(CreatureScript target, CreatureScript owner)
        {
            // The owner's transform is passed as OtherTransform, and the effect goes onto the
            // target.
            var effectAttachInfo = new EffectAttachInfo(BuffEffectPrefab);
            effectAttachInfo.Dettach = true;
            effectAttachInfo.Important = true;
            effectAttachInfo.OtherTransform = owner.Transform;

            effectAttachInfo.Important = true;

            target.AttachEffect(effectAttachInfo);
        }

        /// <summary>
        /// Stops any pending delayed buff so it is not applied after this component is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            StopAllCoroutines();
        }
    }
}
