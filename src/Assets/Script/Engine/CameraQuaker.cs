/*
 * Produces a random camera shake offset each frame from a list of active quakes. Each Quake
 * overload adds an element either at once or, when there is a delay, after a coroutine on the
 * CameraScript waits. Process must run each frame with the unscaled delta time. It asks each
 * element for its current power per axis, keeps the largest value on each axis, scales a random
 * point in the unit sphere by it and drops finished elements. Offset holds the result until the
 * next Process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Engine
{
    public class CameraQuaker
    {
        /// <summary>
        /// Scales the random unit-sphere point, so power 1 moves an axis by at most 1.2.
        /// </summary>
        public const float PowerMultiply = 1.2f;

        /// <summary>
        /// One quake: full power while its quake time runs, then a fading phase while remaining
        /// interpolation time is positive; a freeze flag keeps it from adding power on that axis.
        /// </summary>
        private class Element
        {
            private readonly float m_quakePower;
            private readonly float m_interpolateTime;

            private float m_quakeTime;
            private float m_remainInterpolateTime;

            private readonly bool m_quakeFreezeX;
            private readonly bool m_quakeFreezeY;
            private readonly bool m_quakeFreezeZ;

            public Element(float quakeTime, float quakePower, float interpolateTime, bool quakeFreezeX, bool quakeFreezeY, bool quakeFreezeZ)
            {
                m_quakeTime = quakeTime;
                m_quakePower = quakePower;
                m_interpolateTime = interpolateTime;

                m_quakeFreezeX = quakeFreezeX;
                m_quakeFreezeY = quakeFreezeY;
                m_quakeFreezeZ = quakeFreezeZ;

                m_remainInterpolateTime = 0;
            }

            public void UpdatePowerMax(float unscaledDeltaTime, ref Vector3 powerMax)
            {
                float quakePower;
                if (m_quakeTime > 0)
                {
                    // The time is decremented after the check, so the frame that uses up the quake
                    // time still shakes at full power.
                    m_quakeTime -= unscaledDeltaTime;
                    quakePower = m_quakePower;
                }
                else if (m_remainInterpolateTime > 0)
                {
                    // The fade curve squares the ratio and halves it. For example, 0.5 s left of 1
                    // s gives 0.5 × 0.5 × 0.5 = 0.125, so power 4 becomes 0.5.
                    float ratio = m_remainInterpolateTime / m_interpolateTime;
                    ratio = ratio * ratio * 0.5f;

                    float powerResult = m_quakePower * ratio;
                    quakePower = powerResult;
                    m_remainInterpolateTime -= unscaledDeltaTime;
                }
                else
                {
                    quakePower = 0;
                }

                if (m_quakeFreezeX == false)
                {
                    // Uses Max rather than a sum, so overlapping quakes don't stack, and a frozen
                    // axis keeps whatever other elements give it.
                    powerMax.x = Mathf.Max(powerMax.x, quakePower);
                }
                if (m_quakeFreezeY == false)
                {
                    powerMax.y = Mathf.Max(powerMax.y, quakePower);
                }
                if (m_quakeFreezeZ == false)
                {
                    powerMax.z = Mathf.Max(powerMax.z, quakePower);
                }
            }

            public bool IsEnd
            {
                get { return m_quakeTime <= 0 && m_remainInterpolateTime <= 0; }
            }
        }

        private Vector3 m_offset;

        private readonly CameraScript m_cameraScript;
        private readonly List<Element> m_elements = new List<Element>();

        public CameraQuaker(CameraScript cameraScript)
        {
            m_cameraScript = cameraScript;
        }

        public Vector3 Offset { get { return m_offset; } }

        private void Quake(float time, float power, float delay, float interpolateTime, bool freezeX, bool freezeY, bool freezeZ)
        {
            // Delays up to 0.01 count as none. Longer ones wait with WaitForSeconds, which follows
            // scaled time, while the element then counts down with the unscaled delta.
            if (delay > 0.01f)
            {
                m_cameraScript.StartCoroutine(QuakeCoroutine(time, power, delay, interpolateTime, freezeX, freezeY, freezeZ));
            }
            else
            {
                var element = new Element(time, power, interpolateTime, freezeX, freezeY, freezeZ);
                m_elements.Add(element);
            }
        }

        private IEnumerator QuakeCoroutine(float time, float power, float delay, float interpolateTime, bool freezeX, bool freezeY, bool freezeZ)
        {
            yield return new WaitForSeconds(delay);
            
            var element = new Element(time, power, interpolateTime, freezeX, freezeY, freezeZ);
            m_elements.Add(element);
        }

        public void Process(float unscaledDeltaTime)
        {
            Vector3 powerMax = GetPowerMax(unscaledDeltaTime);
            m_offset = GetOffset(powerMax);

            // Removal runs after the offset is computed, so an element still counts in the frame
            // it ends.
            RemoveEndElement();
        }

        private Vector3 GetPowerMax(float unscaledDeltaTime)
        {
            Vector3 maxPower = Vector3.zero;
            for (int i = 0; i < m_elements.Count; ++i)
            {
                m_elements[i].UpdatePowerMax(unscaledDeltaTime, ref maxPower);
            }

            return maxPower;
        }

        private Vector3 GetOffset(Vector3 powerMax)
        {
            if (m_elements.Count > 0)
            {
                // A fresh random point each frame makes the jitter; each component lies within
                // [-1.2, 1.2] before the per-axis power is applied.
                Vector3 offset = UnityEngine.Random.insideUnitSphere * PowerMultiply;

                offset.x *= powerMax.x;
                offset.y *= powerMax.y;
                offset.z *= powerMax.z;

                return offset;
            }
            else
            {
                // No elements means no shake, and no random value is drawn.
                return Vector3.zero;
            }
        }

        private void RemoveEndElement()
        {
            int i = 0;
            // The index advances only when nothing was removed, because RemoveAt shifts the next
            // element into slot i.
            while (i < m_elements.Count)
            {
                var element = m_elements[i];
                if (element.IsEnd)
                {
                    m_elements.RemoveAt(i);
                }
                else
                {
                    ++i;
                }
            }
        }

        public void Quake(CreatureType creatureType)
        {
            // regular monster attack can't use this code, If regular case is occurred, you must implement new quake function that receive attack data.

            var quakeTable = Engine.Instance.DataManager.BasicCameraQuake;
            // The semi-boss test comes before the general boss test, so a semi-boss gets its own
            // table even if IsBoss also matches it.
            if (creatureType == CreatureType.SemiBossMonster)
            {
                quakeTable = Engine.Instance.DataManager.CameraQuakeWithSemiboss;
            }
            else if (CreatureTypeHelper.IsBoss(creatureType))
            {
                quakeTable = Engine.Instance.DataManager.CameraQuakeWithBoss;
            }

            // X and Y are frozen, so these shakes move only on Z, with no delay and no fade.
            Quake(quakeTable.MaintainTime, quakeTable.Power, 0, 0, true, true, false);
        }

        public void Quake(AttackTable.CameraQuake cameraQuake)
        {
            Quake(cameraQuake.MaintainTime, cameraQuake.Power, cameraQuake.Delay, cameraQuake.InterpolateTime,
                cameraQuake.FreezeX, cameraQuake.FreezeY, cameraQuake.FreezeZ);
        }

        public void Quake(float maintainTime, float power)
        {
            // Same freezes as the creature-type overload: Z-only shake with no delay or fade.
            Quake(maintainTime, power, 0, 0, true, true, false);
        }
    }
}
