/*
 * Shows a single received item with a grade-dependent title and, for high grades, a particle
 * effect. Either SetData overload records the grade, sets the title and fills one
 * InventoryRenderer. It creates the renderer, with its effect, on the first call and reuses it
 * afterwards. The confirm button runs the better-equipment check and then disposes the dialog.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class ItemBuyResultDialog : DialogComponent
{
    public UnityEngine.GameObject m_itemPos = null;
    public InventoryRenderer m_inventoryRendererPrefeb = null;
    public UILabel m_titleLabel = null;
    public UILabel m_rewardValueLabel = null;
    public UnityEngine.GameObject m_effectObject = null;
    public UnityEngine.GameObject m_legendEffectObject = null;
    public UIButton m_confirmButton = null;
    public string m_audioID;

    private InventoryRenderer m_inventoryRenderer;
    private GradeType m_itemGrade;

    protected override void Start()
    {
        base.Start();
        if (m_audioID != string.Empty)
        {
            AudioController.Play(m_audioID);
        }
    }

    public void SetData(InventoryItem item, UIDefines.ItemRecieveType recieveType = UIDefines.ItemRecieveType.Receive)
    {
        m_itemGrade = item.Info.Grade;
        bool hasEffect = AttachEffect(item.Info.Grade);

        //누구에게 받았는지
        m_titleLabel.text = UIDefines.GetReciveTypeTitleString(recieveType , item.Info.Grade);

        //보상 확인 출력
        if (m_inventoryRenderer == null)
        {
            // The renderer and effect are created only once, so a later SetData with a higher
            // grade refreshes the item but adds no effect.
            InstantiateInventoryRenderer(hasEffect);
        }
        m_inventoryRenderer.setData(item, null);
    }

    public void SetData(StackInventoryItem item, UIDefines.ItemRecieveType recieveType = UIDefines.ItemRecieveType.Receive)
    {
        m_itemGrade = item.Info.Grade;
        bool hasEffect = AttachEffect(item.Info.Grade);

        //누구에게 받았는지
        m_titleLabel.text = UIDefines.GetReciveTypeTitleString(recieveType, item.Info.Grade);

        //보상 확인 출력
        if (m_inventoryRenderer == null)
        {
            InstantiateInventoryRenderer(hasEffect);
        }
        m_inventoryRenderer.setData(item, null);
    }

    private void InstantiateInventoryRenderer(bool hasEffect)
    {
        m_inventoryRenderer = Instantiate(m_inventoryRendererPrefeb);
        m_inventoryRenderer.transform.parent = m_itemPos.transform;
        m_inventoryRenderer.transform.localScale = UnityEngine.Vector3.one;
        m_inventoryRenderer.transform.localPosition = UnityEngine.Vector3.zero;

        if (hasEffect == true)
        {
            var effectObject = UnityEngine.Object.Instantiate(GetEffectObject(m_itemGrade)) as UnityEngine.GameObject;
            effectObject.transform.parent = m_itemPos.transform;
            effectObject.transform.localScale = UnityEngine.Vector3.one;
            effectObject.transform.localPosition = UnityEngine.Vector3.zero;

            // Depth is set to the next depth above the item renderer's widgets so that the
            // particles draw over the item.
            effectObject.GetComponent<UIParticleSystem>().depth = NGUITools.CalculateNextDepth(m_inventoryRenderer.gameObject);
        }
    }

    private UnityEngine.GameObject GetEffectObject(GradeType grade)
    {
        // Compares enum values: grades whose value is at or above S use the legend effect, and all
        // others use m_effectObject.
        return grade >= GradeType.S ? m_legendEffectObject : m_effectObject;
    }

    private bool AttachEffect(GradeType grade)
    {
        // Grades A, S, SS, SSS, SSS_2 and SSS_3 get an effect; every other grade returns false.
        switch (grade)
        {
            case GradeType.A:
            case GradeType.S:
            case GradeType.SS:
            case GradeType.SSS:
            case GradeType.SSS_2:
            case GradeType.SSS_3:
                return true;
            default:
                break;
        }
        return false;
    }

    public void OnButtonClick()
    {
        AudioController.Play("UI_enter");

        ShowBetterEquipItem();
        Dispose();
    }

    public void ShowBetterEquipItem()
    {
        Engine.Instance.BetterEquipedItemManager.CheckBetterEquip();
    }

}
