using UnityEngine;

/// <summary>
/// 메뉴 버튼 묶음. 켜진 버튼들을 그리드로 늘어놓고 그 수만큼 배경을 늘인다.
/// </summary>
public class MenuButtonContainer : MonoBehaviour
{
    public UIGrid m_grid;

    /// <summary>
    /// 버튼 수에 맞춰 늘이는 배경.
    /// </summary>
    public UIWidget m_stretchedBG;

    /// <summary>
    /// 배경에서 버튼들 바깥으로 남기는 폭.
    /// </summary>
    public int m_padding = 0;

    public void UpdateStretchedBG()
    {
        if (m_grid == null)
        {
            return;
        }

        int count = 0;
        for (int i = 0; i < m_grid.transform.childCount; i++)
        {
            if (m_grid.transform.GetChild(i).gameObject.activeSelf)
            {
                count++;
            }
        }

        m_grid.Reposition();

        if (m_stretchedBG == null)
        {
            return;
        }

        if (m_grid.arrangement == UIGrid.Arrangement.Vertical)
        {
            m_stretchedBG.height = (int)(m_grid.cellHeight * count) + m_padding;
        }
        else
        {
            m_stretchedBG.width = (int)(m_grid.cellWidth * count) + m_padding;
        }

        m_stretchedBG.gameObject.SetActive(count > 0);
    }
}
