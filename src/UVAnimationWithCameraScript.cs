/*
 * Scrolls a texture as the camera moves, plus a constant drift, and keeps the object turned with
 * the camera. Each LateUpdate projects the camera's movement onto the object's left and back axes
 * and scales it by the repeat unit. It then adds speed times delta time and wraps the offset into
 * 0–1 before setting it on the material. Finally, the rotation becomes the camera rotation applied
 * on top of the rotation captured in Awake.
 */
using UnityEngine;
using Assets.Script.Engine;

public class UVAnimationWithCameraScript : MonoBehaviour
{
    public UnityEngine.Vector2 m_speed;
    public UnityEngine.Vector2 m_uvRepeatUnit = UnityEngine.Vector2.one;
    public UVAnimatorUtil.TargetTexture m_targetTexture;

    Material m_material;
    UnityEngine.Vector2 m_uvOffset;
    UnityEngine.Vector2 m_targetUVOffset;
    /// <summary>
    /// float.MinValue marks "no previous position", so the first frame adds no camera movement.
    /// </summary>
    UnityEngine.Vector3 m_prevCameraPos = new UnityEngine.Vector3(float.MinValue, float.MinValue, float.MinValue);
    UnityEngine.Vector3 m_xAxis;
    UnityEngine.Vector3 m_zAxis;
    UnityEngine.Quaternion m_originalRot;

    private void Awake()
    {
        Renderer renderer = gameObject.GetComponent<Renderer>();
        // Renderer.material gives this object its own material instance, so the offset does not
        // spread to shared users.
        m_material = renderer.material;
        m_uvOffset = UnityEngine.Vector2.zero;

        m_originalRot = this.transform.rotation;
    }

    private void LateUpdate()
    {
        if (Util.IsNull(Engine.Instance.Camera))
        {
            return;
        }

        UnityEngine.Vector3 targetPosition = Engine.Instance.Camera.Position;
        if (m_prevCameraPos.x == float.MinValue)
        {
            m_prevCameraPos = targetPosition;
        }

        // The axes come from the rotation set in the previous frame, before this frame's rotation
        // update below.
        m_xAxis = gameObject.transform.rotation * Vector3.left;
        m_zAxis = gameObject.transform.rotation * Vector3.back;
        Vector3 diff = targetPosition - m_prevCameraPos;
        Vector2 targetUVAdd = UnityEngine.Vector2.zero;
        // Example: a repeat unit of 4 with the camera moving 2 along the left axis adds 0.5 to the
        // offset.
        targetUVAdd.x = UnityEngine.Vector3.Dot(m_xAxis, diff) / m_uvRepeatUnit.x;
        targetUVAdd.y = UnityEngine.Vector3.Dot(m_zAxis, diff) / m_uvRepeatUnit.y;
        m_prevCameraPos = targetPosition;

        m_uvOffset += targetUVAdd;

        m_uvOffset += m_speed * Engine.Instance.DeltaTime;
        // Keeps only the fractional part, e.g. 1.3 → 0.3 and -0.2 → 0.8.
        m_uvOffset.x = m_uvOffset.x - Mathf.Floor(m_uvOffset.x);
        m_uvOffset.y = m_uvOffset.y - Mathf.Floor(m_uvOffset.y);
        m_material.SetTextureOffset(UVAnimatorUtil.GetTargetTextureName(m_targetTexture), m_uvOffset);

        // The captured starting rotation is kept as an offset under the camera's current rotation.
        this.transform.rotation = Engine.Instance.Camera.Rotation * m_originalRot;
    }
}
