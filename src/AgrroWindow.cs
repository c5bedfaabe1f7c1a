using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Board with four fixed slots, each showing the rank, name and aggro amount for one player.
/// </summary>
public class AgrroWindow : MonoBehaviour
{
    /// <summary>
    /// 내 그로 보드 스프라이트
    /// </summary>
    public UISprite m_selfSprite;

    /// <summary>
    /// 순위 타이틀 라벨
    /// </summary>
    public UILabel m_titleTitleLabel;

    /// <summary>
    /// 이름 타이틀 라벨
    /// </summary>
    public UILabel m_nameTitleLabel;

    /// <summary>
    /// 그로 양 타이틀
    /// </summary>
    public UILabel m_agrrowValueTitleLabel;
    
    /// <summary>
    /// 0번 랭커 순위
    /// </summary>
    public UILabel m_playerRanking0;
    /// <summary>
    /// 0번 랭커 이름
    /// </summary>
    public UILabel m_playerName0;
    /// <summary>
    /// 0번 랭커 그로
    /// </summary>
    public UILabel m_playerAgrro0;

    /// <summary>
    /// 1번 랭커 순위
    /// </summary>
    public UILabel m_playerRanking1;
    /// <summary>
    /// 1번 랭커 이름
    /// </summary>
    public UILabel m_playerName1;
    /// <summary>
    /// 1번 랭커 그로
    /// </summary>
    public UILabel m_playerAgrro1;

    /// <summary>
    /// 2번 랭커 순위
    /// </summary>
    public UILabel m_playerRanking2;
    /// <summary>
    /// 2번 랭커 이름
    /// </summary>
    public UILabel m_playerName2;
    /// <summary>
    /// 2번 랭커 그로
    /// </summary>
    public UILabel m_playerAgrro2;

    /// <summary>
    /// 3번 랭커 순위
    /// </summary>
    public UILabel m_playerRanking3;
    /// <summary>
    /// 3번 랭커 이름
    /// </summary>
    public UILabel m_playerName3;
    /// <summary>
    /// 3번 랭커 그로
    /// </summary>
    public UILabel m_playerAgrro3;

    private bool isVisible = false;

    /// <summary>
    /// The slot number is 0 to 3, and any other value falls into slot 3. When target is true, the
    /// whole row is drawn in red.
    /// </summary>
    public void SetData(int slotNumber, string rank, string name, int agrro, bool target)
    {
        if (!isVisible)
        {
            isVisible = true;
        }

        // Any data makes the board fully opaque.
        m_selfSprite.alpha = 1.0f;

        UILabel[] dataLabels = GetDataLabels(slotNumber);

        if (target)
        {
            dataLabels[0].text = "[FF0000]" + rank;
            dataLabels[1].text = "[FF0000]" + name;
            // The "##,###" format adds thousand separators, for example 12345 becomes "12,345". An
            // aggro of 0 gives an empty string.
            dataLabels[2].text = "[FF0000]" + agrro.ToString("##,###");
        }
        else
        {
            dataLabels[0].text = rank;
            dataLabels[1].text = name;
            dataLabels[2].text = agrro.ToString("##,###");
        }

        dataLabels = null;
    }
    

    /// <summary>
    /// Returns the rank, name and aggro labels in that order, which SetData relies on through
    /// indices 0 to 2.
    /// </summary>
    private UILabel[] GetDataLabels(int value)
    {
        List<UILabel> data = new List<UILabel>();

        if (value == 0)
        {
            data.Add(m_playerRanking0);
            data.Add(m_playerName0);
            data.Add(m_playerAgrro0);
        }
        else if (value == 1)
        {
            data.Add(m_playerRanking1);
            data.Add(m_playerName1);
            data.Add(m_playerAgrro1);
        }
        else if (value == 2)
        {
            data.Add(m_playerRanking2);
            data.Add(m_playerName2);
            data.Add(m_playerAgrro2);
        }
        else
        {
            data.Add(m_playerRanking3);
            data.Add(m_playerName3);
            data.Add(m_playerAgrro3);
        }

        return data.ToArray();
    }

   
}
