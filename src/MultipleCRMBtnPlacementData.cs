/*
 * Stores layout presets, keyed by name, for the multi-product CRM dialog: buy button positions and
 * collider sizes, stack label positions and preview button positions, all serialized on this
 * component. Each Add method captures a GameObject's current local position, plus its child
 * BoxCollider size for buttons, and appends it to the preset with that key. Each Remove method
 * pops that list's last entry. MultipleCRMDialog looks a preset up by key and applies its entries
 * by list index.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultipleCRMBtnPlacementData : MonoBehaviour
{
    /// <summary>
    /// The position of an entry in m_placementInfos is the index of the buy button it is applied
    /// to.
    /// </summary>
    [System.Serializable]
    public class BtnPlacementInfo
    {
        public Vector3 m_btnPos;
        public Vector3 m_boxColliderSize;

        /// <summary>
        /// When left empty, the button keeps its disabled sprite and sprite sizes. Otherwise
        /// MultipleCRMDatas swaps in this sprite name and resizes the child sprites to the collider
        /// size.
        /// </summary>
        public string m_disableString = string.Empty;
    }

    [System.Serializable]
    public class StackPlacementInfo
    {
        public Vector3 m_pos;
    }

    [System.Serializable]
    public class PrevPlacementInfo
    {
        public Vector3 m_pos;
    }

    [System.Serializable]
    public class MultipleDicInfo
    {
        public string m_keyName = string.Empty;
        public List<BtnPlacementInfo> m_placementInfos = new List<BtnPlacementInfo>();
        public List<StackPlacementInfo> m_stackPlacementInfoList = new List<StackPlacementInfo>();
        public List<PrevPlacementInfo> m_prevPlacementInfoList = new List<PrevPlacementInfo>();
        /// <summary>
        /// These flags decide whether the stack and preview lists are applied at all; the buy
        /// button list is always applied.
        /// </summary>
        public bool m_isActiveStack = false;
        public bool m_isActivePrev = false;
    }


    public List<MultipleDicInfo> m_multipleBtnInfoList;


    //CRM 버튼 배치 정보 
    public void AddTargetList()
    {
        // A new entry starts with an empty key, which must be set before a lookup by name can
        // reach it.
        MultipleDicInfo newInfo = new MultipleDicInfo();
        m_multipleBtnInfoList.Add(newInfo);
    }

    public void AddPlacementButtonInfo(string keyName, GameObject go)
    {
        MultipleDicInfo mutipleInfo = GetMutipleInfo(keyName);

        if (mutipleInfo == null) return;

        BtnPlacementInfo info = new BtnPlacementInfo();

        info.m_btnPos = go.transform.localPosition;
        // go or one of its children must have a BoxCollider, or reading size fails.
        info.m_boxColliderSize = go.GetComponentInChildren<BoxCollider>().size;
        mutipleInfo.m_placementInfos.Add(info);
    }

    public void AddPlacementPrevInfo(string keyName, GameObject go)
    {
        MultipleDicInfo mutipleInfo = GetMutipleInfo(keyName);

        if (mutipleInfo == null) return;

        PrevPlacementInfo info = new PrevPlacementInfo();

        info.m_pos = go.transform.localPosition;
        mutipleInfo.m_prevPlacementInfoList.Add(info);
    }

    public void AddPlacementStackInfo(string keyName, GameObject go)
    {
        MultipleDicInfo mutipleInfo = GetMutipleInfo(keyName);

        if (mutipleInfo == null) return;

        StackPlacementInfo info = new StackPlacementInfo();

        info.m_pos = go.transform.localPosition;
        mutipleInfo.m_stackPlacementInfoList.Add(info);
    }

    public MultipleDicInfo GetMutipleInfo(string keyName)
    {
        // Find returns the first match, so any later entry with a duplicate key is never reached.
        return m_multipleBtnInfoList.Find(x => x.m_keyName == keyName);
    }

    public void RemoveMutipleDicInfo(string keyName)
    {
        MultipleDicInfo mutipleInfo = GetMutipleInfo(keyName);

        if( mutipleInfo == null ) return;
        // A missing key is ignored; only the first entry with that key is removed.
        m_multipleBtnInfoList.Remove(mutipleInfo);
    }

    public void RemovePlacementButtonInfo(string keyName)
    {
        MultipleDicInfo mutipleInfo = GetMutipleInfo(keyName);

        if (mutipleInfo == null) return;
        if( mutipleInfo.m_placementInfos.Count <= 0 ) return;

        // Removes only the most recently added entry, undoing the last AddPlacementButtonInfo call
        // for this key.
        mutipleInfo.m_placementInfos.RemoveAt(mutipleInfo.m_placementInfos.Count - 1);
    }

    public void RemovePlacementPrevInfo(string keyName)
    {
        MultipleDicInfo mutipleInfo = GetMutipleInfo(keyName);

        if (mutipleInfo == null) return;

        if (mutipleInfo.m_prevPlacementInfoList.Count <= 0) return;
        mutipleInfo.m_prevPlacementInfoList.RemoveAt(mutipleInfo.m_prevPlacementInfoList.Count - 1);
    }

    public void RemovePlacementStackInfo(string keyName)
    {
        MultipleDicInfo mutipleInfo = GetMutipleInfo(keyName);

        if (mutipleInfo == null) return;

        if (mutipleInfo.m_stackPlacementInfoList.Count <= 0) return;
        mutipleInfo.m_stackPlacementInfoList.RemoveAt(mutipleInfo.m_stackPlacementInfoList.Count - 1);
    }

}
