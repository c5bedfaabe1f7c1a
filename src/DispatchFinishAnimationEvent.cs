/*
 * Fills the dispatch-finish panel: it activates it, sets the captions and the map name found from
 * the dispatch's table map ID, shows a portrait for each dispatched class and adds one slot per
 * reward to the grid before laying it out.
 */
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using UnityEngine;

public class DispatchFinishAnimationEvent : MonoBehaviour
{
    public InventoryEquipSlot m_inventoryEquipRenderer;

    public GameObject[] characterObj;

    public UILabel titleLabel;
    public UILabel rewardTipLabel;
    public UILabel mainTitleLabel;
    public UILabel mainTitlTextLabel;
    public UIScrollView listScrollView;
    public UIGrid listGrid;

    public UITextureLoaderFromAssetBundle[] characterImage;

    public void FinishgData(List<RewardInfo> infoList, DispatchMapInfo dispatchInfo, Action showDispatchFinishDialog)
    {
        gameObject.SetActive(true);

        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchFinish);
        rewardTipLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchRewardItem);
        mainTitleLabel.text = DispatchMapTable.GetDispatchMapInfo(new MapID(dispatchInfo._TableMapID)).m_Map_Name;
        mainTitlTextLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchFinishTip);
        
        // Class types 0 to 4 each get their own texture name and any other value gets the last
        // one. characterObj and characterImage need at least as many entries as _ClassType.
        for (int i = 0; i < dispatchInfo._ClassType.Length; i++)
        {
            characterObj[i].SetActive(true);
            string characterID = string.Empty;

            if (dispatchInfo._ClassType[i] == 0)
            {
                characterID = "Dispatch_ch_00";
            }
            else if (dispatchInfo._ClassType[i] == 1)
            {
                characterID = "Dispatch_ch_01";
            }
            else if (dispatchInfo._ClassType[i] == 2)
            {
                characterID = "Dispatch_ch_02";
            }
            else if (dispatchInfo._ClassType[i] == 3)
            {
                characterID = "Dispatch_ch_03";
            }
            else if (dispatchInfo._ClassType[i] == 4)
            {
                characterID = "Dispatch_ch_04";
            }
            else
            {
                characterID = "Dispatch_ch_05";
            }

            characterImage[i].SetTextureName(characterID);
        }

        // Slots are added after any existing children without clearing them first; Reposition then
        // lays out the whole grid.
        for (int i = 0; i < infoList.Count; i++)
        {
            var item = Instantiate(m_inventoryEquipRenderer) as InventoryEquipSlot;
            item.transform.parent = listGrid.transform;
            item.transform.localScale = Vector3.one;

            item.SetData(infoList[i]);
        }

        listGrid.Reposition();
    }
}
