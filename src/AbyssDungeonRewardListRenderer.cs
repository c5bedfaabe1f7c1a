/*
 * Shows one reward tier as a titled row of up to four icon slots. SetData fills slots in a fixed
 * order (gold, gem, first package, second package) and skips empty rewards, so the filled slots
 * always run from slot 0 with no gaps. m_rendererIndex is the cursor shared by SetData,
 * SetRenderer and SetDisableRederer; the slots it does not reach are hidden before the grid is
 * laid out.
 */
using ServerLibrary.Packets;
using UnityEngine;

public class AbyssDungeonRewardListRenderer : MonoBehaviour
{
    private const int MaxRedererCount = 4;
    private const string GemURL = "shop_gem_1";
    private const string GoldURL = "shop_gold_1";

    public UILabel m_titleLabel;
    public GameObject m_currentCountGO;

    public UIGrid m_itemGrid;
    [Header("Reward Item")]
    public GameObject[] m_itemGO;
    private int m_rendererIndex;

    public void SetData(int i, StrategyRewardInfo info, bool isCurrentcount)
    {
        // Resetting the cursor lets a repeated call reuse slots from slot 0.
        m_rendererIndex = 0;
        // The title shows a 1-based tier number, so i = 0 displays 1.
        m_titleLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.PassRewardItems), i + 1);

        PackageItemInfo packageItem;

        // 재화
        if (info.gold.RawValue > 0)
        {
            SetRenderer(m_rendererIndex++, GoldURL, info.gold.RawValue);
        }
        if (info.gem.RawValue > 0)
        {
            SetRenderer(m_rendererIndex++, GemURL, info.gem.RawValue);
        }

        // 아이템
        packageItem = PackageItemTable.Get(info.Pack_0);
        // A package id not found in the table gives null, and that reward takes no slot.
        if (packageItem != null)
        {
            SetRenderer(m_rendererIndex++, packageItem.IconURL, packageItem.StackCount);
        }

        packageItem = PackageItemTable.Get(info.Pack_1);
        if (packageItem != null)
        {
            SetRenderer(m_rendererIndex++, packageItem.IconURL, packageItem.StackCount);
        }

        m_currentCountGO.SetActive(isCurrentcount);
        SetDisableRederer();
        // Repositioning after the slots are toggled lays out only the visible ones.
        m_itemGrid.Reposition();
    }

    void SetDisableRederer()
    {
        // This hides every slot from the cursor through slot 3. For example, gold plus one package
        // fill slots 0 and 1, so slots 2 and 3 are hidden.
        while (m_rendererIndex < 4)
        {
            m_itemGO[m_rendererIndex].SetActive(false);
            m_rendererIndex++;
        }
    }

    void SetRenderer(int index, string iconURL, long count)
    {
        m_itemGO[index].SetActive(true);
        m_itemGO[index].GetComponentInChildren<UITextureLoaderFromAssetBundle>().SetTextureName(iconURL);
        m_itemGO[index].GetComponentInChildren<UILabel>().text = "x" + count;
    }
}
