/*
 * Draws a textured strip between two linked transforms. It builds a unit-length quad once, then
 * each late update places, rotates and stretches this object so the quad runs from the other end
 * to this end. Link resolves each end to a named bone or its owner and records the starting
 * positions, which pinned ends keep. LateUpdate does nothing before Link or after Unlink.
 */
using System;
using UnityEngine;
using Assets.Script.Engine;

public class ChainLightningScript : AbstractEffectLinkScript
{
    void Awake()
    {
        MeshFilter mf = gameObject.AddComponent<MeshFilter>();
        MeshRenderer mr = gameObject.AddComponent<MeshRenderer>();
        mr.material = m_material;

        m_mesh = new Mesh();
        m_mesh.MarkDynamic();
        m_mesh.name = this.name + "_ChainLightningMesh";
        mf.mesh = m_mesh;
        m_mesh.Clear();
        // The quad is m_width wide on local X and spans Z from 0 to 1, so a Z scale equal to the
        // distance makes it reach the far end exactly.
        m_mesh.vertices = new Vector3[]
        {
            new Vector3(-m_width *0.5f, 0, 0),
            new Vector3(m_width *0.5f, 0, 0),
            new Vector3(-m_width *0.5f, 0, 1),
            new Vector3(m_width *0.5f, 0, 1)
        };
        //! 버텍스 칼라는 속도 높은 카메라 모션블러 적용위해 사용
        m_mesh.colors = new Color[]
        {
            Color.white,
            Color.white,
            Color.white,
            Color.white
        };
        // U runs along the strip's length and V across its width; UpdateUV later widens U for
        // tiling.
        m_mesh.uv = new Vector2[]
        {
            new Vector2(0, 0),
            new Vector2(0, 1),
            new Vector2(1, 0),
            new Vector2(1, 1)
        };
        int[] m_triangles = new int[]
        {
            0, 1, 2,
            2, 1, 3
        };
        m_mesh.SetIndices(m_triangles, MeshTopology.Triangles, 0);
    }

    void OnDestroy()
    {
        // The mesh was created in Awake with new Mesh, so it is destroyed here together with this
        // component.
        Destroy(m_mesh);
        m_mesh = null;
    }

    void LateUpdate()
    {
        if (!m_linked)
        {
            return;
        }

        Vector3 thisPos = GetThisPos();
        Vector3 otherPos = GetOtherPos();

        // The vector points from the other end to this end, and the object sits at the other end,
        // so local +Z leads toward this end.
        Vector3 dir = thisPos - otherPos;
        Quaternion dirRot = GetDirRot(dir);

        Vector3 scale = GetScale(dir);

        if (!m_stretching)
        {
            float dist = scale.z;
            // For example, a 6-unit strip with m_repeatLength 2 gives u = 3, so the texture
            // repeats three times along it.
            float u = dist / m_repeatLength;

            UpdateUV(u);
        }

        transform.position = otherPos;
        transform.rotation = dirRot;

        // Dividing by the parent's lossyScale cancels parent scaling so the world length still
        // equals the distance; a parent Z scale of 2 halves the local Z.
        if (transform.parent != null)
        {
            scale.x /= transform.parent.lossyScale.x;
            scale.y /= transform.parent.lossyScale.y;
            scale.z /= transform.parent.lossyScale.z;
        }

        transform.localScale = scale;
    }

    void UpdateUV(float uvRepeatCount)
    {
        m_mesh.uv = new Vector2[]
        {
            new Vector2(0, 0),
            new Vector2(0, 1),
            new Vector2(uvRepeatCount, 0),
            new Vector2(uvRepeatCount, 1)
        };
    }

    Quaternion GetDirRot(Vector3 dir)
    {
        // Builds a basis with Z along dir, X perpendicular to world up and Y completing it, then
        // turns that matrix into a rotation.
        dir.Normalize();

        Vector3 xDir = Vector3.Cross(Vector3.up, dir);
        xDir.Normalize();

        Vector3 yDir = Vector3.Cross(dir, xDir);

        Matrix4x4 viewMatrix = Matrix4x4.identity;
        viewMatrix.SetColumn(0, xDir);
        viewMatrix.SetColumn(1, yDir);
        viewMatrix.SetColumn(2, dir);

        return CommonMath.QuaternionFromMatrix(viewMatrix);
    }

    /// <summary>
    /// Returns Camera.main if present, otherwise the first camera tagged PvpCamera or MainCamera,
    /// otherwise null.
    /// </summary>
    Camera GetCamera()
    {
        if (Camera.main != null)
        {
            return Camera.main;
        }

        for (int i = 0; i < Camera.allCamerasCount; ++i)
        {
            if (Camera.allCameras[i].CompareTag("PvpCamera") || Camera.allCameras[i].CompareTag("MainCamera"))
            {
                return Camera.allCameras[i];
            }
        }

        return null;
    }

    Vector3 GetScale(Vector3 dir)
    {
        return new Vector3(1, 1, dir.magnitude);
    }

    public override void Link(Transform thisTransformOwner, Transform otherTransformOwner)
    {
        m_linked = true;

        //! SEARCH BONE
        m_thisTransform = Util.FindTransform(thisTransformOwner, m_thisBoneName);

        if (m_thisTransform == null)
        {
            m_thisTransform = thisTransformOwner;
        }

        if (otherTransformOwner == null)
        {
            otherTransformOwner = thisTransformOwner;
        }

        m_otherTransform = null;
        // The other bone is searched only when a name is set; otherwise the other owner itself is
        // used.
        if (!String.IsNullOrEmpty(m_otherBoneName))
        {
            m_otherTransform = Util.FindTransform(otherTransformOwner, m_otherBoneName);
        }

        if (m_otherTransform == null)
        {
            m_otherTransform = otherTransformOwner;
        }

        //! 연결 초기 구성
        m_thisPosition = GetPos(false, m_thisTransform, m_thisPosition, m_thisOffset);
        m_otherPosition = GetPos(false, m_otherTransform, m_otherPosition, m_otherOffset);
    }

    public override void Unlink()
    {
        m_linked = false;

        m_thisTransform = null;
        m_otherTransform = null;
    }

    Vector3 GetThisPos()
    {
        m_thisPosition = GetPos(m_pinThisTransform, m_thisTransform, m_thisPosition, m_thisOffset);
        return m_thisPosition;
    }

    Vector3 GetOtherPos()
    {
        m_otherPosition = GetPos(m_pinOtherTransform, m_otherTransform, m_otherPosition, m_otherOffset);
        return m_otherPosition;
    }

    /// <summary>
    /// Pinned ends, or ends whose transform is null, keep their last position; otherwise the offset
    /// is taken in the transform's local space.
    /// </summary>
    Vector3 GetPos(bool pinTranfrom, Transform t, Vector3 oldPos, Vector3 offset)
    {
        if (pinTranfrom || t == null)
        {
            return oldPos;
        }

        return t.TransformPoint(offset);
    }

    public Material m_material;
    public float m_width;
    public bool m_stretching;
    [When("m_stretching", false)]
    public float m_repeatLength;  //! for tile of uv
    public bool m_pinThisTransform = false;
    public bool m_pinOtherTransform = false;
    public string m_thisBoneName;
    public string m_otherBoneName;
    public Vector3 m_thisOffset;
    public Vector3 m_otherOffset;
    Vector3 m_thisPosition;
    Vector3 m_otherPosition;
    Transform m_thisTransform;
    Transform m_otherTransform;
    bool m_linked;
    Mesh m_mesh;
}
