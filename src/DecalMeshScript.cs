using Assets.Script.Common;
using Assets.Script.Common.DecalMesh;
using UnityEngine;


/// <summary>
/// Decal 생성 Script
/// </summary>
[ExecuteInEditMode]
public class DecalMeshScript : MonoBehaviour
{
    /// <summary>
    /// 소환 범위를 늘릴 scale
    /// 실시간 갱신 처리에 사용함
    /// </summary>
    const float ExtendScale = 1.5f;
    /// <summary>
    /// 페이드 인,아웃을 사용하지 않을 경우 -1을 사용한다
    /// </summary>
    const float NoFadeTime = -1.0f;

    /// <summary>
    /// Decal가 갱신되는 방법
    /// </summary>
    public enum RefreshMode
    {
        /// <summary>
        /// Decal을 갱신하지 않는다
        /// </summary>
        Static = 0,
        /// <summary>
        /// UV만 갱신한다
        /// </summary>
        RefreshUV,
        /// <summary>
        /// Decal 전체를 갱신한다
        /// </summary>
        RefreshAll,
    }

    #region Serialized Fields & Properties
    /// <summary>
    /// Decal를 갱신하는 방법
    /// </summary>
    [SerializeField]
    public RefreshMode m_refreshMode;
    /// <summary>
    /// Decal 생성 영역
    /// </summary>
    [When("m_forceCreateSize", true)]
    [SerializeField]
    public Vector3 m_createSize = Vector3.one;
    /// <summary>
    /// Decal size 강제 사용 여부
    /// </summary>
    [SerializeField]
    public bool m_forceCreateSize;
    /// <summary>
    /// Decal material(material and texture controlling)
    /// </summary>
    [SerializeField]
    private Material[] m_materials = new Material[0];
    /// <summary>
    /// Decal fade in 효과를 사용할 시간(초)
    /// </summary>
    [SerializeField]
    public float m_fadeInTime = NoFadeTime;
    /// <summary>
    /// Decal fade out 효과를 사용할 시간(초)
    /// </summary>
    [SerializeField]
    public float m_fadeOutTime = NoFadeTime;
    /// <summary>
    /// 수명(초)
    /// </summary>
    [SerializeField]
    public float m_lifeTime = NoFadeTime;
    #endregion


    #region Private Fields
    /// <summary>
    /// Decal mesh 컨테이너
    /// </summary>
    private GameObject m_decalMesh;
    /// <summary>
    /// Rebuilt in RefreshAll mode only when the decal's AABB leaves this box, which is the current
    /// AABB scaled by ExtendScale.
    /// </summary>
    private AABB m_extendedAabb;
    private OBB m_obb;
    private MeshRenderer m_renderer;

    /// <summary>
    /// 소환 후 흐른 시간(초)
    /// </summary>
    private float m_elapsedTime;

    /// <summary>
    /// 이전 회전값
    /// </summary>
    private Quaternion m_prevRotation;
    #endregion

    /// <summary>
    /// Decal mesh renderer
    /// </summary>
    public MeshRenderer DecalMeshRenderer
    {
        get
        {
            // Creates the container on first access, so reading this property in edit mode, before
            // Start runs, still returns a renderer.
            CreateDecalMesh();
            if (m_renderer == null)
            {
                m_renderer = m_decalMesh.GetComponent<MeshRenderer>();
            }
            return m_renderer;
        }
    }


    /// <summary>
    /// 초기화
    /// </summary>
    private void Start()
    {
        if (!enabled)
        {
            return;
        }

        if (Util.IsEditMode)
        {
            return;
        }

        CreateDecalMesh();

        // Only the first OBB honours m_forceCreateSize; every later refresh uses GetOBB, which
        // always sizes from transform.localScale.
        m_obb = GetFirstOBB();

        // The first build passes the OBB as both the collect region and the projection box, with
        // the final flag true; later full refreshes pass false.
        DecalMeshManager.RefreshDecal(m_obb, m_obb, m_decalMesh, true);
    }

    #region Create Decal
    /// <summary>
    /// Decal mesh 생성
    /// </summary>
    private void CreateDecalMesh()
    {
        if (m_decalMesh != null)
        {
            return;
        }
        m_decalMesh = new GameObject("Decal");
        // The container stays unparented at the origin with identity rotation and unit scale,
        // because decal vertices are built in world space.
        m_decalMesh.transform.parent = null;
        m_decalMesh.transform.position = Vector3.zero;
        m_decalMesh.transform.rotation = Quaternion.identity;
        m_decalMesh.transform.localScale = Vector3.one;
        m_decalMesh.AddComponent<MeshFilter>();
        m_decalMesh.AddComponent<MeshRenderer>();
        // HideAndDontSave keeps the container out of the hierarchy and out of saved scenes, so
        // OnDestroy has to destroy it explicitly.
        m_decalMesh.hideFlags = HideFlags.HideAndDontSave;

        // Material 갱신
        MeshRenderer decalRenderer = m_decalMesh.GetComponent<MeshRenderer>();
        if (decalRenderer != null)
        {
            // The renderer is created at runtime, so it takes the serialized materials here, and
            // only once.
            decalRenderer.materials = m_materials;
        }
    }

    public void SetAlpha(float alpha)
    {
        // Renderer.material gives this renderer its own material instance, so changing the alpha
        // does not touch the shared m_materials asset.
        DecalMeshRenderer.material.SetFloat(ShaderProperties.ControlAlphaProperty, alpha);
    }

    /// <summary>
    /// IBoundary를 AABB로 변환
    /// </summary>
    /// <param name="uvBoundary">IBoundary</param>
    /// <returns>축에 정렬된 AABB</returns>
    private AABB ConvertToAABB(IBoundary uvBoundary)
    {
        Vector3 min;
        Vector3 max;
        uvBoundary.GetMinMax(out min, out max);
        // The centre and half extents rebuild the same min and max. For example, min (0,0,0) and
        // max (2,4,6) give half (1,2,3) and centre (1,2,3).
        Vector3 half = (max - min) * 0.5f;
        Vector3 center = min + half;
        return new AABB(center - half, center + half);
    }

    private void OnDestroy()
    {
        if (Util.IsEditMode)
        {
            if (m_decalMesh != null)
            {
                // In edit mode Destroy is deferred and not allowed, so DestroyImmediate is used
                // there instead.
                DestroyImmediate(m_decalMesh);
            }
        }
        else
        {
            if (m_decalMesh != null)
            {
                Destroy(m_decalMesh);
                m_decalMesh = null;
            }
        }
    }

    #endregion

    #region OBB Util
    /// <summary>
    /// 회전을 고려하여 OBB를 생성
    /// </summary>
    /// <returns>회전을 고려하여 생성된 OBB</returns>
    private OBB GetFirstOBB()
    {
        if (m_forceCreateSize == true)
        {
            return GetOBB(m_createSize);
        }
        return GetOBB(transform.localScale);
    }

    /// <summary>
    /// 회전을 고려하여 OBB를 생성
    /// </summary>
    /// <returns>회전을 고려하여 생성된 OBB</returns>
    private OBB GetOBB()
    {
        return GetOBB(transform.localScale);
    }

    /// <summary>
    /// 회전을 고려하여 OBB를 생성
    /// </summary>
    /// <param name="size">OBB size</param>
    /// <returns>회전을 고려하여 생성된 OBB</returns>
    private OBB GetOBB(Vector3 size)
    {
        // The box axes follow the transform rotation only. Size comes from the argument, so
        // transform scale does not tilt or skew the axes.
        var right = transform.rotation * Vector3.right;
        var up = transform.rotation * Vector3.up;
        var forward = transform.rotation * Vector3.forward;
        return new OBB(transform.position, right, up, forward, size);
    }

    #endregion

    #region Decal Mesh Update
    /// <summary>
    /// Decal mesh 갱신 및 fade in, fade out 처리
    /// </summary>
    private void LateUpdate()
    {
        // This runs in LateUpdate, after the frame's movement, so the decal is rebuilt from the
        // final transform.
        UpdateDecal();
        UpdateFadeInOut(Time.deltaTime);
    }

    private void UpdateDecal()
    {
        switch (m_refreshMode)
        {
            case RefreshMode.RefreshUV:
                UpdateUvDynamicDecal();
                break;
            case RefreshMode.RefreshAll:
                UpdateDynamicDecal();
                break;
            default:
                UpdateStaticDecal();
                break;
        }
    }

    /// <summary>
    /// 실시간 Decal mesh 갱신
    /// </summary>
    private void UpdateDynamicDecal()
    {
        var newRotation = transform.rotation;
        var newOBB = GetOBB();

        // The enclosing AABB is compared against the extended box, so small moves only update UVs
        // and avoid a full mesh rebuild.
        AABB newAABB = ConvertToAABB(newOBB);
        // 간헐적 갱신
        if (newAABB.IsIn(m_extendedAabb))
        {
            // Position/Rotation은 OBB의 Position/Rotation 벡터를 비교해서 변경된 사항이 없으면 갱신하지 않음
            CheckRefreshDecalUV(newOBB, newRotation);
            return;
        }

        // 변경된 OBB, Rotation 저장
        m_obb = newOBB;
        // With ExtendScale 1.5 the extended box is 1.5 times the current box. Geometry is
        // collected over this larger box so later moves inside it do not need a new collection.
        m_extendedAabb = newAABB.Extend(ExtendScale);
        m_prevRotation = newRotation;

        // 에디터 오브젝트에 대한 갱신은 생략(컴포넌트 붙여놓고 동작 확인하는 경우 등은 실제 게임 환경이 아님)
        if (Util.IsEditMode)
        {
            // The cached boxes are still updated in edit mode so the gizmos follow the transform,
            // but no mesh refresh happens.
            return;
        }

        if (m_decalMesh == null)
        {
            return;
        }
        DecalMeshManager.RefreshDecal(m_extendedAabb, m_obb, m_decalMesh, false);
    }

    /// <summary>
    /// 정적 Decal mesh 갱신
    /// </summary>
    private void UpdateStaticDecal()
    {
    }

    /// <summary>
    /// UV만 실시간 Decal mesh 갱신
    /// </summary>
    private void UpdateUvDynamicDecal()
    {
        var newRotation = transform.rotation;
        var newOBB = GetOBB();

        // Position/Rotation은 OBB의 Position/Rotation 벡터를 비교해서 변경된 사항이 없으면 갱신하지 않음
        CheckRefreshDecalUV(newOBB, newRotation);
    }

    private void CheckRefreshDecalUV(OBB newOBB, Quaternion newRotation)
    {
        if (TransformIsChanged(newOBB, newRotation) == false)
        {
            return;
        }

        // 변경된 OBB, Rotation 저장
        m_obb = newOBB;
        m_prevRotation = newRotation;

        // 에디터 오브젝트에 대한 갱신은 생략(컴포넌트 붙여놓고 동작 확인하는 경우 등은 실제 게임 환경이 아님)
        if (Util.IsEditMode)
        {
            return;
        }

        if (m_decalMesh == null)
        {
            return;
        }
        DecalMeshManager.RefreshDecalUV(m_obb, m_decalMesh);
    }

    /// <summary>
    /// Obb를 검사하고 변경 여부를 리턴
    /// </summary>
    /// <param name="newOBB">검사할 OBB</param>
    /// <param name="newRotation">검사할 로테이션</param>
    /// <returns>Obb 변경 여부</returns>
    private bool TransformIsChanged(OBB newOBB, Quaternion newRotation)
    {
        // A null m_obb counts as changed, so the first call in UV mode always refreshes. Rotation
        // is compared separately because the OBB check covers only position and size.
        return m_obb == null
            || newOBB.Position != m_obb.Position
            || newOBB.Size != m_obb.Size
            || newRotation != m_prevRotation;
    }
    #endregion

    /// <summary>
    /// Fade in, fade out alpha 갱신
    /// </summary>
    /// <param name="deltaTime">Time.deltaTime</param>
    private void UpdateFadeInOut(float deltaTime)
    {
        // Fading and lifetime need at least one material. A value of exactly -1 turns each one
        // off.
        if (FadeInOn() == false && FadeOutOn() == false)
        {
            // ReSharper disable once RedundantJumpStatement
            return;
        }

        m_elapsedTime += deltaTime;

        // Lifetime is checked only when it is set. The component then destroys its own GameObject,
        // and OnDestroy removes the decal container.
        if (FadeOutOn() == true && m_elapsedTime >= m_lifeTime)
        {
            Destroy(gameObject);
        }
        else
        {
            SetAlpha(GetAlpha());
        }
    }

    /// <summary>
    /// 페이드 인을 위한 Alpha 계산
    /// </summary>
    /// <returns>time/fade in 경과시간</returns>
    private float GetFadeInAlpha()
    {
        if (FadeInOn() == false)
        {
            return 1.0f;
        }

        if (m_elapsedTime > m_fadeInTime)
        {
            return 1.0f;
        }

        // With m_fadeInTime 2 and 0.5 s elapsed, the alpha is 0.25.
        return m_elapsedTime/m_fadeInTime;
    }

    /// <summary>
    /// 페이드 아웃을 위한 Alpha 계산
    /// </summary>
    /// <returns>life time에서 fade out time을 뺀 시간부터 life time까지만의 경과시간</returns>
    private float GetFadeOutAlpha()
    {
        if (FadeOutOn() == false)
        {
            return 1.0f;
        }

        var startFadeOutTime = m_lifeTime - m_fadeOutTime;
        if (m_elapsedTime < startFadeOutTime)
        {
            return 1.0f;
        }

        // With lifetime 5, fade-out 1 and 4.5 s elapsed, the alpha is (5 - 4.5) / 1 = 0.5.
        return (m_lifeTime - m_elapsedTime)/m_fadeOutTime;
    }


    /// <summary>
    /// 페이드 인 On/Off 판정
    /// </summary>
    /// <returns>페이드 인 On/Off</returns>
    private bool FadeInOn()
    {
        return m_materials.Length > 0 && m_fadeInTime != NoFadeTime;
    }

    /// <summary>
    /// 페이드 아웃 On/Off 판정
    /// </summary>
    /// <returns>페이드 아웃 On/Off</returns>
    private bool FadeOutOn()
    {
        return m_materials.Length > 0 && m_lifeTime != NoFadeTime;
    }


    /// <summary>
    /// Fade in, fade out 효과를 위한 Alpha 계산
    /// </summary>
    /// <returns>Fade in, fade out을 위한 Alpha 값</returns>
    private float GetAlpha()
    {
        // The lower of the two alphas wins, so when the fade-in and fade-out windows overlap, the
        // decal stays at the dimmer value.
        return Mathf.Min(GetFadeInAlpha(), GetFadeOutAlpha());
    }

    #region Gizmos Functions
    /// <summary>
    /// Decal boundary 그리기
    /// </summary>
    /// <param name="boundary">Decal boundary</param>
    /// <param name="color">색상</param>
    private static void DrawBoundary(IBoundary boundary, Color color)
    {
        var points = boundary.GetVertices();
        Gizmos.color = color;
        // Vertices 0 to 3 and 4 to 7 are taken as two four-point faces. Each loop closes through
        // (i+1)%4, and the second loop joins matching corners i and i+4.
        for (int j = 0; j < 2; ++j)
        {
            for (int i = 0; i < 4; ++i)
            {
                var beginIndex = i + j * 4;
                var endIndex = (i + 1) % 4 + j * 4;
                Gizmos.DrawLine(points[beginIndex], points[endIndex]);
            }
        }
        for (int i = 0; i < 4; ++i)
        {
            var beginIndex = i;
            var endIndex = i + 4;
            Gizmos.DrawLine(points[beginIndex], points[endIndex]);
        }
    }

    /// <summary>
    /// Decal 범위 그리기
    /// </summary>
    private void OnDrawGizmos()
    {
        if (m_obb == null)
        {
            return;
        }
        Gizmos.DrawIcon(m_obb.Position, "DecalProjectorGizmo.png");
        DrawBoundary(m_obb, Color.magenta);
    }

    /// <summary>
    /// Decal 범위 및 정점과 인덱스 그리기
    /// </summary>
    private void OnDrawGizmosSelected()
    {
        if (m_obb != null && m_refreshMode == RefreshMode.RefreshAll)
        {
            AABB aabb = ConvertToAABB(m_obb);

            // 외부 변화 갱신 박스
            DrawBoundary(aabb, Color.grey);
            // 확장 box
            DrawBoundary(m_extendedAabb, Color.cyan);
        }

        if (m_decalMesh != null)
        {
            Mesh mesh;
            if (Util.IsEditMode)
            {
                // In edit mode sharedMesh is read, because MeshFilter.mesh would create a copy of
                // the mesh in the editor.
                mesh = m_decalMesh.GetComponent<MeshFilter>().sharedMesh;
            }
            else
            {
                mesh = m_decalMesh.GetComponent<MeshFilter>().mesh;
            }

            if (mesh == null)
            {
                return;
            }

            GL.PushMatrix();
            // An identity matrix is used because the decal vertices are already in world space.
            GL.MultMatrix(Matrix4x4.identity);
            GL.wireframe = true;
            GL.Begin(GL.TRIANGLES);
            GL.Color(Color.red);

            int[] indices = mesh.GetIndices(0);
            Vector3[] vertices = mesh.vertices;
            for (int i = 0; i < indices.Length; ++i)
            {
                GL.Vertex(vertices[indices[i]]);
            }
            GL.End();
            GL.PopMatrix();

            GL.wireframe = false;
        }
    }

    #endregion
}
