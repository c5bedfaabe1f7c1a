/*
 * Builds an NGUI drop-down list from one renderer prefab. Each option is a clone of that prefab,
 * set out in a line beside the title button in the chosen direction. SetData creates one clone per
 * string and spaces the clones by the prefab's BoxCollider size. It hands each clone OnSelectItem
 * as its click callback and sizes the background to cover the button plus the items. The toggle's
 * value decides whether the item anchor is shown, so choosing an item closes the list by turning
 * the toggle off.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SimpleDropDownMenu : MonoBehaviour {

	/// <summary>
	/// Direction in which the items stack away from the title button.
	/// </summary>
	public enum E_ALIGN
	{
		Left = 0,
		Right,
		Top,
		Bottom
	};

	#region editor field
	// 타이틀 부분
	[SerializeField] private UIToggle m_toggle;
	[SerializeField] private UILabel m_title;
	// 선택 안했을때 배경
	[SerializeField] private UISprite m_background;

	
	// 아이템이 보이는 곳
	// 버튼 바로 뒤에 빈게임 오브젝트로 버튼의 크기만큼 해주세요.
	[SerializeField] private GameObject m_rendererAnchor;
	
	// 드롭다운 메뉴의 아이템 하나하나의 프리팹입니다.
	// 드롭다운 메뉴가 생성이 되면 이 프리팹을 m_rendererAnchor 아래 만듭니다. UIButton혹은 Collider이 있는 프리팹이어야 합니다.
	[SerializeField] private SimpleDropDownMenuRenderer m_renderer;

	[SerializeField] private SimpleDropDownMenu.E_ALIGN m_align = SimpleDropDownMenu.E_ALIGN.Top;
	[SerializeField] private Vector2 m_offset = Vector2.zero;
	[SerializeField] private Vector2 m_panelOffset = Vector2.zero;
	#endregion

	private List<SimpleDropDownMenuRenderer> m_listItems = new List<SimpleDropDownMenuRenderer>();

	public Action<int> OnSelect { get; set; }

	// 아이템 데이터 세팅
	public void SetData(string[] items)
	{
		// Every clone shares the prefab's collider size, so one read gives the step between items.
		BoxCollider collider = m_renderer.GetComponent<BoxCollider>();
		for (int i = 0; i < items.Length; ++i)
		{
			SimpleDropDownMenuRenderer renderer = Instantiate();
			Vector3 pos = new Vector3();
			if (m_align == SimpleDropDownMenu.E_ALIGN.Left)
			{
				// Left and Right step by the collider width. With width 100 and m_offset.x 5, Left
				// puts item 0 at x = -105 and item 1 at x = -205: the offset is added once, not
				// per item.
				pos.x = collider.size.x * -(i + 1) - m_offset.x;
			}
			else if (m_align == SimpleDropDownMenu.E_ALIGN.Right)
			{
				pos.x = collider.size.x * (i + 1) + m_offset.x;
			}
			else if (m_align == SimpleDropDownMenu.E_ALIGN.Top)
			{
				// Top and Bottom also shift by half a height. With height 30 and no offset, Top
				// puts item 0 at y = -45 and item 1 at y = -75.
				pos.y = collider.size.y * -(i + 1) - m_offset.y - collider.size.y * 0.5f;
			}
			else
			{
				pos.y = collider.size.y * (i + 1) + m_offset.y + collider.size.y * 0.5f;
			}
			renderer.transform.localPosition = pos;
			renderer.SetData(i, items[i], OnSelectItem);
			m_listItems.Add(renderer);
		}

		// items needs at least one entry, because the title starts as the first string.
		m_title.text = items[0];

		SetPanelSize((int)collider.size.x, (int)collider.size.y, items.Length);
	}

	/// <summary>
	/// The background holds one cell per item plus one for the title, and m_offset is multiplied by
	/// the item count. Example: Top, a 100 x 30 collider, 3 items, m_panelOffset (10, 10) and zero
	/// m_offset give a 110 x 130 background.
	/// </summary>
	private void SetPanelSize(int width, int height, int itemCount)
	{
		int widthOffset = m_offset.x == 0 ? 0 : Mathf.RoundToInt(m_offset.x * itemCount);
		int heightOffset = m_offset.y == 0 ? 0 : Mathf.RoundToInt(m_offset.y * itemCount);

		if (m_align == SimpleDropDownMenu.E_ALIGN.Left || m_align == SimpleDropDownMenu.E_ALIGN.Right)
		{
			m_background.width = (int)(width * (itemCount + 1) + m_panelOffset.x + widthOffset);
			m_background.height = (int)(height + m_panelOffset.y + heightOffset);
		}
		else if (m_align == SimpleDropDownMenu.E_ALIGN.Bottom || m_align == SimpleDropDownMenu.E_ALIGN.Top)
		{
			m_background.width = (int)(width + m_panelOffset.x) + widthOffset;
			m_background.height = (int)(height * (itemCount + 1) + m_panelOffset.y) + heightOffset;
		}
	}

	// 모두 제거
	public void Clear()
	{
		for (int i = 0; i < m_listItems.Count; ++i)
		{
			Destroy(m_listItems[i].gameObject);
		}
		m_listItems.Clear();
	}

	private SimpleDropDownMenuRenderer Instantiate()
	{
		// Clones go under the anchor, or under this object when no anchor is set, so the anchor's
		// active state hides all items together. Scale is reset to one after reparenting.
		SimpleDropDownMenuRenderer renderer = GameObject.Instantiate(m_renderer) as SimpleDropDownMenuRenderer;
		renderer.transform.parent = (m_rendererAnchor != null) ? m_rendererAnchor.transform : base.transform;
		renderer.transform.localScale = Vector3.one;

		return renderer;
	}

	private void OnSelectItem(int nIndex)
	{
		// nIndex matches the order of m_listItems, which is the order in which SetData created the
		// clones.
		m_title.text = m_listItems[nIndex].Title;
		m_toggle.value = false;
		OnToggleChange();
		if (OnSelect != null)
		{			
			OnSelect(nIndex);
		}
	}

	// useCallBack == true : 직접 콜백을 실행
	public void SelectItem(int nIndex, bool useCallBack=false)
	{
		// Follows the same path as a click, but by default the listener is skipped, so callers can
		// restore a shown choice without their own handler running.
		m_title.text = m_listItems[nIndex].Title;
		m_toggle.value = false;
		OnToggleChange();
		if (OnSelect != null && useCallBack)
		{			
			OnSelect(nIndex);
		}
	}

	public void OnToggleChange()
	{
		if (m_rendererAnchor != null)
			m_rendererAnchor.SetActive(m_toggle.value);
	}

	public void SetEnable(bool bIsEnabled)
	{
		// Setting the toggle opens the item list (true) or closes it (false) through
		// OnToggleChange.
		m_toggle.value = bIsEnabled;
		OnToggleChange();
	}
}
