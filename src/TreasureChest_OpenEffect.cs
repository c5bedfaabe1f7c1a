/*
 * Plays a chest-opening animation showing the texture chosen by Init; when the animation calls
 * OnFinishAni, the object destroys itself and runs the callback stored by Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;

public class TreasureChest_OpenEffect : MonoBehaviour
{
    public UITextureLoaderFromAssetBundle m_chestSprite;

    public Action m_endAction;

    public void Init(TreasureBox_RewardInfo info, Action action)
    {
        m_endAction = action;

        m_chestSprite.SetTextureName(info.Icon_Name);
    }

    public void Init(List<RewardInfo> infoList, DispatchMapInfo dispatchInfo, Action action)
    {
        m_endAction = action;

        m_chestSprite.SetTextureName("Guildrangkingbox_01");
    }

    public void OnFinishAni()
    {
        Destroy(gameObject);

        m_endAction();
    }
}
