/*
 * Keeps a set of prioritized cover materials for one owner object and shows only the
 * highest-priority one. It does this by cloning the owner's skinned mesh renderers under a
 * separate effect object and giving the clones that material. Attach registers an entry under a
 * new Handle and returns a wrapper whose Destroy removes the entry and whose SetAlpha forwards
 * alpha changes. Every addition or removal calls RefreshCoverMaterial, which tears down the
 * previous clones and their material instances before rebuilding from the current winner. Alpha
 * changes reach the materials only when they come from the handle that is currently shown.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Engine
{
    public class CoverMaterialDriver
    {
        private readonly GameObject m_owner;
        private GameObject m_coverEffectGameObject;
        /// <summary>
        /// Key of the entry currently rendered; RefreshCoverMaterial overwrites it on every
        /// rebuild, so it never points at a removed entry.
        /// </summary>
        private Handle m_highestPriorityHandle = Handle.Invalid;
        private readonly Dictionary<Handle, PriorityCover> m_coverMaterials = new Dictionary<Handle, PriorityCover>();
        /// <summary>
        /// Material instances read back from the cloned renderers; DisableCoverEffect destroys
        /// them, and SetAlpha edits them.
        /// </summary>
        private readonly List<Material> m_materials = new List<Material>();

        /// <summary>
        /// When HasTarget is set, only renderers carrying a CoverMaterialTarget whose m_targetIndex
        /// equals TargetIndex are cloned; otherwise every skinned mesh renderer under the owner is
        /// cloned.
        /// </summary>
        private class PriorityCover
        {
            public readonly Material CoverMaterial;
            public readonly int Priority;
            public readonly bool HasTarget;
            public readonly int TargetIndex;

            public PriorityCover(Material coverMaterial, int priority, bool hasTarget, int targetIndex)
            {
                CoverMaterial = coverMaterial;
                Priority = priority;
                HasTarget = hasTarget;
                TargetIndex = targetIndex;
            }
        }

        /// <summary>
        /// After Destroy the raw handle is nulled, so a repeated Destroy or a later SetAlpha on the
        /// same wrapper does nothing.
        /// </summary>
        private class CoverMaterialHandle : ICoverMaterialHandle
        {
            private Handle m_rawHandle;
            private readonly CoverMaterialDriver m_driver;

            public CoverMaterialHandle(Handle rawHandle, CoverMaterialDriver driver)
            {
                m_rawHandle = rawHandle;
                m_driver = driver;
            }

            public void Destroy()
            {
                if (m_rawHandle == null)
                {
                    return;
                }
                m_driver.RemoveHandle(m_rawHandle);
                m_rawHandle = null;
            }

            public void SetAlpha(float alpha, bool cutOff)
            {      if (m_rawHandle == null)
                {
                    return;
                }
                m_driver.SetAlpha(m_rawHandle, alpha, cutOff);
            }
        }

        public CoverMaterialDriver(GameObject owner)
        {
            m_owner = owner;
        }

        /// <summary>
        /// Returns null for a null material, so callers must check the result before using it. Each
        /// successful call rebuilds the effect at once, which may replace the clones currently
        /// shown.
        /// </summary>
        public ICoverMaterialHandle Attach(Material coverMaterial, int priority, bool hasTarget, int targetIndex)
        {
            if (coverMaterial == null)
            {
                return null;
            }

            var pc = new PriorityCover(coverMaterial, priority, hasTarget, targetIndex);
            var handle = new Handle();
            m_coverMaterials.Add(handle, pc);

            var cmh = new CoverMaterialHandle(handle, this);

            RefreshCoverMaterial();

            return cmh;
        }

        private void RefreshCoverMaterial()
        {
            // DisableCoverEffect returns early when no effect object exists; the next line
            // overwrites the shown handle either way.
            DisableCoverEffect();
            m_highestPriorityHandle = GetHighestPriorityHandle();
            PriorityCover bestCover = null;
            if (m_highestPriorityHandle != Handle.Invalid)
            {
                bestCover = m_coverMaterials[m_highestPriorityHandle];
            }
            else
            {
                // With no entries left, nothing is rebuilt and the cover effect stays off.
                return;
            }

            Material targetMaterial = bestCover.CoverMaterial;
            // The root object is not parented to the owner; the clones hang under it so that one
            // Destroy removes them all.
            m_coverEffectGameObject = new GameObject("CoverEff_" + m_owner.name);
            var smrs = m_owner.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            foreach (SkinnedMeshRenderer smr in smrs)
            {
                if (bestCover.HasTarget)
                {
                    var target = smr.gameObject.GetComponent<CoverMaterialTarget>();
                    // With a target index requested, a renderer that has no CoverMaterialTarget
                    // component, or has a different index, is skipped.
                    if(target == null || target.m_targetIndex != bestCover.TargetIndex)
                    {
                        continue;
                    }
                }
                    


                // The clone is forced enabled, so the effect shows even when the source renderer
                // is disabled.
                SkinnedMeshRenderer copySmr = GameObject.Instantiate(smr);
                copySmr.enabled = true;
                copySmr.material = targetMaterial;
                copySmr.transform.parent = m_coverEffectGameObject.transform;
                // The material read back from the clone is recorded so it can be destroyed on
                // teardown and adjusted by SetAlpha.
                m_materials.Add(copySmr.material);
            }
        }

        /// <summary>
        /// Scans for the strictly greatest priority, so on a tie the entry met first in dictionary
        /// enumeration wins; with priorities 1, 5 and 5, whichever 5 enumerates first is chosen.
        /// Because the comparison starts at int.MinValue and uses less-than, an entry whose
        /// priority is int.MinValue is never chosen.
        /// </summary>
        private Handle GetHighestPriorityHandle()
        {
            if (m_coverMaterials.Count == 0)
            {
                return Handle.Invalid;
            }

            var returnHandle = Handle.Invalid;
            int highestPriority = int.MinValue;
            foreach (var kv in m_coverMaterials)
            {
                var pc = kv.Value;
                if (highestPriority < pc.Priority)
                {
                    highestPriority = pc.Priority;
                    returnHandle = kv.Key;
                }
            }

            return returnHandle;
        }

        /// <summary>
        /// Public and callable on its own; registered entries stay, and the next Attach or removal
        /// rebuilds the effect.
        /// </summary>
        public void DisableCoverEffect()
        {
            if (m_coverEffectGameObject == null)
            {
                return;
            }

            GameObject.Destroy(m_coverEffectGameObject);
            m_coverEffectGameObject = null;
            m_highestPriorityHandle = Handle.Invalid;
            for (int i = 0; i < m_materials.Count; i++)
            {
                GameObject.Destroy(m_materials[i]);
            }
            m_materials.Clear();
        }

        /// <summary>
        /// With cutOff set, the cutoff range receives 1 - alpha (alpha 0.25 writes 0.75); otherwise
        /// alpha goes straight to the control-alpha property on every cloned material.
        /// </summary>
        private void SetAlpha(Handle handle, float alpha, bool cutOff)
        {
            if (m_coverEffectGameObject == null)
            {
                return;
            }

            // Calls from a handle that is not shown are dropped rather than stored, so the value
            // is not reapplied if that handle later becomes the shown one.
            if (m_highestPriorityHandle != handle)
            {
                return;
            }

            for (int i = 0; i < m_materials.Count; i++)
            {
                if (cutOff)
                {
                    m_materials[i].SetFloat(ShaderProperties.CutOffRangeProperty, 1f - alpha);
                }
                else
                {
                    m_materials[i].SetFloat(ShaderProperties.ControlAlphaProperty, alpha);
                }
            }
        }

        private void RemoveHandle(Handle handle)
        {
            m_coverMaterials.Remove(handle);
            RefreshCoverMaterial();
        }
    
        /// <summary>
        /// Existing wrappers still hold their handles; their later Destroy removes a key that is
        /// already gone and triggers one more refresh.
        /// </summary>
        public void ClearAll()
        {
            m_coverMaterials.Clear();
            RefreshCoverMaterial();
        }
    }
}
