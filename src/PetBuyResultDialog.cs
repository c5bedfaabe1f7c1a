/*
 * Shows the result of a pet purchase: its grade, name and a 3D model. A purchase effect plays
 * first while the result content is hidden, and escape is ignored from Awake until that effect
 * finishes. OnEndOfEffect then reveals the content and starts the particles and the model
 * animation. A retry button buys the same shop item again through a callback, and it is enabled
 * only when CheckPrice allows the gem price and the pet space.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

public class PetBuyResultDialog : DialogComponent
{
    [SerializeField]
    PetBuyEffectScript m_effectPrefab = null;
    [SerializeField]
    GameObject m_container = null;
    [SerializeField]
    UILabel m_gradeLabel = null;
    [SerializeField]
    UISprite m_gradeBG = null;
    [SerializeField]
    UILabel m_nameLabel = null;

    [SerializeField]
    UILabel m_titleLabel = null;
    [SerializeField]
    UIButton m_confirmButton = null;
    [SerializeField]
    UILabel m_confirmButtonLabel = null;
    [SerializeField]
    UIButton m_retryButton = null;
    [SerializeField]
    UILabel m_retryButtonLabel = null;
    [SerializeField]
    UILabel m_retryPurchaseLabel = null;

    [SerializeField]
    Transform m_modelAnchor = null;
    [SerializeField]
    ParticleSystem m_itemParticleEffect = null;
    [SerializeField]
    ParticleSystem m_titleParticleEffect = null;
    
    [SerializeField]
    Assets.Script.Engine.Pet.PetScript m_petModelPrefab = null;
    Assets.Script.Engine.Pet.PetScript m_modelObj = null;

    PetBuyEffectScript m_effect = null;

    int m_shopID = 0;
    int m_price = 0;

    System.Action<int> m_retryCallBack = null;

    protected override void Awake() 
    {
        // Cleared again in OnEndOfEffect, so escape cannot close the dialog before the effect
        // ends.
        IgnoreESCEvent = true;    
    }

    protected override void Start()
    {
        m_confirmButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm);
    }

    public void SetData(InventoryItem item)
    {
        string color = UIDefines.ItemGradeToColorCode(item.Info.Grade, ItemCategory.Equip);
        // The grade text is wrapped in a colour code and the NGUI "[-]" closing tag.
        m_gradeLabel.text = string.Format("{0}{1}[-]", color, UIDefines.SystemGradeToDisplayGrade(item.Info.Grade));
        m_gradeBG.spriteName = UIDefines.PetGradeBGSelect(item.Info.Grade);
        m_nameLabel.text = item.Info.Name;
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BuyComplete);

        InitModel(item.ItemTableID);
        InitEffect(item);
    }

    public void SetRetryPurchase(int shopID, int price, System.Action<int> callBack)
    {
        // m_shopID must be stored before CheckPrice runs, because CheckPrice reads the shop item
        // from this field.
        m_shopID = shopID;
        m_price = price;
        m_retryCallBack = callBack;

        bool canPurchase = CheckPrice(PurchaseType.Gem, price);

        m_retryButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RetryBuy);
        if (canPurchase)
        {
            // The "##,###" format writes 1234 as 1,234 and 0 as an empty string.
            m_retryPurchaseLabel.text = price.ToString("##,###");
        }
        else
        {
            // When the price is unaffordable it is shown in a colour tag, and the button is
            // disabled below.
            m_retryPurchaseLabel.text = "[F40000]" + price.ToString("##,###") + "[-]";   
        }
        m_retryButton.isEnabled = canPurchase;
    }

    void InitModel(ItemTableID id)
    {
        // The model is created once. Later SetData calls reuse it and only swap its resource.
        if (m_modelObj == null)
        {
            m_modelObj = Instantiate(m_petModelPrefab) as Assets.Script.Engine.Pet.PetScript;
            m_modelObj.transform.parent = m_modelAnchor;
            m_modelObj.transform.localPosition = new Vector3(0, -130);
            m_modelObj.transform.localRotation = Quaternion.Euler(5, -156, 0);
            // The scale of 500 and the fixed offset and rotation place the model in UI space under
            // the anchor.
            m_modelObj.transform.localScale = new Vector3(500, 500, 500);
        }
        m_modelObj.SetResource(id);
    }

    void InitEffect(InventoryItem item)
    {
        // The effect instance is created once under the dialog and reused on later calls.
        if (m_effect == null)
        {
            m_effect = Instantiate(m_effectPrefab) as PetBuyEffectScript;
            m_effect.transform.parent = transform;
            m_effect.transform.localScale = Vector3.one;
            m_effect.transform.localPosition = Vector3.zero;
        }

        m_effect.gameObject.SetActive(true);
        m_effect.Play(item, OnEndOfEffect);
        // The content stays hidden and the particles stopped until the effect calls OnEndOfEffect.
        m_container.SetActive(false);

        m_itemParticleEffect.Stop();
        m_titleParticleEffect.Stop();
    }

    void OnEndOfEffect()
    {
        m_container.SetActive(true);
        m_effect.gameObject.SetActive(false);
        m_itemParticleEffect.Play();
        m_titleParticleEffect.Play();
        IgnoreESCEvent = false;
        m_modelObj.PlayAnimation("chaming");
    }

    public void OnButtonClick(GameObject obj)
    {
        if (m_confirmButton.gameObject == obj)
        {
            fadeOutEffect();
        }
        else if (m_retryButton.gameObject == obj)
        {
            // Passes the stored shop id to the retry callback and then closes the dialog.
            if (m_retryCallBack != null)
                m_retryCallBack(m_shopID);
            fadeOutEffect();
        }
    }

    /// <summary>
    /// Package and level package products also need free pet slots: total pet inventory minus the
    /// pets in the bag must be at least the package's bag count. For example, 30 total and 28 used
    /// leaves 2, which is less than a bag count of 3, so the result is false. Otherwise the balance
    /// for the given type is compared with the price, and types not listed return false.
    /// </summary>
    bool CheckPrice(PurchaseType type, int price)
    {
        WrapShopItemInfo item = Engine.Instance.ShopDataManager.GetShopItem(m_shopID);
        if(item.Info.ProductType == ProductType.PackageItem)
        {
            int count = PackageItemTable.Get(item.Info.PackageItemID).BagCount;
            int slotCount = Engine.Instance.InventoryManager.TotalPetInventoryCount - Engine.Instance.InventoryManager.PetItemCountInBag;
            if(slotCount < count)
            {
                return false;
            }
        }

        if(item.Info.ProductType == ProductType.LevelPackageItem)
        {
            int count = LevelPackageItemTable.Get(item.Info.PackageItemID).BagCount;
            int slotCount = Engine.Instance.InventoryManager.TotalPetInventoryCount - Engine.Instance.InventoryManager.PetItemCountInBag;
            if(slotCount < count)
            {
                return false;
            }
        }

        switch (type)
        {
            case PurchaseType.Gem:
                return Engine.Instance.InventoryManager.CurrentGem.RawValue >= price;
            case PurchaseType.Gold:
                return Engine.Instance.InventoryManager.CurrentGold.RawValue >= price;
            case PurchaseType.HonorPoint:
                return Engine.Instance.InventoryManager.CurrentHonor >= price;
            case PurchaseType.Akkad:
                return Engine.Instance.InventoryManager.CurrentAkkad >= price;
        }
        return false;
    }
}
