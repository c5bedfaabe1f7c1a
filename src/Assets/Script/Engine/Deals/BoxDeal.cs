/*
 * A one-shot area deal. It moves to an offset, builds a child trigger box as a safe zone and
 * spawns an explosion effect. CanHit rejects any target whose position lies strictly inside that
 * box. FixedUpdate only sets a flag on its first call, and on the second it fires the destroy deal
 * and destroys the object, so the deal lives for two fixed steps. OnHit itself does nothing.
 */
using Assets.Script.Engine.Effect;
using UnityEngine;

namespace Assets.Script.Engine.Deals
{
    public class BoxDeal : IDeal
    {
        private DealDefineScript m_script;

        private BoxCollider m_safeZone;

        private bool m_destroy;

        public BoxDeal(DealDefineScript script, GameObject explosionEffect, 
            Vector3 offset, Vector3 safeZoneOffset, Vector3 safeZoneSize)
        {
            m_script = script;

            m_script.transform.position = m_script.transform.TransformPoint(offset);
            BoxCollider safeZone = CreateSafeBox(safeZoneOffset, safeZoneSize);
            
            CreateEffect(explosionEffect);
        }

        private BoxCollider CreateSafeBox(Vector3 safeZoneOffset, Vector3 safeZoneSize)
        {
            // The child uses identity rotation and unit local scale, so the box size is taken
            // relative to the deal's own transform.
            GameObject safeZone = new GameObject("SafeZone");

            safeZone.transform.parent = m_script.transform;

            safeZone.transform.localPosition = safeZoneOffset;
            safeZone.transform.localRotation = Quaternion.identity;
            safeZone.transform.localScale = Vector3.one;

            BoxCollider col = safeZone.AddComponent<BoxCollider>();
            col.size = safeZoneSize;
            col.isTrigger = true;

            m_safeZone = col;

            return col;
        }

        private void CreateEffect(GameObject effect)
        {
            if (effect == null)
                return;

            var effectInfo = new EffectAttachInfo(effect);
            effectInfo.SetWorldCoordTransform(m_script.transform.position, m_script.transform.rotation);
            // Marks the explosion effect as Important, unlike the effects of the other deals.
            effectInfo.Important = true;

            m_script.Attacker.AttachEffect(effectInfo);
        }

        public void FixedUpdate()
        {
            // The first call only arms the flag, giving triggers one fixed step to register hits
            // before destruction.
            if (m_destroy)
            {
                m_script.FireDestroyDeal();
                m_script.DestroyGameObject();

                return;
            }

            m_destroy = true;
        }

        public void LateUpdate()
        {
            
        }

        public void OnHit(CreatureScript target, out DealResultOnHitWithDistance dealResultOnHit)
        {
            dealResultOnHit = null;
        }

        public void OnAvoid(CreatureScript target)
        {
           
        }

        public bool CanHitOnTriggerStay
        {
            // False, so a target is checked only when it first enters, not while it stays.
            get { return false; }
        }

        /// <summary>
        /// The test uses world axes around the child's position with half of size on each side. A
        /// point exactly on a face counts as outside and can be hit. Example: x 0 and size 4
        /// exclude only x strictly between -2 and 2.
        /// </summary>
        public bool CanHit(CreatureScript target)
        {
            var pos = m_safeZone.transform.position;
            var size = m_safeZone.size;

            if (target.Transform.position.x > pos.x - size.x / 2f)
            {
                if (target.Transform.position.x < pos.x + size.x / 2f)
                {
                    if (target.Transform.position.y > pos.y - size.y / 2f)
                    {
                        if (target.Transform.position.y < pos.y + size.y / 2f)
                        {
                            if (target.Transform.position.z > pos.z - size.z / 2f)
                            {
                                if (target.Transform.position.z < pos.z + size.z / 2f)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        public bool IsLongRange
        {
            get { return true; }
        }

        public bool CanDamage()
        {
            return true;
        }
        public void Update()
        {
            
        }

        public void OnDestroy()
        {
           
        }

        public void ModifyDealSize()
        {
            
        }

    }
}
