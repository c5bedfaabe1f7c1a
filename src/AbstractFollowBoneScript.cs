/*
 * Keeps this game object pinned to a named bone of an owner after Link, placing it again every
 * LateUpdate from stored offsets relative to that bone. Link looks up the bone by FollowBoneName
 * and falls back to the owner transform itself; Unlink stops the following. The snap position,
 * rotation and scale fields are only read here; subclasses write them.
 */
using UnityEngine;

public abstract class AbstractFollowBoneScript : AbstractEffectLinkScript
{
    protected Transform m_linkBone;
    protected Vector3 m_snapLocalPosition;
    protected Quaternion m_snapLocalRotation;
    protected Vector3 m_snapLocalScale;
    public bool m_rotationFollow = true;
    public bool m_scaleFollow = true;
    protected bool m_linked;
    float m_yOffset;

    public abstract string FollowBoneName
    {
        get;
    }

    /// <summary>
    /// The second transform is not used here.
    /// </summary>
    public override void Link(Transform ownerTransform, Transform otherTransform)
    {
        m_linked = true;
        m_linkBone = Util.FindTransform(ownerTransform, FollowBoneName);
        if (m_linkBone == null)
        {
            m_linkBone = ownerTransform;
        }
    }

    public override void Unlink()
    {
        m_linked = false;
        m_linkBone = null;
    }

    void LateUpdate()
    {
        if (! m_linked)
        {
            return;
        }

        if (m_linkBone == null)
        {
            return;
        }

        TransformGameObject();
    }

    protected virtual void TransformGameObject()
    {
        this.TransformGameObject(this.gameObject);
        this.TransformScale(gameObject);
    }

    protected void TransformGameObject(GameObject go)
    {
        // The snap position goes through the bone's full transform, scale included, and the Y
        // offset is then added in world space.
        go.transform.position = m_linkBone.TransformPoint(m_snapLocalPosition) + new Vector3(0, m_yOffset, 0);
        if (m_rotationFollow)
        {
            go.transform.rotation = m_linkBone.rotation * m_snapLocalRotation;
        }
        else
        {
            // Without rotation following, the snap rotation is used as a world rotation.
            go.transform.rotation = m_snapLocalRotation;
        }
    }

    void TransformScale(GameObject go)
    {
        if (m_scaleFollow)
        {
            // Multiplies each axis by the bone's local scale only: a snap scale of (1, 1, 1) on a
            // bone scaled (2, 1, 1) gives (2, 1, 1).
            go.transform.localScale = new Vector3(m_snapLocalScale.x * m_linkBone.localScale.x,
                                                  m_snapLocalScale.y * m_linkBone.localScale.y,
                                                  m_snapLocalScale.z * m_linkBone.localScale.z);
        }
        else
        {
            go.transform.localScale = m_snapLocalScale;
        }
    }

    /// <summary>
    /// Stored here and applied on the next LateUpdate while linked.
    /// </summary>
    public void SetYOffset(float yOffset)
    {
        m_yOffset = yOffset;
    }
}
