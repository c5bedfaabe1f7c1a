/*
 * Shows the growth-package mission entries of the Base type, one renderer per entry under a grid.
 * Invalidate reloads the entries and rebinds the rows. It runs at Start and whenever MissionTable
 * raises OnMissionsUpdated while the dialog is enabled. A row click sends a mission reward request
 * for that entry's ID.
 */
using ServerLibrary.Packets;
using System.Collections;
using UnityEngine;

public class GrowthPackagePopupDialog : DialogComponent
{
    public const string RENDERER_PREFIX = "FreeDatas";

    [SerializeField]
    private UITextureLoaderFromAssetBundle m_backGroundTexture;
    [SerializeField]
    private string m_backGroundTextureName = "Event_PackageBG";
    [SerializeField]
    private UIButton m_closeButton;

    [SerializeField]
    private UIPanel m_freeChargeScrollViewPanel;
    [SerializeField]
    private UIGrid m_freeChargeGrid;

    [SerializeField]
    private UIScrollView m_scrollView;
    [SerializeField]
    private GrowthPackageItemRenderer m_freeRendererPrefab;

    [SerializeField]
    private GrowthPackageType m_targetType;

    private MissionGrowthPackageInfo[] m_freeDatas;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Paired with the removal in OnDisable, so a disabled dialog is not refreshed by mission
        // updates.
        MissionTable.OnMissionsUpdated += Invalidate;
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        MissionTable.OnMissionsUpdated -= Invalidate;
    }

    IEnumerator Start()
    {
        base.Start();

        Invalidate();

        // After the immediate reset inside Invalidate, the scroll position is reset once more four
        // frames later.
        yield return null;
        yield return null;
        yield return null;
        yield return null;

        m_scrollView.ResetPosition();
    }


    [ContextMenu("Execute")]
    void Invalidate()
    {
        m_targetType = ShopDataManager.DecideDisplayGrowthPackageType();

        m_backGroundTexture.SetTextureName(m_backGroundTextureName);
        m_freeDatas = MissionTable.GetMissionGrowthPackage(GrowthPackageType.Base);

        // The rows are always built from the Base list.
        SetRenderers(GrowthPackageType.Base, m_freeDatas);

        m_scrollView.ResetPosition();
    }

    private void SetRenderers(GrowthPackageType type, MissionGrowthPackageInfo[] datas)
    {
        var prefab = m_freeRendererPrefab;
        var parent = m_freeChargeGrid.transform;

        // Renderers are only ever added, from the current child count up to the entry count. For
        // example, with 3 children and 5 entries, FreeDatas3 and FreeDatas4 are created. Extra
        // children are never removed.
        for (int i = parent.childCount; i < datas.Length; ++i)
        {
            var renderer = Instantiate(prefab) as GrowthPackageItemRenderer;
            renderer.name = RENDERER_PREFIX + i;
            renderer.transform.parent = parent;
            renderer.transform.localScale = Vector3.one;

            renderer.OnReceive = FreeRewardReceive;
        }

        for (int i = 0; i < datas.Length; ++i)
        {
            // Assumes that grid child order matches entry index and that every child holds a
            // GrowthPackageItemRenderer.
            var renderer = parent.GetChild(i).GetComponent<GrowthPackageItemRenderer>();

            renderer.SetData(i, datas[i]);
        }
    }

    private void FreeRewardReceive(int index)
    {
        var process = Assets.Script.Engine.Engine.Instance.ContentsLogicManager.Get<MissionRewardAction>();
                // The index refers to m_freeDatas as last loaded by Invalidate, which must still
                // line up with the rows' indices.
                process.OnRequestToServer(MissionType.MISSION_TYPE_GROWTH_PACKAGE, m_freeDatas[index].ID);
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == m_closeButton.gameObject)
        {
            this.fadeOutEffect(0.0f);
        }
    }

}
