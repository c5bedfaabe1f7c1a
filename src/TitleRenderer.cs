/*
 * Draws one title cell in a list. SetData stores the title entry, loads its icon when the asset
 * name differs, and tints the icon by state. It then shows or hides the subtitle, the equipped
 * marker and the acquirable marker, and repositions the table. OnButtonClick sends the entry's
 * index to the callback given with the data.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

/// <summary>
/// 명예의 전당 타이틀의 각각의 정보 ( 타이틀,시작보상,완료보상,장착 )
/// </summary>
public class TitleRenderer : MonoBehaviour
{
    /// <summary>
    /// UITable 의 Sprite 사이즈 너비를 보정하기 위해 사용
    /// </summary>
    public UITable m_titleTable;
    public UILabel m_titleLabel;
	public UILabel m_subTitleLabel;

	public UITextureLoaderFromAssetBundle m_iconTexture;

	public GameObject m_isEquiped;
    public UIButtonIdentifier m_Identifier;
    public GameObject canAccquire;

    private static Color m_disabledColor = new Color(0f,0.58f,1f);
    private static Color m_enabledColor = new Color(1f,1f,1f);    

    private Action<int> OnClickEvent;

    public ServerLibrary.Packets.TitleInfo m_selectedTitleInfo { get; private set; } /// 타이틀의 정보

    public void SetData(ServerLibrary.Packets.TitleInfo data, Action<int> onClickEvent)
    {
        // A null entry returns before anything is stored, so the cell keeps its earlier content.
        if (data == null)
        {
            return;
        }

        m_selectedTitleInfo = data;
        
		/// 스프라이트
        if(m_iconTexture.assetName != m_selectedTitleInfo.IconURL)
        {
            m_iconTexture.SetTextureName(m_selectedTitleInfo.IconURL);
        }
               
        // The tint below uses m_enabledColor for states above 0 and m_disabledColor for 0 and -1.
        m_titleLabel.text = m_selectedTitleInfo.Name;
        
        /// - 버튼 활성화
        m_iconTexture.GetTexture().color = (m_selectedTitleInfo.TitleState > 0) ? m_enabledColor : m_disabledColor;
        OnClickEvent = onClickEvent;

        /// - 실패등의 경우 회색처리
        if (m_selectedTitleInfo.TitleState == -1)
		{
			/// 스프라이트
			if (m_iconTexture.assetName != m_selectedTitleInfo.IconURL)
			{
				m_iconTexture.SetTextureName(m_selectedTitleInfo.IconURL);
			}

			m_isEquiped.SetActive(false);
			m_subTitleLabel.gameObject.SetActive(false);

            canAccquire.SetActive(false);
        }
		else if (m_selectedTitleInfo.TitleState == 0)
		{
			m_isEquiped.SetActive(false);
			m_subTitleLabel.gameObject.SetActive(false);

            canAccquire.SetActive(false);
        }
		else if (m_selectedTitleInfo.TitleState == 1)
		{
			// State 1 marks the title as obtainable. States -1 and 0 hide all three markers, and
			// any other value leaves them as they were.
			m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GetPossible);
			m_isEquiped.SetActive(false);
			m_subTitleLabel.gameObject.SetActive(true);

            canAccquire.SetActive(true);
        }
		else if (m_selectedTitleInfo.TitleState == 2)
		{
			m_subTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TitleEquiped);
			// In state 2 the marker and subtitle appear only on the title the player has equipped.
			m_isEquiped.SetActive(m_selectedTitleInfo.Index == Engine.Instance.PlayerInfo.EquippedTitle);
			m_subTitleLabel.gameObject.SetActive(data.Index == Engine.Instance.PlayerInfo.EquippedTitle);

            canAccquire.SetActive(false);
		}

        // Runs after the subtitle is shown or hidden, so the table lays out its visible children
        // again.
        m_titleTable.Reposition();
    }

    public void OnButtonClick()
    {
        if ( OnClickEvent != null )
        {
            OnClickEvent(m_selectedTitleInfo.Index);
        }
    }

    public void RepositionTitles()
    {
        m_titleTable.Reposition();
    }
}
