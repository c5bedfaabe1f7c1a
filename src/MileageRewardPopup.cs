/*
 * Shows a preview of the three mileage reward steps. For steps 1 to 3 it reads the required step
 * and points from MileageTable and the reward description from SelectedItemTable. It fills one
 * pair of labels per step and loads a single item texture.
 */
using Assets.Script.Common;
using Assets.Script.Engine;
using UnityEngine;

public class MileageRewardPopup : DialogComponent
{
    [SerializeField]
    private GameObject m_anchorLeft;
    [SerializeField]
    private GameObject m_anchorRight;
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_itemTexture;
    [SerializeField]
    private UILabel[] m_rewardStepLabel;
    [SerializeField]
    private UILabel[] m_rewardNameLabel;
    
    protected override void Awake()
    {
    } 
    protected override void Dispose()
    {      
        base.Dispose();
    }   
    public void OpenDialog()
    {
        SetRewardList();
    }

    public void CloseDialog()
    {
        // Closing goes through the overridden Dispose, which only defers to the base dialog.
        Dispose();
    }

    public void SetTexture(string textureName)
    {
        m_itemTexture.SetTextureName(textureName);
    }

    public void SetRewardList()
    {
        string contentString = UIStringDatas.GetStringData(UIStringDatas.StringData.MileageRewardPreviewStep1);
        string tempTextureName = "shop_equip_select_x";
        // Expects at least three entries in each label array and table entries for steps 1 to 3.
        for (int i = 0; i < 3; ++i)
        {
            int rewardStep = i + 1;
            MileageTable.MileageInfo info1 = MileageTable.Get(rewardStep);
            SelectedItemInfo info2 = SelectedItemTable.Get(rewardStep);
            m_rewardStepLabel[i].text = string.Format(contentString, info1.m_mileageRewardStep, info1.m_mileagePoint);
            m_rewardNameLabel[i].text = info2.m_desc;

            // Overwritten on each pass, so the texture shown is the icon of step 3.
            tempTextureName = info2.m_iconID;
        }

        SetTexture(tempTextureName);
    }
}
