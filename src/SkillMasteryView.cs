/*
 * Shows the mastery slots of one skill tab and lets the player pick one mastery effect per slot,
 * holding the picks in a pending change list that the caller reads back. SetData or Reflash loads
 * the equipped IDs, slot data, used SP and slot names, then draws the slots. Clicking a slot lists
 * its effects, and clicking an effect may record a pending pick. Slots are indexed two ways:
 * m_selectSlotIdx counts data slots from 0, while SelectSlotIndex adds SlotSmallCount, the number
 * of leading placeholder slots, to address the four UI slots and the SP and attribute arrays.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class SkillMasteryView:MonoBehaviour
{
    #region mastery data
    /// <summary>
    /// SP needed per absolute slot; SetMasteryData replaces these starting values on every load.
    /// </summary>
    int[] MasteryRequireSP =new int[] { 10,20,30,40};
    string[] MasteryAttributeName = new string[] { "Attribute_01", "Attribute_02", "Attribute_03", "Attribute_04" };
    /// <summary>
    /// Pending picks for this tab; SkillMasteryIDs is indexed by data slot, and only positive
    /// entries count as picks.
    /// </summary>
    ServerSkillMasteryInfo m_changeInfo=new ServerSkillMasteryInfo();
    #endregion
    #region skill data
    const int MaxSlotCount = 4;
    public SkillMasteryDialogRenderer[] m_SkillMasterySlots;
    public SkillMasteryDialogRenderer[] m_SkillMasteryEffects;
    #endregion
    #region skill variable
    SkillDialog m_dialog;
    int m_selectSlotIdx;
    int m_selectTabIndex;
    int[] m_masterylist;
    /// <summary>
    /// One entry per data slot: the key is the SP the slot needs, and the value maps each mastery
    /// ID to its table row.
    /// </summary>
    List<KeyValuePair<int, Dictionary<int, SkillMasteryTable.SkillMasteryData>>> m_slotDatas;
    Dictionary<int, string> m_masterySlotNameDic;
    int[] m_spCounts;
    int m_selectMasteryID;
    SkillMasteryManager m_masteryManager;
    SkillMasteryManager MasteryManager
    {
        get
        {
            if (m_masteryManager==null)
            {
                m_masteryManager = Engine.Instance.Player.SkillMasteryManager;
            }
            return m_masteryManager;
        }
    }
    #region public method
    public void ClearChangeList()
    {
        m_changeInfo.SkillMasteryIDs = null;
    }
    /// <summary>
    /// The match check runs before the write. If the pending picks already equal the equipped list,
    /// the whole pending list is dropped and masteryID is not stored. Otherwise masteryID goes into
    /// the selected data slot, inside a new all -1 array when no list exists yet.
    /// </summary>
    public void SetChangeList(int requireSP,int masteryID)
    {
        if (!ChangeSKillMasteryIDs())
        {
            m_changeInfo.SkillMasteryIDs = null;
            return;
        }
        if (!m_changeInfo.IsInvalid)
        {
            m_changeInfo.SkillMasteryIDs[m_selectSlotIdx] = masteryID;
        }
        else
        {
            m_changeInfo.SkillMasteryIDs = new int[] { -1, -1, -1,-1};
            m_changeInfo.SkillMasteryIDs[m_selectSlotIdx] = masteryID;
        }
    }

    /// <summary>
    /// True when there is no pending list, or when any of the first m_masterylist.Length pending
    /// entries differs from the equipped one.
    /// </summary>
    bool ChangeSKillMasteryIDs()
    {
        if (m_changeInfo.IsInvalid)
        {
            return true;
        }
        for (int i = 0;i< m_masterylist.Length;i++)
        {
            if (m_changeInfo.SkillMasteryIDs[i]!=m_masterylist[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Passing true to Reflash keeps the restored picks instead of clearing them.
    /// </summary>
    public void SetChangeList(ServerSkillMasteryInfo backupChangeList)
    {
        m_changeInfo = backupChangeList;
        
        Reflash(true);
    }
    public int SelectRequireSp
    {
        get
        {
            return MasteryRequireSP[SelectSlotIndex];
        }
    }
    public int SelectSlotIndex
    {
        get
        {
            // Example: three data slots make SlotSmallCount 1, so data slot 0 maps to absolute
            // slot 1.
            return m_selectSlotIdx + SlotSmallCount;
        }
    }
    string AttributeName
    {
        get
        {
            return MasteryAttributeName[SelectSlotIndex];
        }
    }

    int SlotSmallCount
    {
        get
        {
            return MaxSlotCount - m_slotDatas.Count;
        }
    }

    public void SetData(int tabIndex,SkillDialog dialog)
    {
        m_dialog = dialog;
        m_selectTabIndex = tabIndex;
        m_changeInfo.TabIndex = (byte)tabIndex;
        m_changeInfo.SkillMasteryType = Engine.Instance.Player.SkillMasteryManager.CurrentSetNum;
        ClearChangeList();
        Reflash();
    }

    /// <summary>
    /// Slot data must load before the names and renderers, because SlotSmallCount and the SP keys
    /// used to look up slot names both come from it.
    /// </summary>
    public void Reflash(bool isReflashChangInfo = false)
    {
        if (!isReflashChangInfo)
        {
            m_changeInfo.SkillMasteryIDs = null;
        }

        SetMasteryData(m_selectTabIndex);
        m_masterySlotNameDic = SkillMasteryTable.GetMasterySlotNameList(Engine.Instance.Player.ClassID, m_selectTabIndex);
        SetMasteryRenderer();
    }

    void SetMasteryData(int tabIndex)
    {
        m_masterylist = MasteryManager.GetMasteryIDs(tabIndex);
        m_slotDatas = MasteryManager.GetSlotDatas(tabIndex);
        m_spCounts = Engine.Instance.Player.SkillGrownManager.UsedSPCountByGroup();
        // Example: slot keys 20, 30 and 40 give SlotSmallCount 1 and the array {-1, 20, 30, 40}.
        MasteryRequireSP = new int[] { -1, -1, -1, -1 };
        int idx = SlotSmallCount;
        foreach (var alpha in m_slotDatas)
        {
            MasteryRequireSP[idx++] = alpha.Key;
        }
    }

    void InitEffectRenderer()
    {
        m_selectMasteryID = 0;
        foreach (var alpha in m_SkillMasteryEffects)
        {
            alpha.ChangeToggleState(false);
        }
    }
    
    void SetMasteryRenderer()
    {
        SetSlotRenederer();
    }

    /// <summary>
    /// Effect renderers are filled in dictionary order, the one matching masteryID is toggled on,
    /// and any renderers left over are hidden.
    /// </summary>
    void SetEffectRenderer(int masteryID,Color []colors)
    {
        if (m_slotDatas.Count <= 0)
            return;
        var alphaList = GetSelectedMasteryDatas();
        CanBeToggleMasteryEffect(true);
        var cnt = 0;
        foreach (var alphaMastery in alphaList.Values)
        {
            m_SkillMasteryEffects[cnt].gameObject.SetActive(true);
            m_SkillMasteryEffects[cnt].SetDataEffect(alphaMastery.Mastery_ID, alphaMastery, alphaMastery.Mastery_Name, OnSelectMasteryEffect);
            m_SkillMasteryEffects[cnt].ChangeToggleState(masteryID == alphaMastery.Mastery_ID);
            m_SkillMasteryEffects[cnt].SetOverSpriteColors(colors);
            ++cnt;
        }
        for (; cnt < m_SkillMasteryEffects.Length; cnt++)
        {
            m_SkillMasteryEffects[cnt].gameObject.SetActive(false);
        }
    }
    void CanBeToggleMasteryEffect(bool canbe)
    {
        for (var idx = 0; idx < m_SkillMasteryEffects.Length; idx++)
        {
            m_SkillMasteryEffects[idx].ToggleOptionCanBe(canbe);
        }
    }
    
    Dictionary<int, SkillMasteryTable.SkillMasteryData> GetSelectedMasteryDatas()
    {
        return m_slotDatas[m_selectSlotIdx].Value;
    }

    /// <summary>
    /// Placeholder slots get fixed settings and no click callback. Each data slot shows its pending
    /// or equipped mastery and is banned while the tab's used SP is below its requirement. Only the
    /// first data slot starts toggled on. absoluteIndex counts data slots and comes back as idx in
    /// OnSelectMasterySlot; absoluteIndex2 is the matching absolute slot.
    /// </summary>
    void SetSlotRenederer()
    {
        bool isFirstToggle = true;
        int absoluteIndex = 0;
        for (var idx = 0; idx < m_SkillMasterySlots.Length; idx++)
        {
            if (SlotSmallCount > idx)
            {
                m_SkillMasterySlots[idx].SetDataSlot(idx, -1,null,  true, true, UIStringDatas.GetStringData(UIStringDatas.StringData.MasteryTypeName1), null);
                continue;
            }

            var absoluteIndex2 = absoluteIndex + SlotSmallCount;
            var requireSP = MasteryRequireSP[absoluteIndex2];
            var masteryID = GetMasteryID(absoluteIndex);
            var datas = m_slotDatas[absoluteIndex].Value;
            var ismasterBan = UseSpCount < requireSP;
            
            // A banned slot still shows a mastery that is set; an empty slot (-1 or 0) passes no
            // data.
            if (ismasterBan || masteryID==-1 || masteryID==0)
            {
                SkillMasteryTable.SkillMasteryData alphaData = null;
                if (masteryID>0)
                {
                    alphaData = datas[masteryID];
                }
                m_SkillMasterySlots[idx].SetDataSlot(absoluteIndex, requireSP,alphaData, ismasterBan, false, m_masterySlotNameDic[requireSP], OnSelectMasterySlot);
            }
            else
            {
                m_SkillMasterySlots[idx].SetDataSlot(absoluteIndex, requireSP, datas[masteryID], ismasterBan, false, m_masterySlotNameDic[requireSP], OnSelectMasterySlot);
            }
            m_SkillMasterySlots[idx].ChangeToggleState(isFirstToggle);

            absoluteIndex++;
            isFirstToggle = false;
            
        }
    }


    int UseSpCount
    {
        get
        {
            // Tabs are read as 1-based here: tab 1 reads element 0.
            return m_spCounts[m_selectTabIndex - 1];
        }
    }

    /// <summary>
    /// Clicking the current pick again on a slot whose SP requirement is unmet clears the pick to
    /// -1. Otherwise the pick is taken, and effect toggling is switched off when the slot already
    /// holds a pending or equipped mastery.
    /// </summary>
    void OnSelectMasteryEffect(int masteryID, Color[] colors = null)
    {
        var isSaveToChangeBeing = UseSpCount >= GetMasteryrequireSp(SelectSlotIndex);

        if (!isSaveToChangeBeing && m_selectMasteryID == masteryID)
        {
            m_selectMasteryID = -1;
        }
        else
        {
            if (GetEquipMastery() > 0)
            {
                CanBeToggleMasteryEffect(false);
            }
            m_selectMasteryID = masteryID;
        }
        // 마스터리 효과 이펙트 교체하기
        if (isSaveToChangeBeing && m_masterylist[m_selectSlotIdx] <= 0)
        {
            // The pick becomes a pending change only when the requirement is met and the server
            // list has nothing equipped in this slot; the dialog is updated either way.
            EquipEffect();
            SetChangeList(SelectRequireSp,m_selectMasteryID);
        }
        
        m_dialog.SelectMastery(UseSpCount, SelectRequireSp, IsChange,m_selectMasteryID,AttributeName, -1);
    }

    bool IsChange
    {
        get
        {
            return !m_changeInfo.IsInvalid;
        }
    }

    public int GetMasteryrequireSp(int slotIdx)
    {
        return MasteryRequireSP[slotIdx];
    }
    /// <summary>
    /// SelectSlotIndex fits the UI slot array because placeholder slots fill its first positions.
    /// An ID with no table row changes nothing.
    /// </summary>
    void EquipEffect()
    {
        var alphaData = SkillMasteryTable.GetSkillMasteryData(m_selectMasteryID);
        if (alphaData == null)
        {
            return;
        }

        m_SkillMasterySlots[SelectSlotIndex].SetEffectIcon(alphaData.InPattern_Icon);
        m_SkillMasterySlots[SelectSlotIndex].SetSelectEffect(true);
    }

    /// <summary>
    /// idx is the data-slot index handed to the renderer in SetSlotRenederer. Effect state is reset
    /// before the slot's mastery is redrawn as the toggled effect.
    /// </summary>
    void OnSelectMasterySlot(int idx, Color[] colors)
    {
        m_selectSlotIdx = idx;

        // 이펙트 해제
        InitEffectRenderer();
        var equipmasteryID = GetEquipMastery();
        m_dialog.SelectMastery(UseSpCount,SelectRequireSp, IsChange,equipmasteryID, AttributeName,SelectSlotIndex);
        SetEffectRenderer(equipmasteryID, colors);

    }

    /// <summary>
    /// A positive pending pick wins over the equipped ID; -1 comes back when the slot lies past the
    /// end of the equipped list.
    /// </summary>
    int GetMasteryID(int slotIndex)
    {
        var masteryID = GetMasteryIDForChangInfo(slotIndex);
        if (masteryID>0)
        {
            return masteryID;
        }

        if (m_masterylist.Length>slotIndex)
        {
            return m_masterylist[slotIndex];
        }
        return -1;
    }

    int GetMasteryIDForChangInfo(int slotIndex)
    {
        if (!m_changeInfo.IsInvalid && m_changeInfo.SkillMasteryIDs[slotIndex]>0)
        {
            return m_changeInfo.SkillMasteryIDs[slotIndex];
        }
        return -1;
    }
    /// <summary>
    /// Same lookup as GetMasteryID for the selected data slot, but without the bound check on the
    /// equipped list.
    /// </summary>
    int GetEquipMastery()
    {
        var masteryID = GetMasteryIDForChangInfo(m_selectSlotIdx);

        if (masteryID>0)
        {
            return masteryID;
        }
        
        return m_masterylist[m_selectSlotIdx];
    }
    
    /// <summary>
    /// True when the picked ID is not equipped in any slot of the tab.
    /// </summary>
    public bool IsChangeMastery()
    {
        for (var idx = 0; idx < m_masterylist.Length; idx++)
        {
            if (m_masterylist[idx]==m_selectMasteryID)
            {
                return false;
            }
        }
        return true;
    }

    public bool HasChange()
    {
        return !m_changeInfo.IsInvalid;
    }

    public ServerSkillMasteryInfo GetChangeInfo()
    {
        return m_changeInfo;
    }
    #endregion
    #endregion
}
