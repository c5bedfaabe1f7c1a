/*
 * A list row that shows one guardian mission in either the main or the sub layout, ticks it as
 * done when its quest state is 3, and reports clicks through a callback. SetData must run first,
 * since it stores the mission info and the callback that OnButtonClick later uses. OnButtonClick
 * turns on the highlight and passes the stored info back. UnButtonClick and OnSlectButtonClick let
 * the owning list clear the highlight or restore it, the latter only on the row whose mission ID
 * matches.
 */
using UnityEngine;
using System;
using ServerLibrary.Packets;

public class GuardianMissionListRenderer : MonoBehaviour
{
	public GameObject m_mainObj;
	public GameObject m_subObj;

	public UILabel m_mainTilteLabel;
	public UILabel m_mainTilteCountLabel;
	public UILabel m_subCountLabel;
	public UILabel m_subTilteLabel;
	public UILabel m_subTilteCountLabel;
	
	public GameObject m_completeSprite;
	public GameObject m_selectSprite;
	
	public bool m_slectType = false;

	public GuardianMissionTableInfo m_info;
	Action<GuardianMissionTableInfo> m_infoAction;

    public void SetData(GuardianMissionTableInfo info, GuardianMission_Type type, Action<GuardianMissionTableInfo> receiveAction = null)
    {
        m_info = info;
        m_infoAction = receiveAction;

        // Each SetData clears the highlight first, so a row that is filled again does not keep an
        // earlier selection.
        m_selectSprite.SetActive(false);

        // 報酬받은 것 : 체크 표시
        if (info.QuestState == 3)
		{
			m_completeSprite.SetActive(true);
		}
		else
        {
            m_completeSprite.SetActive(false);
        }

        // 메인 미션
        if (type == GuardianMission_Type.Main)
		{
			m_mainObj.SetActive(true);
			m_subObj.SetActive(false);
			
			m_mainTilteLabel.text = info.MissionName;
			m_mainTilteCountLabel.text = info.TypeText;
            m_subCountLabel.text = string.Empty;
        }
		// 보조 미션
        else if (type == GuardianMission_Type.Sub)
		{
			m_mainObj.SetActive(false);
			m_subObj.SetActive(true);
			
			m_subTilteLabel.text = info.MissionName;
			m_subTilteCountLabel.text = info.TypeText;
			m_subCountLabel.text = string.Empty;
        }
    }

	public void OnButtonClick()
    {
        // With no callback set, a click does nothing at all, not even highlight the row.
        if (m_infoAction != null)
		{
			if(m_selectSprite.activeSelf == false)
			{
				m_selectSprite.SetActive(true);
				m_slectType = true;
			}

			m_infoAction(m_info);
		}
    }

	public void UnButtonClick()
    {
        if (m_selectSprite.activeSelf)
		{
			m_selectSprite.SetActive(false);
		}
    }
	
	public void OnSlectButtonClick(GuardianMissionTableInfo info)
	{
		// Rows that were never filled have no info and ignore the call; the callback is not
		// invoked here.
		if (m_info != null)
		{
			if(m_info.ID == info.ID)
			{
				if(m_selectSprite.activeSelf == false)
				{
					m_selectSprite.SetActive(true);
				}
			}
		}
	}
}
