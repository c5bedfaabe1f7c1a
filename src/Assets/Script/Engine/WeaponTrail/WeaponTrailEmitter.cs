/*
 * Draws a fading trail behind one weapon of a creature by turning the weapon's two tip points into
 * a mesh every frame. Turning Emit on retires the bundle being drawn and sets a flag, so the next
 * LateUpdate opens a new TrailSegmentBundle. Each LateUpdate drops dead bundles, may open one,
 * feeds the new points to the current bundle through a shared position recorder, updates every
 * bundle, then rebuilds one mesh from all of them. Retired bundles keep drawing while they fade,
 * until IsDead reports them gone at the emitter's own clock.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Engine.WeaponTrail
{
    public class WeaponTrailEmitter : MonoBehaviour
    {
        /* エディタの拡張属性が外部参照されないための警告回避 */
#pragma warning disable 0108

        public WeaponBoneType m_weaponBoneType;
        public Material _material;
        /// <summary>
        /// Backing state for Emit; it changes only when a different value is assigned, so setting
        /// the same value twice does not restart the trail.
        /// </summary>
        bool m_emit;
        public bool Emit {
            set {
                if (m_emit == value) {
                    return;
                }
                m_emit = value;

                if (value) {
                    StartEmit();
                }
                else {
                    StopEmit();
                }
            }
        }
        public WeaponBoneType WeaponBone {
            get {
                return m_weaponBoneType;
            }
        }
        public float _lifeTime = 0.1f;
        public float _fadeoutTime = 0.1f;
        public bool SequenceAnimation;
        public int jointcount = 1;
        public int subdivisionPerMeter = 2;
        /// <summary>
        /// The split counts give the atlas grid in cells (x across, y down) that
        /// UpdateSequenceAnimation steps through.
        /// </summary>
        [When("SequenceAnimation", true)]
        public int m_xSplitCount = 1;
        [When("SequenceAnimation", true)]
        public int m_ySplitCount = 1;
        [When("SequenceAnimation", true)]
        public float m_sequenceFrameInterval = 1;
        float m_divideX;
        float m_divideY;

        /// <summary>
        /// Shows or hides the trail's separate mesh object; it does nothing before Start has
        /// created that object.
        /// </summary>
        public void Hide(bool isHide)
        {
            if(m_gameObject == null) {
                return;
            }
            var renderer = m_gameObject.GetComponent<MeshRenderer>();
            if (renderer == null) {
                return;
            }
            renderer.enabled = !isHide;
        }

#pragma warning restore 0108

        /// <summary>
        /// One recorder serves the whole emitter; only the current bundle reads from it, in
        /// AddSegmentToBundles.
        /// </summary>
        readonly TrailPositionRecorder m_trailPositionRecorder = new TrailPositionRecorder();

        /// <summary>
        /// True once no bundle is drawing or fading, that is, with no current bundle and an empty
        /// retired list.
        /// </summary>
        public bool IsDead {
            get {
                return m_currentTrailSegmentBundle == null && m_deathSentenceTrailSegmentBundles.Count == 0;
            }
        }

        /// <summary>
        /// The readonly retired list is created here because it has no field initializer.
        /// </summary>
        public WeaponTrailEmitter() {
            m_currentTime = 0;
            m_deathSentenceTrailSegmentBundles = new LinkedList<TrailSegmentBundle>();
        }

        /// <summary>
        /// A null material falls back to the emitter's own copy. The same override object again
        /// reuses its existing copy, while a different one destroys the old copy and instantiates a
        /// new one, so each override is cloned only once.
        /// </summary>
        public void OverrideMaterial(Material material) {
            if (material == null) {
                RestoreMaterial();
                return;
            }

            if (!ReferenceEquals(material, m_overrideMaterial)) {
                DestroyOverrideMaterial();
                m_overrideMaterial = material;
                m_overrideMaterialInstance = (Material)Object.Instantiate(m_overrideMaterial);
            }

            m_meshRender.material = m_overrideMaterialInstance;
        }

        public void RestoreMaterial() {
            m_meshRender.material = m_materialInstance;
        }

        /// <summary>
        /// The mesh lives on a new, unparented object placed at the origin with identity rotation
        /// and unit scale, so the vertices it gets are drawn as given and do not follow the
        /// creature's transform.
        /// </summary>
        void Start() {
            CreateMaterialInstance();

            var emitter = new GameObject(gameObject.name + "_TrailScript_" + m_weaponBoneType);
            m_gameObject = emitter.gameObject;
            m_gameObject.transform.parent = null;
            m_gameObject.transform.position = Vector3.zero;
            m_gameObject.transform.rotation = Quaternion.identity;
            m_gameObject.transform.localScale = Vector3.one;

            var meshFilter = m_gameObject.AddComponent<MeshFilter>();
            m_meshRender = m_gameObject.AddComponent<MeshRenderer>();
            m_meshRender.material = m_materialInstance;

            m_trailMesh = new Mesh();
            m_trailMesh.MarkDynamic();
            m_trailMesh.name = name + "TrailMesh";
            meshFilter.mesh = m_trailMesh;

            m_creature = gameObject.GetComponent<CreatureScript>();

            // m_emit starts false, so this setter returns early without calling StopEmit; the
            // explicit call after it clears the create flag regardless.
            Emit = false;
            StopEmit();

            // The atlas scale is set once here, so later changes to the split counts take effect
            // only through a new Start.
            SetSequenceScale();
        }

        /// <summary>
        /// Copies the inspector material once, so that changing its texture scale and offset
        /// affects only this emitter.
        /// </summary>
        void CreateMaterialInstance() {
            if (m_materialInstance != null) {
                return;
            }
            if (_material == null) {
                return;
            }

            m_materialInstance = (Material)Object.Instantiate(_material);
        }

        void SetSequenceScale() {
            if (!SequenceAnimation) {
                return;
            }

            // A split count of zero or less leaves that axis at scale 1, meaning the whole
            // texture.
            m_divideX = 1;
            if (m_xSplitCount > 0) {
                m_divideX = 1f / (float)m_xSplitCount;
            }
            m_divideY = 1;
            if (m_ySplitCount > 0) {
                m_divideY = 1f / (float)m_ySplitCount;
            }

            // This writes to the material the renderer draws with, which is this emitter's copy.
            m_meshRender.sharedMaterial.mainTextureScale = new Vector2(m_divideX, m_divideY);
        }

        void OnDestroy() {
            Object.Destroy(m_trailMesh);
            Object.Destroy(m_gameObject);
            DestroyMaterial();
            DestroyOverrideMaterial();
        }

        void DestroyMaterial() {
            if (m_materialInstance != null) {
                Object.Destroy(m_materialInstance);
                m_materialInstance = null;
            }
        }

        void DestroyOverrideMaterial() {
            if (m_overrideMaterialInstance != null) {
                Object.Destroy(m_overrideMaterialInstance);
                m_overrideMaterialInstance = null;
            }
        }

        /// <summary>
        /// The bundle is not created here: the flag makes the next LateUpdate create it with that
        /// frame's control points.
        /// </summary>
        public void StartEmit() {
            DeathSentenceToCurrentBundle();
            m_readyToBundleCreate = true;
        }

        public void StopEmit() {
            m_readyToBundleCreate = false;
            DeathSentenceToCurrentBundle();
        }

        /// <summary>
        /// Stamps the bundle with the current time so it can work out its fade, and moves it to the
        /// end of the retired list, keeping that list oldest first.
        /// </summary>
        void DeathSentenceToCurrentBundle() {
            if (m_currentTrailSegmentBundle == null) {
                return;
            }

            m_currentTrailSegmentBundle.DeathSentence(m_currentTime);
            m_deathSentenceTrailSegmentBundles.AddLast(m_currentTrailSegmentBundle);
            m_currentTrailSegmentBundle = null;
        }

        /// <summary>
        /// Yields retired bundles oldest first, then the current one. Next is read before each
        /// yield, so the walk goes on even if the caller removes the yielded node.
        /// </summary>
        public IEnumerable<TrailSegmentBundle> GetBundleEnumerator() {
            var node = m_deathSentenceTrailSegmentBundles.First;
            while (node != null) {
                var nextNode = node.Next;
                yield return node.Value;
                node = nextNode;
            }

            if (m_currentTrailSegmentBundle != null) {
                yield return m_currentTrailSegmentBundle;
            }
        }

        void LateUpdate() {
            if (m_creature == null) {
                return;
            }

            // 更新.
            m_currentTime += Engine.Instance.DeltaTime * m_creature.AnimationSpeed;

            // 武器ポジションの取得
            var controlPoints = GetControlPoints();

            // 更新した情報の収集.
            RemoveBundles();
            // The order matters: dead bundles go first, a flagged bundle is created before it gets
            // its first segment, and all bundles update before their vertices are gathered.
            CreateBundle(controlPoints);
            AddSegmentToBundles(controlPoints);
            UpdateBundles();

            // 描画頂点情報の作成.
            RefreshVertices();

            // The second flag is true when this frame produced no vertices at all.
            bool hasOldData = m_trailMesh.vertexCount != 0;
            bool existsNewData = m_vertices.Count == 0;

            if (existsNewData) {
                // ここの時点でMeshが切り替わるのを防止する為.
                if (hasOldData) {
                    // The mesh is cleared only if it still holds old vertices, so an empty trail
                    // costs nothing on later empty frames.
                    m_trailMesh.Clear();
                }
                return;
            }

            //Clearは描画頂点情報の個数が変化したときに呼び出さないと．．不具合が出る.
            m_trailMesh.Clear();
            m_trailMesh.vertices = m_vertices.ToArray();
            m_trailMesh.colors = m_colors.ToArray();
            m_trailMesh.uv = m_uvs.ToArray();
            m_trailMesh.SetIndices(m_indices.ToArray(), MeshTopology.Triangles, 0);

            UpdateSequenceAnimation();
        }

        /// <summary>
        /// Concatenates every bundle's geometry into one vertex buffer. pointOffset is the vertex
        /// count before a bundle appends, so its indices point at its own vertices; for example, a
        /// second bundle after 12 vertices has its indices shifted by 12.
        /// </summary>
        void RefreshVertices() {
            m_vertices.Clear();
            m_colors.Clear();
            m_uvs.Clear();
            m_indices.Clear();

            for (var node = m_deathSentenceTrailSegmentBundles.First; node != null;) {
                var nextNode = node.Next;
                var bundle = node.Value;
                var pointOffset = m_vertices.Count;

                // A bundle's vertices are added only when it reports indices, so bundles that draw
                // nothing add no unused vertices.
                if (bundle.AppendIndices(m_indices, pointOffset)) {
                    bundle.AppendStripVertices(m_vertices, m_uvs, m_colors);
                }

                node = nextNode;
            }

            if (m_currentTrailSegmentBundle != null) {
                var bundle = m_currentTrailSegmentBundle;
                var pointOffset = m_vertices.Count;

                if (bundle.AppendIndices(m_indices, pointOffset)) {
                    bundle.AppendStripVertices(m_vertices, m_uvs, m_colors);
                }
            }
        }

        void UpdateSequenceAnimation() {
            if (!SequenceAnimation) {
                return;
            }

            // For example, with a 4 by 2 grid, an interval of 0.5 and a time of 2.6, the frame is
            // floor(5.2) % 8 = 5, giving column 1 and row 1 and an offset of (0.25, 0.5).
            int maxPaternCount = m_xSplitCount * m_ySplitCount;
            int paternIndex = Mathf.FloorToInt(m_currentTime / m_sequenceFrameInterval) % maxPaternCount;

            int xIndex = paternIndex % m_xSplitCount;
            int yIndex = paternIndex / m_xSplitCount;

            m_meshRender.sharedMaterial.mainTextureOffset = new Vector2(xIndex * m_divideX, yIndex * m_divideY);
        }

        /// <summary>
        /// Weapon1Trail reads the first weapon's points, and every other bone type reads the second
        /// weapon's. The same two-element array is overwritten and returned each frame.
        /// </summary>
        Vector3[] GetControlPoints() {
            if (m_weaponBoneType == WeaponBoneType.Weapon1Trail) {
                m_controlPoints[0] = m_creature.Weapon1StartPoint;
                m_controlPoints[1] = m_creature.Weapon1EndPoint;
                return m_controlPoints;
            }

            m_controlPoints[0] = m_creature.Weapon2StartPoint;
            m_controlPoints[1] = m_creature.Weapon2EndPoint;
            return m_controlPoints;
        }

        void RemoveBundles() {
            // A current bundle that has died is just dropped, without going through the retired
            // list.
            if (m_currentTrailSegmentBundle != null && m_currentTrailSegmentBundle.IsDead(m_currentTime)) {
                m_currentTrailSegmentBundle = null;
            }

            RemoveDeadBundlesFromDeathSentenceBundles();
        }

        void RemoveDeadBundlesFromDeathSentenceBundles() {
            for (var node = m_deathSentenceTrailSegmentBundles.First; node != null;) {
                var next = node.Next;
                if (node.Value.IsDead(m_currentTime)) {
                    m_deathSentenceTrailSegmentBundles.Remove(node);
                }
                node = next;
            }
        }

        void CreateBundle(Vector3[] controlPoints) {
            if (!m_readyToBundleCreate) {
                return;
            }
            // The flag is one-shot, so each StartEmit produces at most one bundle.
            m_readyToBundleCreate = false;

            // The bundle is sized by the number of control points, which is two here, and takes
            // the lifetime, fade and subdivision settings that are current when it is created.
            m_currentTrailSegmentBundle = new TrailSegmentBundle(_lifeTime, _fadeoutTime, controlPoints.Length, jointcount, subdivisionPerMeter);
        }

        void AddSegmentToBundles(Vector3[] controlPoints) {
            if (m_currentTrailSegmentBundle == null) {
                return;
            }

            // The open segment is promoted only when the recorder accepts a new sample; either way
            // it is then refreshed from the recorder's latest data.
            bool hasNewMember = m_trailPositionRecorder.TryPush(controlPoints, m_currentTime);
            if (hasNewMember) {
                m_currentTrailSegmentBundle.PromoteSemiMemberToMember();
            }
            m_currentTrailSegmentBundle.UpdateInternAndSemiMember(m_trailPositionRecorder);
        }

        void UpdateBundles() {
            for (var node = m_deathSentenceTrailSegmentBundles.First; node != null;) {
                var nextNode = node.Next;
                node.Value.Update(m_currentTime);
                node = nextNode;
            }

            if (m_currentTrailSegmentBundle != null) {
                m_currentTrailSegmentBundle.Update(m_currentTime);
            }
        }

        Material m_materialInstance;
        Material m_overrideMaterial;
        Material m_overrideMaterialInstance;
        GameObject m_gameObject;
        Mesh m_trailMesh;
        MeshRenderer m_meshRender;
        CreatureScript m_creature;
        bool m_readyToBundleCreate;
        TrailSegmentBundle m_currentTrailSegmentBundle;
        readonly LinkedList<TrailSegmentBundle> m_deathSentenceTrailSegmentBundles;
        readonly List<Vector3> m_vertices = new List<Vector3>();
        readonly List<Vector2> m_uvs = new List<Vector2>();
        readonly List<Color> m_colors = new List<Color>();
        readonly List<int> m_indices = new List<int>();
        readonly Vector3[] m_controlPoints = new Vector3[2];
        /// <summary>
        /// Emitter-local clock, advanced only in LateUpdate; all bundle death and fade checks
        /// compare against it.
        /// </summary>
        float m_currentTime;
    }
}
