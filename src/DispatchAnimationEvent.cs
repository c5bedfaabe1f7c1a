/*
 * Fills a dispatch-start panel with one portrait slot per dispatched class and keeps a callback to
 * run when the animation ends. StartLodingData activates the panel and sets the title texts. For
 * each class ID it loads portrait and frame textures and takes the name and level from the
 * engine's player info, then repositions the grid. EndEvent later runs the stored callback.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public class DispatchAnimationEvent : MonoBehaviour
{
    public GameObject[] characterObj;
    public UILabel titleLabel;
    public UILabel startTipLabel;
    public UILabel[] levelLabel;
    public UILabel[] nameLabel;
    public UITextureLoaderFromAssetBundle[] characterImage;
    public UITextureLoaderFromAssetBundle[] characterFrame;
    public UIGrid scrollGred;
  
    public Action m_endEvent;

    public void StartLodingData(List<int> dispatchInfo, Action showDispatchStartDialog)
    {
        gameObject.SetActive(true);
        titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchStart);
        startTipLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchStartTip);
        m_endEvent = showDispatchStartDialog;

        // Slot i mirrors dispatchInfo[i], so the list must not be longer than any slot array.
        // Slots past the list's end are left as they were.
        for (int i = 0; i < dispatchInfo.Count; ++i)
        {
            characterObj[i].SetActive(true);
            string spriteName = string.Empty;
            string frameName = string.Empty;

            // IDs 0–4 each get their own portrait; any other value falls through to the last one.
            if (dispatchInfo[i] == 0)
            {
                spriteName = "lobby_Guardian_00";
            }
            else if (dispatchInfo[i] == 1)
            {
                spriteName = "lobby_Guardian_01";
            }
             else if (dispatchInfo[i] == 2)
            {
                spriteName = "lobby_Guardian_02";
            }
            else if (dispatchInfo[i] == 3)
            {
                spriteName = "lobby_Guardian_03";
            }
             else if (dispatchInfo[i] == 4)
            {
                spriteName = "lobby_Guardian_04";
            }else
            {
                spriteName = "lobby_Guardian_05";
            }
            frameName = "cha_thumb_frame_Guardian";

            characterImage[i].SetTextureName(spriteName);
            characterFrame[i].SetTextureName(frameName);
            CreatureInfo info = Engine.Instance.GetPlayerInfo(dispatchInfo[i]);
            nameLabel[i].text = info.CreatureName;

            // Levels above the Max_Class_Level formula value show only the excess. With a value of
            // 60, a raw level of 65 reads LV.5.
            if (info.Level.RawValue > FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
            {
                levelLabel[i].text = "LV." + (info.Level.RawValue - FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value).ToString();
            }
            else
            {
                levelLabel[i].text = "LV." + info.Level.ToString();
            }
        }

        scrollGred.Reposition();
    }


    /// <summary>
    /// Does nothing when no callback was stored.
    /// </summary>
    public void EndEvent()
    {
        if (m_endEvent != null)
            m_endEvent();
    }


    
}
