/*
 * Spawns pooled copies of a prefab around this object at a fixed interval, scattered in a point,
 * sphere, box or cylinder volume with random rotation and scale. Each frame Update first ages
 * existing instances and returns expired ones to the pool, then spawns the instances due this
 * frame until the emit time passes. Instances are placed in world space from the emitter's current
 * transform and are not parented, so they stay where they are when the emitter moves. Disabling
 * returns every tracked instance to the pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Engine;

public class EffectEmiter : MonoBehaviour
{
    public enum EmitVolumeType
    {
        Point, Sphere, Box, Cylinder
    }
    [Serializable]
    public struct EmitVolumeSphere
    {
        public float m_radius;
    }
    [Serializable]
    public struct EmitVolumeBox
    {
        public Vector3 m_size;
        public Vector3 HalfSize { get { return m_size * 0.5f; } }
    }
    [Serializable]
    public struct EmitVolumeCylinder
    {
        public float m_radius;
        public float m_height;
        public float HalfHeight { get { return m_height * 0.5f; } }
    }

    /// <summary>
    /// Tracks one spawned instance and its age, and returns it to the pool when told.
    /// </summary>
    class InstanceElement
    {
        float m_elapsedTime;
        GameObject m_instance;

        public InstanceElement(GameObject prefab, Transform parent, Vector3 pos, Quaternion rot, float scale)
        {
            m_instance = GameObjectPool.Instantiate(prefab, false);

            if (m_instance != null)
            {
                // not use parent for fresh local coordinate of emitter own
                if (parent != null)
                {
                    // Position, scale and rotation are composed from the emitter's transform by
                    // hand: an offset of (0,0,1) on an emitter scaled 2 and facing +X lands 2
                    // units along world +X from the emitter.
                    m_instance.transform.position = parent.transform.TransformPoint(pos);
                    m_instance.transform.localScale = parent.lossyScale * scale;
                    m_instance.transform.rotation = parent.transform.rotation * rot;
                }
                else
                {
                    // Without an emitter transform the values are used directly as world position,
                    // uniform scale and rotation.
                    m_instance.transform.position = pos;
                    m_instance.transform.localScale = new Vector3(scale, scale, scale);
                    m_instance.transform.rotation = rot;
                }
                
            }
        }

        public void Update(float deltaTime)
        {
            m_elapsedTime += deltaTime;
        }

        public bool IsTimeToDie(float lifeTime)
        {
            // A missing instance, whether never obtained or already gone, counts as expired so its
            // entry is dropped.
            if (m_instance == null)
            {
                return true;
            }

            // zero life time == infinite death, power through "m_emitTime" parameter
            if (lifeTime <= 0.0f)
            {
                return false;
            }

            return m_elapsedTime >= lifeTime;
        }

        public void Destroy()
        {
            if (m_instance != null)
            {
                GameObjectPool.Destroy(m_instance);
                m_instance = null;
            }
        }
    }
    public float m_emitTime;            //0: infinite
    public float m_emitInstanceLifeTime; //0: infinite
    public float m_emitInterval = 0.5f;
    public int m_emitCount = 1;
    public GameObject m_emitPrefab;
    public Vector3 m_positionOffset = Vector3.zero;
    public Vector3 m_randomRotateMin = Vector3.zero;
    public Vector3 m_randomRotateMax = Vector3.zero;
    public float m_randomScaleMin = 1.0f;
    public float m_randomScaleMax = 1.0f;
    public EmitVolumeType m_volumeType;
    [When("m_volumeType", (int)EmitVolumeType.Sphere)]
    public EmitVolumeSphere m_volumeSphere;
    [When("m_volumeType", (int)EmitVolumeType.Box)]
    public EmitVolumeBox m_volumeBox;
    [When("m_volumeType", (int)EmitVolumeType.Cylinder)]
    public EmitVolumeCylinder m_volumeCylinder;

    float m_elapsedEmitTime;
    /// <summary>
    /// A linked list lets expired entries be removed in place while the list is walked.
    /// </summary>
    readonly LinkedList<InstanceElement> m_elements = new LinkedList<InstanceElement>();

    #region life cycle
    void OnDisable()
    {
        foreach (InstanceElement e in m_elements)
        {
            e.Destroy();
        }
        // m_elapsedEmitTime is not reset here, so a re-enabled emitter resumes its emit-time
        // count.
        m_elements.Clear();
    }

    void Update()
    {
        if (m_emitPrefab == null)
        {
            return;
        }

        UpdateElements();
        UpdateCreateElement();
    }

    void UpdateElements()
    {
        LinkedListNode<InstanceElement> node = m_elements.First;
        LinkedListNode<InstanceElement> next;
        while (node != null)
        {
            // Next is read before Remove, because a removed node no longer links to the rest of
            // the list.
            next = node.Next;
            InstanceElement e = node.Value;

            e.Update(DeltaTime);

            if (e.IsTimeToDie(m_emitInstanceLifeTime))
            {
                //emitter remove is responsibility of instance component scripts
                e.Destroy();
                m_elements.Remove(node);
            }

            node = next;
        }
    }

    void UpdateCreateElement()
    {
        // A zero or negative emit time never stops spawning; existing instances keep aging either
        // way.
        if (m_emitTime > 0 && m_elapsedEmitTime > m_emitTime)
        {
            return;
        }

        // The leftover time within the current interval plus this frame's time decides how many
        // whole intervals complete now: if Modf yields 0.2 for elapsed 1.2 and interval 0.5, a 0.4
        // frame gives 0.6, which is one interval, so m_emitCount instances spawn.
        float remainElapsedTimeForNextEmit = CommonMath.Modf(m_elapsedEmitTime, m_emitInterval);
        float emitTargetElapsedTime = remainElapsedTimeForNextEmit + Time.deltaTime;
        int emitTargetCount = Mathf.FloorToInt(emitTargetElapsedTime / m_emitInterval) * m_emitCount;
        for (int i = 0; i < emitTargetCount; ++i)
        {
            Vector3 randPos = GetRandomPosition();
            Quaternion randRot = GetRandomRotation();
            float randScale = GetRandomScale();

            InstanceElement e = new InstanceElement(m_emitPrefab, gameObject.transform, randPos, randRot, randScale);

            m_elements.AddLast(e);
        }

        m_elapsedEmitTime += DeltaTime;
    }
    #endregion

    #region GetRandomSomething Methods
    Vector3 GetRandomPosition()
    {
        Vector3 position = Vector3.zero;

        switch (m_volumeType)
        {
            case EmitVolumeType.Sphere:
                {
                    //! Random select center direction
                    float phi1 = UnityEngine.Random.Range(0f, 360f);
                    float phi2 = UnityEngine.Random.Range(0f, 360f);
                    // Two random Euler angles turn forward into a random direction, which is then
                    // scaled by a random distance up to the radius.
                    Quaternion randomRotation = Quaternion.Euler(phi1, phi2, 0);
                    Vector3 middleShotDirection = randomRotation * Vector3.forward;

                    //! Random Distance == Radius
                    float randomRadius = UnityEngine.Random.Range(0, m_volumeSphere.m_radius);

                    //! Select Final Position
                    position = middleShotDirection * randomRadius;
                }
                break;

            case EmitVolumeType.Box:
                {
                    // For a box of size (2,4,6) the range is (-1,-2,-3) to (1,2,3).
                    position = CommonMath.RandomRange(-m_volumeBox.HalfSize, m_volumeBox.HalfSize);
                }
                break;

            // Height is centred on the emitter, and the point is spread around the Y axis at a
            // random angle and radius.
            case EmitVolumeType.Cylinder:
                {
                    //! center select
                    float randomHeight = UnityEngine.Random.Range(-m_volumeCylinder.HalfHeight, m_volumeCylinder.HalfHeight);
                    float randomRadius = UnityEngine.Random.Range(0, m_volumeCylinder.m_radius);
                    float randomPhi = UnityEngine.Random.Range(0f, 360f);

                    //! Select Final Position
                    Quaternion randomRotation = Quaternion.Euler(0, randomPhi, 0);
                    Vector3 middleShotDirection = randomRotation * Vector3.forward;

                    position = middleShotDirection * randomRadius;
                    position.y += randomHeight;
                }
                break;
        }

        // The offset is added after sampling, so it shifts the whole volume in the emitter's local
        // space.
        return position + m_positionOffset;
    }

    Quaternion GetRandomRotation()
    {
        // Equal min and max vectors give a fixed rotation, which is zero by default.
        return Quaternion.Euler(CommonMath.RandomRange(m_randomRotateMin, m_randomRotateMax));
    }

    float GetRandomScale()
    {
        return UnityEngine.Random.Range(m_randomScaleMin, m_randomScaleMax);
    }
    #endregion

    #region Helpers
    private float DeltaTime
    {
        get { return Time.deltaTime; }
    }
    #endregion
}
