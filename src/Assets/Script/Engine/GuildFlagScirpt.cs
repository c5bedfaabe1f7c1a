/*
 * Assembles a guild flag from separately loaded parts: a body prefab whose GuildFlagBindScript
 * exposes four renderers, a staff prefab, and base, line, main mark and sub mark materials, each
 * tinted with its own color. Key setters release old asset handles and request new asynchronous
 * ones from table entries. Update polls the handles each frame, instantiates prefabs under this
 * transform, and assigns materials only after the bind script is found. Colors and clipping live
 * in fields and are reapplied whenever a material arrives, so setters may run in any order and
 * before loading ends.
 */
using UnityEngine;
using ServerLibrary.Packets.Guild;
using System;
using ResourceProcessScript;

namespace Assets.Script.Engine
{
    public class GuildFlagScirpt : MonoBehaviour
    {
        private const int g_staffDepth = 4;
        private const int g_baseDepth = g_staffDepth + 1;
        private const int g_lineDepth = g_baseDepth + 1;
        private const int g_mainDepth = g_lineDepth + 1;
        private const int g_subDepth = g_mainDepth + 1;

        /// <summary>
        /// Folder prefix joined directly to a table file name by string.Format, so it must keep its
        /// trailing slash.
        /// </summary>
        public const string FLAG_PATH = "Assets/Resources/GuildFlag/parts/";

        public const string FLAG_MATERIAL_PATH = "Assets/Resources/GuildFlag/Model/Materials/";

        /// <summary>
        /// The main and sub mark folders hold the same value as FLAG_MATERIAL_PATH, so all four
        /// materials resolve from one folder.
        /// </summary>
        private const string FLAG_MAINMARK_MATERIAL_PATH = "Assets/Resources/GuildFlag/Model/Materials/";
        private const string FLAG_SUBMARK_MATERIAL_PATH = "Assets/Resources/GuildFlag/Model/Materials/";

        /// <summary>
        /// Asset path of the flag body prefab, requested once in Start. Its instance must carry
        /// GuildFlagBindScript, or Update never applies any material.
        /// </summary>
        [AssetBundlePath(typeof(GameObject))]
        public string m_flagPrefab;

        /// <summary>
        /// When true, instances take this object's layer, each part gets a UIParticleSystem depth,
        /// and loaded materials keep their own render queue. When false, SetDepth does nothing and
        /// m_MaterialRenderQueue is written into each loaded material.
        /// </summary>
        public bool m_uiMode = false;

        /// <summary>
        /// 현재 어느정도 clipped된 상황인지 확인할 수 있는 값.
        /// </summary>
        Vector4 m_clipCoord = new Vector4(-1, -1, 1, 1);

        /// <summary>
        /// UIPanel의 clipped 체크 bool 변수.
        /// </summary>
        bool m_clipped = false;

        /// <summary>
        /// Current table keys start at -1, so the first call with any other key loads assets, while
        /// a first call with -1 is ignored.
        /// </summary>
        private int m_flagKey = -1;
        private int m_flagMainMarkKey = -1;
        private int m_flagSubMarkKey = -1;

        /// <summary>
        /// Instantiated prefabs, parented to this transform; each stays null until its handle
        /// reports loaded.
        /// </summary>
        private GameObject m_flagInstance;
        private GameObject m_flagStaffInstance;

        /// <summary>
        /// Loaded materials are null while a request is pending or when the key had no table entry.
        /// SetMaterialAndColorToRenderer skips null ones, so a renderer keeps its previous material
        /// until the new one lands.
        /// </summary>
        private Material m_flagBaseMaterial;
        private Material m_flagLineMaterial;
        private Material m_flagMainMarkMaterial;
        private Material m_flagSubMarkMaterial;

        /// <summary>
        /// Tints are kept apart from the materials, so a color set before its material loads is
        /// still applied when the material arrives.
        /// </summary>
        private Color m_flagBaseColor;
        private Color m_flagLineColor;
        private Color m_flagMainMarkColor;
        private Color m_flagSubMarkColor;

        /// <summary>
        /// Pending load requests: each is disposed and set to null once its asset has been taken,
        /// so a non-null handle means a load still in flight.
        /// </summary>
        private IAssetHandle m_flagAssetHandle;
        private IAssetHandle m_flagStaffAssetHandle;

        private IAssetHandle m_flagBaseMaterialAssetHandle;
        private IAssetHandle m_flagLineMaterialAssetHandle;
        private IAssetHandle m_flagMainMarkMaterialAssetHandle;
        private IAssetHandle m_flagSubMarkMaterialAssetHandle;

        private System.Action m_onUpdateChanged;

        private GuildFlagBindScript m_bindScript;

        /// <summary>
        /// Render queue written into loaded materials outside UI mode.
        /// </summary>
        public int m_MaterialRenderQueue = 2000;

        /// <summary>
        /// Raised by FinishedFlagUpdate, which runs on every staff or material arrival. Once the
        /// base, line and staff are present, each later arrival, such as a mark material, raises it
        /// again.
        /// </summary>
        public System.Action OnUpdateChange
        {
            get
            {
                return m_onUpdateChanged;
            }
            set
            {
                m_onUpdateChanged = value;
            }
        }

        /// <summary>
        /// Replaces the staff prefab and the base and line materials, leaving the mark materials
        /// and all colors untouched. Passing the current key returns at once, so nothing reloads.
        /// </summary>
        public void SetFlagKey(int value)
        {
            if (m_flagKey == value)
            {
                return;
            }

            m_flagKey = value;

            if (m_flagStaffAssetHandle != null)
            {
                // Old handles are released before new ones are requested. A loaded staff is
                // destroyed here, so the flag shows no staff until Update instantiates the new
                // one.
                m_flagStaffAssetHandle.Dispose(DeleteMode.Delay);
                m_flagStaffAssetHandle = null;
            }
            if (m_flagStaffInstance != null)
            {
                Destroy(m_flagStaffInstance);
                m_flagStaffInstance = null;
            }

            if (m_flagBaseMaterialAssetHandle != null)
            {
                m_flagBaseMaterialAssetHandle.Dispose(DeleteMode.Delay);
                m_flagBaseMaterialAssetHandle = null;
            }
            if (m_flagLineMaterialAssetHandle != null)
            {
                m_flagLineMaterialAssetHandle.Dispose(DeleteMode.Delay);
                m_flagLineMaterialAssetHandle = null;
            }

            // Nulling these keeps FinishedFlagUpdate from firing until both new materials have
            // loaded.
            m_flagBaseMaterial = null;
            m_flagLineMaterial = null;

            GuildFlagInfo flagInfo = GuildFlagTable.GetGuildFlagInfo(value);

            // An unknown key leaves the staff and material handles null, so nothing loads and
            // FinishedFlagUpdate cannot fire until a valid key is set.
            if (null != flagInfo)
            {
                m_flagStaffAssetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(
                    string.Format("{0}{1}", FLAG_PATH, flagInfo.StaffFileName),
                    LoadPolicy.AsyncAsset,
                    false, true, DeleteMode.Delay);

                m_flagBaseMaterialAssetHandle = AssetBundleUtil.GetAssetHandle<Material>(
                    string.Format("{0}{1}", FLAG_MATERIAL_PATH, flagInfo.BaseMaterialFileName),
                    LoadPolicy.AsyncAsset,
                    false, true, DeleteMode.Delay);

                m_flagLineMaterialAssetHandle = AssetBundleUtil.GetAssetHandle<Material>(
                    string.Format("{0}{1}", FLAG_MATERIAL_PATH, flagInfo.LineMaterialFileName),
                    LoadPolicy.AsyncAsset,
                    false, true, DeleteMode.Delay);
            }
        }

        /// <summary>
        /// Follows the same replace-and-request pattern as SetFlagKey, for the main mark material
        /// only.
        /// </summary>
        public void SetFlagMainMarkKey(int value)
        {
            if (m_flagMainMarkKey == value)
            {
                return;
            }

            m_flagMainMarkKey = value;

            if (m_flagMainMarkMaterialAssetHandle != null)
            {
                m_flagMainMarkMaterialAssetHandle.Dispose(DeleteMode.Delay);
                m_flagMainMarkMaterialAssetHandle = null;
            }

            m_flagMainMarkMaterial = null;

            GuildFlagMainMarkInfo mainMarkInfo = GuildFlagMainMarkTable.GetGuildFlagMainMarkInfo(value);

            if (mainMarkInfo != null)
            {
                m_flagMainMarkMaterialAssetHandle = AssetBundleUtil.GetAssetHandle<Material>(
                    string.Format("{0}{1}", FLAG_MAINMARK_MATERIAL_PATH, mainMarkInfo.MaterialFileName),
                    LoadPolicy.AsyncAsset,
                    false, true, DeleteMode.Delay);
            }
        }

        /// <summary>
        /// Follows the same replace-and-request pattern, for the sub mark material only.
        /// </summary>
        public void SetFlagSubMarkKey(int value)
        {
            if (m_flagSubMarkKey == value)
            {
                return;
            }

            m_flagSubMarkKey = value;

            if (m_flagSubMarkMaterialAssetHandle != null)
            {
                m_flagSubMarkMaterialAssetHandle.Dispose(DeleteMode.Delay);
                m_flagSubMarkMaterialAssetHandle = null;
            }

            m_flagSubMarkMaterial = null;

            GuildFlagSubMarkInfo subMarkInfo = GuildFlagSubMarkTable.GetGuildFlagSubMarkInfo(value);

            if (subMarkInfo != null)
            {
                m_flagSubMarkMaterialAssetHandle = AssetBundleUtil.GetAssetHandle<Material>(
                    string.Format("{0}{1}", FLAG_SUBMARK_MATERIAL_PATH, subMarkInfo.MaterialFileName),
                    LoadPolicy.AsyncAsset,
                    false, true, DeleteMode.Delay);
            }
        }

        /// <summary>
        /// Applies the color at once when the body is bound. If the material is still loading,
        /// SetMaterialAndColorToRenderer returns early, and the stored color is applied later by
        /// the fill callback in Update.
        /// </summary>
        public void SetFlagBaseColor(Color color)
        {
            m_flagBaseColor = color;
            if (null != m_bindScript)
            {
                SetFlagBaseMaterial();
            }
        }

        public void SetFlagLineColor(Color color)
        {
            m_flagLineColor = color;
            if (null != m_bindScript)
            {
                SetFlagLineMaterial();
            }
        }

        public void SetFlagMainMarkColor(Color color)
        {
            m_flagMainMarkColor = color;
            if (null != m_bindScript)
            {
                SetMainMarkMaterial();
            }
        }

        public void SetFlagSubMarkColor(Color color)
        {
            m_flagSubMarkColor = color;
            if (null != m_bindScript)
            {
                SetSubMarkMaterial();
            }
        }

        /// <summary>
        /// Computes a clip rectangle from the widget's corners 0 and 2 and reapplies clipping to
        /// the staff and body renderers. A null widget turns clipping off without touching existing
        /// materials, so NDC_CLIP_ON stays enabled on them until each material is set again.
        /// </summary>
        public void setClipCoordFromWidget(Camera cam, UIWidget widget)
        {
            if (widget == null)
            {
                m_clipped = false;
                return;
            }
            Vector3 worldTL = widget.worldCorners[0];
            Vector3 worldBR = widget.worldCorners[2];

            // Viewport coordinates run from 0 to 1 across the camera view.
            Vector3 clipTL = cam.WorldToViewportPoint(worldTL);
            Vector3 clipBR = cam.WorldToViewportPoint(worldBR);

            Vector4 clipCoord = new Vector4(clipTL.x, clipTL.y, clipBR.x, clipBR.y);

            // Maps viewport 0..1 to -1..1 with v*2-1: a corner at viewport x 0.25 becomes -0.5,
            // and 0.5 becomes 0. The default (-1,-1,1,1) therefore spans the whole view.
            clipCoord.x = (clipCoord.x * 2.0f) - 1.0f;
            clipCoord.y = (clipCoord.y * 2.0f) - 1.0f;
            clipCoord.z = (clipCoord.z * 2.0f) - 1.0f;
            clipCoord.w = (clipCoord.w * 2.0f) - 1.0f;

            m_clipCoord = clipCoord;
            m_clipped = true;

            UpdateStaffMaterial();
            UpdateAllMaterial();
        }

        /// <summary>
        /// Keys are set before colors. The key setters null any changed materials, so the color
        /// setters skip those and each color is applied when its new material loads. Parts whose
        /// key did not change keep their material and take the new color at once.
        /// </summary>
        public void UpdateFromGuildEmblemInfo(GuildEmblemInfo emblemInfo)
        {
            SetFlagKey(emblemInfo.BaseIndex);
            SetFlagMainMarkKey(emblemInfo.MainIndex);
            SetFlagSubMarkKey(emblemInfo.SubIndex);
            SetFlagBaseColor(Util.IntToColor(emblemInfo.BaseInnerColor));
            SetFlagLineColor(Util.IntToColor(emblemInfo.BaseOutterColor));
            SetFlagMainMarkColor(Util.IntToColor(emblemInfo.MainColor));
            SetFlagSubMarkColor(Util.IntToColor(emblemInfo.SubColor));
        }

        /// <summary>
        /// Only the body prefab is requested here; staff and material requests come from the key
        /// setters, which may run before or after Start.
        /// </summary>
        void Start()
        {
            m_flagAssetHandle = AssetBundleUtil.GetAssetHandle<GameObject>(
                    m_flagPrefab,
                    LoadPolicy.AsyncAsset,
                    false, true, DeleteMode.Delay);
        }

        /// <summary>
        /// Materials are taken only after the body's bind script is found, because their callbacks
        /// write into its renderers; until then their handles stay pending. Depths are reapplied
        /// every frame, which in UI mode also adds a UIParticleSystem to any part lacking one.
        /// </summary>
        void Update()
        {
            FillLoadedInstance(ref m_flagAssetHandle, ref m_flagInstance, LoadBindScript);
            
            FillLoadedInstance(ref m_flagStaffAssetHandle, ref m_flagStaffInstance, SetStaffLayer);
            SetDepth(m_flagStaffInstance, g_staffDepth);
            
            if (m_bindScript != null)
            {
                FillLoadedMaterial(ref m_flagBaseMaterialAssetHandle, ref m_flagBaseMaterial, SetFlagBaseMaterial, FinishedFlagUpdate);
                FillLoadedMaterial(ref m_flagLineMaterialAssetHandle, ref m_flagLineMaterial, SetFlagLineMaterial, FinishedFlagUpdate);
                FillLoadedMaterial(ref m_flagMainMarkMaterialAssetHandle, ref m_flagMainMarkMaterial, SetMainMarkMaterial, FinishedFlagUpdate);
                FillLoadedMaterial(ref m_flagSubMarkMaterialAssetHandle, ref m_flagSubMarkMaterial, SetSubMarkMaterial, FinishedFlagUpdate);

                SetDepth(m_bindScript.m_baseRenderer.gameObject, g_baseDepth);
                SetDepth(m_bindScript.m_lineRenderer.gameObject, g_lineDepth);
                SetDepth(m_bindScript.m_mainRenderer.gameObject, g_mainDepth);
                SetDepth(m_bindScript.m_subRenderer.gameObject, g_subDepth);
            }
        }

        /// <summary>
        /// Does nothing once an instance exists or while the load is pending. Once loaded, the
        /// asset is instantiated at this transform's origin with identity rotation and unit scale.
        /// The handle is then released and onLoaded runs, whether or not the asset came back as an
        /// object.
        /// </summary>
        private void FillLoadedInstance(ref IAssetHandle assetHandle, ref GameObject instance, System.Action onLoaded = null)
        {
            if (instance != null)
                return;

            if (assetHandle == null)
                return;

            if (!assetHandle.IsLoaded)
                return;

            var assetObject = assetHandle.GetAsset<GameObject>();
            if (null != assetObject)
            {
                instance = GameObject.Instantiate<GameObject>(assetObject);

                instance.transform.parent = transform;
                instance.transform.localPosition = Vector3.zero;
                instance.transform.localRotation = Quaternion.identity;
                instance.transform.localScale = Vector3.one;
            }

            assetHandle.Dispose(DeleteMode.Delay);
            assetHandle = null;

            if (onLoaded != null)
                onLoaded();
        }

        /// <summary>
        /// In UI mode only, this ensures the part has a UIParticleSystem, sets its depth and forces
        /// its render queue.
        /// </summary>
        private void SetDepth(GameObject instance, int depth)
        {
            if (instance == null)
                return;

            if (!m_uiMode)
                return;

            UIParticleSystem particleSystem = instance.GetComponent<UIParticleSystem>();

            if (particleSystem == null)
            {
                particleSystem = instance.AddComponent<UIParticleSystem>();
            }

            particleSystem.depth = depth;          
            particleSystem.ForceApplyRenderQueue();
        }

        /// <summary>
        /// Unlike FillLoadedInstance, it overwrites the field even when a material is already set.
        /// It then releases the handle, applies the material to its renderer through onLoaded, and
        /// lets onComplete test whether the flag is complete.
        /// </summary>
        private void FillLoadedMaterial(ref IAssetHandle assetHandle, ref Material material, System.Action onLoaded = null, System.Action onComplete = null)
        {
            if (assetHandle == null)
                return;

            if (!assetHandle.IsLoaded)
                return;

            // If the handle yields no material, the field becomes null and the renderer keeps its
            // previous material.
            material = assetHandle.GetAsset<Material>();
            if (!m_uiMode && null != material)
            {
                material.renderQueue = m_MaterialRenderQueue;
            }

            assetHandle.Dispose(DeleteMode.Delay);
            assetHandle = null;

            if (onLoaded != null)
                onLoaded();

            if (onComplete != null)
                onComplete();
        }


        /// <summary>
        /// Runs once after the body instance exists. Setting m_bindScript here is what lets Update
        /// start filling materials and depths.
        /// </summary>
        private void LoadBindScript()
        {
            if(m_uiMode)
            {
                Util.SetLayerRecursively(m_flagInstance, gameObject.layer);
            }
            m_bindScript = m_flagInstance.GetComponent<GuildFlagBindScript>();
        }

        /// <summary>
        /// Runs once the staff instance exists: it applies any current clip, copies this object's
        /// layer in UI mode, then checks whether the flag is complete.
        /// </summary>
        private void SetStaffLayer()
        {
            UpdateStaffMaterial();
            if (m_uiMode)
            {
                Util.SetLayerRecursively(m_flagStaffInstance, gameObject.layer);
            }
            FinishedFlagUpdate();
        }

        /// <summary>
        /// Assigns the material, tints it through the shader's base color property, sets its clip
        /// keyword, and forces the render queue of an attached UIParticleSystem. A null renderer or
        /// material leaves the renderer unchanged.
        /// </summary>
        private void SetMaterialAndColorToRenderer(Renderer renderer, Material material, Color color)
        {
            if (renderer == null)
                return;

            if (material == null)
                return;

            renderer.material = material;

            renderer.material.SetColor(ShaderProperties.BaseColorProperty, color);

            SetMaterialClip(renderer);
            UIParticleSystem particleSystem = renderer.gameObject.GetComponent<UIParticleSystem>();
            if (null != particleSystem)
            {
                particleSystem.ForceApplyRenderQueue();
            }

        }

        /// <summary>
        /// Enables NDC_CLIP_ON with m_clipCoord while clipping is on; otherwise it disables the
        /// keyword.
        /// </summary>
        private void SetMaterialClip(Renderer renderer)
        {
            if (m_clipped)
            {
                renderer.material.EnableKeyword("NDC_CLIP_ON");
                renderer.material.SetVector(ShaderProperties.NdcClipProperty, m_clipCoord);
            }
            else
            {
                renderer.material.DisableKeyword("NDC_CLIP_ON");
            }
        }

        /// <summary>
        /// Only adds clipping: when m_clipped is false the staff renderers are left as they are, so
        /// a keyword enabled earlier stays on.
        /// </summary>
        public void UpdateStaffMaterial()
        {
            if (m_flagStaffInstance != null)
            {
                Renderer[] rendererArray = m_flagStaffInstance.GetComponentsInChildren<MeshRenderer>();
                if (rendererArray != null && m_clipped)
                    for (int u = 0; u < rendererArray.Length; u++)
                        SetMaterialClip(rendererArray[u]);
            }
        }

        /// <summary>
        /// Reapplies each part's material, color and clip state, and is skipped until the body's
        /// bind script is found.
        /// </summary>
        public void UpdateAllMaterial()
        {
            if (m_bindScript != null)
            {
                SetFlagBaseMaterial();
                SetFlagLineMaterial();
                SetMainMarkMaterial();
                SetSubMarkMaterial();
            }
        }

        void SetFlagBaseMaterial()
        {
            SetMaterialAndColorToRenderer(m_bindScript.m_baseRenderer, m_flagBaseMaterial, m_flagBaseColor);
        }

        void SetFlagLineMaterial()
        {
            SetMaterialAndColorToRenderer(m_bindScript.m_lineRenderer, m_flagLineMaterial, m_flagLineColor);
        }

        void SetMainMarkMaterial()
        {
            SetMaterialAndColorToRenderer(m_bindScript.m_mainRenderer, m_flagMainMarkMaterial, m_flagMainMarkColor);
        }

        void SetSubMarkMaterial()
        {
            SetMaterialAndColorToRenderer(m_bindScript.m_subRenderer, m_flagSubMarkMaterial, m_flagSubMarkColor);
        }

        /// <summary>
        /// Completion requires only the base and line materials and the staff instance. The mark
        /// materials are not waited for, so the callback can fire before the marks appear.
        /// </summary>
        void FinishedFlagUpdate()
        {
            if (m_flagBaseMaterial != null && m_flagLineMaterial != null && m_flagStaffInstance != null)
            {
                if (null != OnUpdateChange)
                {
                    OnUpdateChange();
                }
            }
        }
    }
}
