/*
 * Shows the rewards for one weekday as a vertical list. SetData reads the table rows for that day,
 * keeps only rows whose map passes IsValidate, creates one renderer per row under the grid,
 * resizes the background to fit and sets the title.
 */
using UnityEngine;
using ServerLibrary.Packets;
using System.Collections.Generic;
using System.Linq;

public class DayRewardPopupDialog : DialogComponent
{
    public DayRewardListRenderer rewardListRendererPrefab;
    public UIGrid uiGrid;
    public UILabel titleLabel;
    public UIButton closeButton;
    [SerializeField]
    private UISprite m_backgroundImage;

    public void SetData(WeekdayType dayType)
    {
        DayOfWeekInfo[] infos = DayOfWeekTable.GetInfo(dayType);
        List<DayOfWeekInfo> infoList = new List<DayOfWeekInfo>();
        for (int i = 0; i < infos.Length; ++i)
        {
            MapID mapID = new MapID(infos[i].MapId);
            if (IsValidate(mapID))
            {
                infoList.Add(infos[i]);
            }
        }
        CreateList(infoList.ToArray());
        // Sizing uses the count of kept rows, so the background matches the list even when rows
        // are dropped.
        SetPanelSize(infoList.Count);
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DayDungeonRewardListTitle);
    }

    void CreateList(params DayOfWeekInfo[] infos)
    {
        if (infos == null)
            return;

        if (rewardListRendererPrefab == null)
            return;

        for (int i = 0; i < infos.Length; ++i)
        {
            // Each row is placed at the origin with unit scale and named after its level, and
            // Reposition then lays out all rows once the loop ends.
            DayRewardListRenderer listRenderer = Instantiate(rewardListRendererPrefab);
            listRenderer.transform.parent = uiGrid.transform;
            listRenderer.transform.localPosition = Vector3.zero;
            listRenderer.transform.localScale = Vector3.one;
            listRenderer.transform.name = infos[i].Level.ToString();
            listRenderer.SetData(infos[i]);
        }

        uiGrid.Reposition();
    }

    private bool IsValidate(MapID mapID)
    {
        MapTable.MapInfo info = MapTable.Get(mapID);
        // A map missing from MapTable, or one whose PreviousMap is -1, is left out of the list.
        if (info == null || (info != null && info.PreviousMap == -1))
        {
            return false;
        }
        return true;
    }

    private void SetPanelSize(int cellCount)
    {
        // Height is truncated to an int before the fixed 95 margin is added; for example, 4 rows
        // at a cell height of 100 give 400 + 95 = 495.
        int height = (int)(cellCount * uiGrid.cellHeight);

        m_backgroundImage.height = height + 95;
    }

    public void OnClickCloseButton()
    {
        this.fadeOutEffect(0f);
    }
}
