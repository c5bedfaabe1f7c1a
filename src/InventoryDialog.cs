/*
 * Wraps the InventoryWindow on the same GameObject as a dialog. It reports showing and hiding
 * through dialogShow and raises the player's light quality while enabled. It turns
 * Engine.CullingMask off once the fade-in finishes and back on when closing. Fade-out and
 * DisposeDialog are ignored until the window reports LoadComplete.
 */
using System;
using Assets.Script.Engine;

public class InventoryDialog : DialogComponent
{
    /// <summary>
    /// Listeners get true in Start, and false on fade-out and on disposal.
    /// </summary>
    public Action<bool> dialogShow;

    private InventoryWindow m_inventoryWindow;

    public InventoryWindow Window { get { return m_inventoryWindow; } }

    protected override void Awake()
    {
        InitDepth();

        if (null == m_inventoryWindow)
        {
            m_inventoryWindow = gameObject.GetComponent<InventoryWindow>();
        }
    }

    protected override void Start()
    {
        if (dialogShow != null)
        {
            dialogShow(true);
        }

        // Shows a notice on a 1.5 second timer when any equipped item has expired, then closes an
        // open challenge dialog.
        if (Engine.Instance.InventoryManager.IsExistExpiredEquipItems())
        {
            Engine.Instance.UIContainer.CreateNotice(true,
                UIStringDatas.GetStringData(UIStringDatas.StringData.LimitedPopUpMessage),
                null,
                string.Empty,
                NoticeWindow.CloseType.Timer,
                1.5f);
        }

        ChallengeDialog dialog = Engine.Instance.UIContainer.GetLoadedDialog<ChallengeDialog>(UIBundleType.ChallengeDialog);

        if(dialog != null)
            dialog.fadeOutEffect();
    }

    /// <summary>
    /// Many-pixel lighting while shown and one-pixel lighting when hidden or disposed; skipped when
    /// there is no player.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();

        if (!Util.IsNull(Engine.Instance.Player))
            Engine.Instance.Player.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.ManyPixelLight);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        if (!Util.IsNull(Engine.Instance.Player))
            Engine.Instance.Player.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.OnePixelLight);
    }

    private void OnDispose()
    {
        base.OnDispose();

        if (!Util.IsNull(Engine.Instance.Player))
            Engine.Instance.Player.ChangeLimitLightQuality(CreatureShaderUtil.LightQuality.OnePixelLight);
    }

    public void DestroyDialog()
    {
        DisposeImplement();
    }


    protected override void FadeInFinished()
    {
        base.FadeInFinished();

        Engine.CullingMask(false);
    }

    public override void fadeOutEffect(float delayTime = 0)
    {
        // Closing is refused while the window is still loading.
        if (m_inventoryWindow != null && m_inventoryWindow.LoadComplete == false)
            return;

        Engine.CullingMask(true);

        if (dialogShow != null)
        {
            dialogShow(false);
        }

        base.fadeOutEffect(delayTime);
    }


    protected override void DisposeImplement()
    {
        Engine.CullingMask(true);

        if (m_inventoryWindow != null)
        {
            // The window's close and refresh run before base disposal.
            m_inventoryWindow.OnClose();
            m_inventoryWindow.OnRefreshDialog();
        }

        if (dialogShow != null)
        {
            dialogShow(false);
        }

        base.DisposeImplement();
    }

    public override void DisposeDialog()
    {
        if (m_inventoryWindow != null && m_inventoryWindow.LoadComplete == false)
            return;

        Dispose();
    }

    public void OnExitButtonClick(UnityEngine.GameObject target)
    {
        fadeOutEffect();
    }
}
