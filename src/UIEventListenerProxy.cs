using UnityEngine;
using Assets.Script.Engine;

/// <summary>
/// 게임 쪽 이벤트를 UI 개체에 옮겨 주는 컴포넌트. UIEventListener처럼 Get으로 붙이고, 붙은 개체가
/// 켜져 있는 동안만 이벤트를 받는다.
/// </summary>
public class UIEventListenerProxy : MonoBehaviour
{
    public delegate void OnEvent();

    /// <summary>
    /// 인벤토리(재화 포함)가 바뀔 때.
    /// </summary>
    public event OnEvent OnInventoryChanged;

    private InventoryManager m_inventoryManager;

    public static UIEventListenerProxy Get(GameObject go)
    {
        UIEventListenerProxy proxy = go.GetComponent<UIEventListenerProxy>();
        if (proxy == null)
        {
            proxy = go.AddComponent<UIEventListenerProxy>();
        }
        return proxy;
    }

    private void OnEnable()
    {
        if (Engine.Instance != null && Engine.Instance.InventoryManager != null)
        {
            m_inventoryManager = Engine.Instance.InventoryManager;
            m_inventoryManager.InventoryChanged += InventoryChanged;
        }
    }

    private void OnDisable()
    {
        if (m_inventoryManager != null)
        {
            m_inventoryManager.InventoryChanged -= InventoryChanged;
            m_inventoryManager = null;
        }
    }

    private void InventoryChanged()
    {
        if (OnInventoryChanged != null)
        {
            OnInventoryChanged();
        }
    }
}
