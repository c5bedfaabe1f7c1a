/*
 * Manages a row of TabButtons that share one toggle group, plus an optional list of content
 * objects matched to them by index. Switching a toggle on shows the content at the same index and
 * raises OnTabSelected. Init registers the button children of the grid, or of this object, and
 * Awake then marks the container initialized. Until then, text and selection requests are stored
 * and applied in Awake and Start. InvalidateTabbuttons divides maxWidth among the buttons, resizes
 * them and repositions the grid, whose callback then fits the result inside maxWidth by maxHeight.
 * It also runs in the editor through OnValidate and the context menu.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class TabContainer : MonoBehaviour
{
	public event Action<int> OnTabSelected;
	
	public GameObject	tabbuttonPrefab;

	[Obsolete("_tabs 멤버 변수로 대체함.")]
	public GameObject[] initTabs;
	/// <summary>
	/// A nonzero value is passed to NGUITools.AdjustDepth for each registered button, one frame
	/// after it is registered.
	/// </summary>
	public int tabbuttonMinDepth;
	public UIGrid alignmentContainer;
	public float tabbuttonPadding;
	public float maxWidth;
	public float maxHeight;

	private string[] initTabbuttonTexts;
    //불러오면서 탭버튼 생성한 것이 아닌 이미 씬상에서 생성해두는 경우는 여기에 설정해줌.
    //이렇게 하면 버튼마다 다른 처리를 해줄수 있음
    [SerializeField, Tooltip("탭버튼을 동적으로 생성하는 것이 아니라, 에디터 상에서 미리 생성해두는 경우, 각 탭버튼들을 이곳에 설정합니다.")]
    private List<GameObject> _tabs;

	private bool m_initialized;
	/// <summary>
	/// Index selected in Start. Writes to selectedTabbuttonIndex land here until Awake has run.
	/// </summary>
	public int initSelectIndex = -1;
	public Vector2 tabbuttonOffset = new Vector2(41.0f, 8.0f);
	public float tabbuttonMaxWidth = -1;

	/// <summary>
	/// When non-negative, buttons get UIButtonIdentifier ids counting up from this value in
	/// registration order.
	/// </summary>
	public int buttonIdentifierStartId = -1;

	private readonly List<TabButton> _tabbuttons = new List<TabButton>();
	
	[SerializeField]
	private int _toggleGroup = -1;
	
	public int toggleGroup 
	{
		get
		{
			if (_toggleGroup < 0) 
			{
				// A negative value means unset. A group number is then taken from the clock once
				// and cached, so all buttons of this container share it.
				_toggleGroup = Mathf.Abs((int)DateTime.Now.Ticks);
			}
			
			return _toggleGroup;
		}
	}
	
	public int selectedTabbuttonIndex 
	{
		get 
		{
			for (int i = 0; i < _tabbuttons.Count; i++) 
			{
				if (_tabbuttons[i].toggle.value) 
				{
					return i;
				}
			}
			
			// Returns 0 when no toggle is on, so having no selection looks the same as the first
			// tab.
			return 0;
		}
		
		set 
		{
			if (!m_initialized) 
			{
				initSelectIndex = value;
				return;
			}
			
			// Out-of-range values are ignored. Turning a toggle on lets the group turn the others
			// off and fires OnToggleChanged.
			if (0 <= value && value < _tabbuttons.Count) {
				if (_tabbuttons[value].toggle != null) 
				{
					_tabbuttons[value].toggle.value = true;
				}
			}
		}
	}
	
	public TabButton selectedTabbutton
	{
		get 
		{
			int selectedIndex = selectedTabbuttonIndex;
			if (0 <= selectedIndex && selectedIndex < _tabbuttons.Count) 
			{
				return _tabbuttons[selectedIndex];
			}
			
			return null;
		}
	}

	public GameObject selectedTab
	{
		get 
		{
			int selectedIndex = selectedTabbuttonIndex;
			// _tabs is matched to the buttons by index.
			if (0 <= selectedIndex && selectedIndex < _tabs.Count) 
			{
				return _tabs[selectedIndex];
			}
			
			return null;
		}
	}
	
	public IList<TabButton> tabbuttons 
	{
		get 
		{
			return _tabbuttons.AsReadOnly();
		}
	}
	
	public IList<GameObject> tabs 
	{
		get 
		{
			return _tabs.AsReadOnly();
		}
	}

	private void Awake() 
	{
		Init();
		// The flag must be set before the stored texts are applied, or SetTabbuttonText would just
		// store them again.
		m_initialized = true;
		
		if (initTabbuttonTexts != null) 
		{
			SetTabbuttonText(initTabbuttonTexts, false, true);
		}
	}
	
	private void Start() 
	{
		// Done in Start, after registration in Awake, so a selection requested before init takes
		// effect.
		if (0 <= initSelectIndex && initSelectIndex < _tabbuttons.Count) 
		{
			_tabbuttons[initSelectIndex].toggle.value = true;
		}
	}
	
    private void OnValidate() 
	{
		// Re-lays out an active container in the editor when its inspector values change.
		if (!Application.isPlaying && NGUITools.GetActive(this)) 
		{
			InvalidateTabbuttons();
		}
	}

    public void ClearAll()
    {
        // Objects are destroyed only in play mode; in the editor the lists are just emptied.
        if (Application.isPlaying)
        {
            foreach (TabButton tabbutton in _tabbuttons)
            {
                if (tabbutton != null)
                {
                    GameObject.Destroy(tabbutton.gameObject);
                }
            }

            foreach (GameObject tab in _tabs)
            {
                if (tab != null)
                {
                    GameObject.Destroy(tab);
                }
            }
        }

        _tabbuttons.Clear();
        _tabs.Clear();
    }

	private void Init() 
	{
		//이전 버전과의 호환을 위한 작업.
		#pragma warning disable 0612
		if (initTabs != null && initTabs.Length > 0) 
		{
			// Older scenes listed content in initTabs. It is copied into _tabs only when _tabs is
			// empty, and then dropped.
			if (_tabs == null || _tabs.Count == 0) 
			{
				_tabs = new List<GameObject>(initTabs);
			}
		}
		
		initTabs = null;
		#pragma warning restore 0612
		
		if (alignmentContainer == null) 
		{
			alignmentContainer = GetComponent<UIGrid>();
		}
		
		if (alignmentContainer != null)
		{
			// From here on, repositioning the grid calls OnRepositionGrid.
			alignmentContainer.onReposition = OnRepositionGrid;
		}
		
		Transform alignmentTransform = alignmentContainer != null ? alignmentContainer.transform : transform;
		int childCount = alignmentTransform.childCount;
		childCount = alignmentTransform.childCount;
		for (int i = 0; i < childCount; i++) 
		{
			Transform childTransform = alignmentTransform.GetChild(i);
			if (childTransform != null) 
			{
				// Children without a TabButton are skipped with a warning. RegisterTabbutton
				// ignores duplicates, so Init can run again in the editor.
				TabButton tabbutton = childTransform.GetComponent<TabButton>();
				if (tabbutton == null) 
				{
					Debug.LogWarning("TabButton missing: " + childTransform);
					continue;
				}
				
				RegisterTabbutton(tabbutton);
			}
		}

		if (Application.isPlaying) 
		{
			InvalidateTabbuttons();
		}
	}
	
	// grid.reposition을 이용해서 포지셔닝을 처리했을 경우 실행됨.
	public void OnRepositionGrid() {
		Transform cachedTransform	= alignmentContainer != null ? alignmentContainer.transform : transform;
		
		// The bounds cover all widgets under the grid. ConstrainRect gives the shift that moves
		// them inside a maxWidth by maxHeight area placed by the grid's pivot. For example, a
		// centered pivot (0.5, 0.5) with maxWidth 400 allows x from -200 to 200.
		Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(cachedTransform, cachedTransform, true, true);
		Vector2 min = new Vector2(bounds.min.x, bounds.min.y);
		Vector2 max = new Vector2(bounds.max.x, bounds.max.y);
		Vector2 pivotOffset			= alignmentContainer != null ? NGUIMath.GetPivotOffset(alignmentContainer.pivot) : Vector2.zero;
		
		float offsetX				= Mathf.Lerp(0, maxWidth, pivotOffset.x);
		float offsetY				= Mathf.Lerp(0, maxHeight, pivotOffset.y);
		
		Vector2 constrainMin		= new Vector2(-offsetX, -offsetY);
		Vector2 constrainMax		= new Vector2(maxWidth - offsetX, maxHeight - offsetY);
		
		Vector3 offset				= NGUIMath.ConstrainRect(min, max, constrainMin, constrainMax);

		// tabbuttonOffset is added on top only in play mode.
		if (Application.isPlaying) {
			offset.x += tabbuttonOffset.x;
			offset.y += tabbuttonOffset.y;
		}
		
		for(int i = 0; i < _tabbuttons.Count; ++i) {
			_tabbuttons[i].transform.localPosition += offset;
		}
	}

	[ContextMenu("Execute")]
	public void InvalidateTabbuttons() 
	{
		if (!Application.isPlaying) 
		{
			// In the editor, the children are rescanned first.
			Init();
		}
		
		if (maxWidth > 0 && alignmentContainer != null) 
		{
			// Zero buttons count as one. Example: maxWidth 600 with 4 buttons gives cells of 150,
			// or 120 if tabbuttonMaxWidth is 120.
			int buttonCount				= _tabbuttons.Count == 0 ? 1 : _tabbuttons.Count;
			float cellWidth				= maxWidth/buttonCount;
	
			//버튼의 크기는 maximum값을 넘어선 안됨.
			if (0 < tabbuttonMaxWidth) {
				cellWidth				= Mathf.Min(cellWidth, tabbuttonMaxWidth);
			}
			
			alignmentContainer.cellWidth = cellWidth;		
			float cellHeight =  maxHeight;
			// A non-positive maxHeight keeps the grid's own cell height.
			if (cellHeight <= 0) 
			{
				cellHeight = alignmentContainer.cellHeight;
			} 
			else 
			{
				alignmentContainer.cellHeight	= cellHeight;
			}
			
			if (cellWidth > 0) {
				for (int i = 0; i < _tabbuttons.Count; ++i) 
				{
					TabButton tabbutton = _tabbuttons[i];
					if (tabbutton.referenceWidget != null) 
					{
						// Each button is made narrower than its cell by tabbuttonPadding, leaving
						// a gap; 10 is the minimum width and height.
						NGUIMath.ResizeWidget(tabbutton.referenceWidget, tabbutton.referenceWidget.pivot, cellWidth - tabbuttonPadding, cellHeight>0 ? cellHeight : tabbutton.height, 10, 10);
					}
				}
			}
			
			// Leads to OnRepositionGrid through the onReposition hook that Init set.
			alignmentContainer.Reposition();
		}
	}

	/// <summary>
	/// Puts off layout by one frame; SetTabbuttonText uses this when invalidateNextFrame is true.
	/// </summary>
	public IEnumerator DelayInvalidateTabbuttons() {
		yield return null;
		InvalidateTabbuttons();
	}
	
	/// <summary>
	/// Lays out once, after all buttons are added.
	/// </summary>
	public void AddTabbuttons(string[] txts) {
		for (int i = 0; i < txts.Length; ++i) {
			AddTabbutton(txts[i]);
		}
		InvalidateTabbuttons();
	}
	
	public void AddTabbutton(string txt) {
		// Buttons are parented to this object, and the prefab must carry a TabButton. The text is
		// set only when the button has a label.
		GameObject tabGo					= NGUITools.AddChild(gameObject, tabbuttonPrefab);
		TabButton tab						= tabGo.GetComponent<TabButton>();
		if (tab != null && tab.text != null) {
			tab.text						= txt;
		}
		
		RegisterTabbutton(tab);
	}

	public void SetTabbuttonText(string[] labels, bool invalidateNextFrame = false, bool invalidateTabButtons = true) 
	{
		if (!m_initialized) 
		{
			initTabbuttonTexts = labels;
			return;
		}
		
		// Existing buttons are renamed in order and extra labels create new buttons: with 2
		// buttons and 3 labels, two are renamed and one is added. Buttons beyond the label count
		// keep their text.
		for(int i = 0; (i < _tabbuttons.Count && i < labels.Length); ++i) 
		{
			_tabbuttons[i].text = labels[i];
		}
		
		for (int i = _tabbuttons.Count; i < labels.Length; ++i) 
		{
			AddTabbutton(labels[i]);
		}
		
		if (!invalidateTabButtons) 
		{
			return;
		}
		
		if (!invalidateNextFrame) 
		{
			InvalidateTabbuttons();
		} 
		else 
		{
			StartCoroutine(DelayInvalidateTabbuttons());
		}
	}
	
	private void RemoveTabbuttons() {
		for(int i = 0; i < _tabbuttons.Count; ++i) {
			if (_tabbuttons[i] != null) {
				Destroy(_tabbuttons[i].gameObject);
			}
		}
		_tabbuttons.Clear();
	}

	/// <summary>
	/// Drops the entries for which Util.IsNull returns true.
	/// </summary>
	private void RemoveInvalidTabbuttons() {
		_tabbuttons.RemoveAll(Util.IsNull);
	}
	
	private void RegisterTabbutton(TabButton tabbutton) {
		if (_tabbuttons.Contains(tabbutton)) {
			return;
		}
		
		tabbutton.toggle.group = toggleGroup;
		// Removes any earlier OnToggleChanged delegate for this button, so registering again does
		// not stack handlers.
		tabbutton.toggle.onChange.RemoveAll(e => e.target == this && e.methodName == "OnToggleChanged" && e.parameters[0].obj == tabbutton.gameObject);
		EventDelegate onChangeEvent = new EventDelegate(this, "OnToggleChanged");
		// The button's own GameObject is passed as the argument, which lets the handler find which
		// toggle changed.
		onChangeEvent.parameters[0].obj = tabbutton.gameObject;
		tabbutton.toggle.onChange.Add(onChangeEvent);
		
		if (buttonIdentifierStartId >= 0 && tabbutton.button != null) 
		{
			UIButtonIdentifier identifier = NGUITools.AddMissingComponent<UIButtonIdentifier>(tabbutton.button.gameObject);
			// The first registered button gets the start id, the next one start + 1, and so on.
			identifier.m_identifier = buttonIdentifierStartId + _tabbuttons.Count;
		}
		
		_tabbuttons.Add(tabbutton);
		
		if (tabbuttonMinDepth != 0)
		{
			StartCoroutine(DelayAdjustDepth(tabbutton.gameObject));
		}
	}
	
	private IEnumerator DelayAdjustDepth(GameObject target) 
	{
		yield return null;
		NGUITools.AdjustDepth(target, tabbuttonMinDepth);
	}
	
	public void OnToggleChanged(GameObject toggleGo) 
	{
		UIToggle toggle = toggleGo.GetComponent<UIToggle>();
		// Only a toggle turning on is handled; the off events from the group are ignored.
		if (toggle != null && toggle.value) 
		{
			int newTabIndex = selectedTabbuttonIndex;
			// If the selected index has no matching content, visibility is left as it is, but the
			// event still fires.
			if (_tabs != null && newTabIndex < _tabs.Count) 
			{
				for (int i = 0; i < _tabs.Count; i++) 
				{
					if (_tabs[i] != null) 
					{
						// Only objects whose active state differs from the target are switched.
						if (_tabs[i].activeSelf && newTabIndex != i) 
						{
							_tabs[i].SetActive(false);
						}
						else if (!_tabs[i].activeSelf && newTabIndex == i)
						{
							_tabs[i].SetActive(true);
						}
					}
				}
			}
			
			if (OnTabSelected != null)
			{				
				OnTabSelected(selectedTabbuttonIndex);
			}
		}
	}

	public void RemoveTab(int index) {
		// Only removes the entry from _tabs; its object is not destroyed and _tabbuttons stays
		// unchanged.
		if (index < _tabs.Count)
		{
			_tabs.RemoveAt(index);
		}
	}

	public void OnEnableTab(int nIndex)
	{
		// Indexes past the end are ignored.
		if (_tabbuttons.Count <= nIndex)
			return;
  
		_tabbuttons[nIndex].SetEnable(true);
	}
	public void OnDisableTab(int nIndex)
	{
		if (_tabbuttons.Count <= nIndex)
			return;
  
		_tabbuttons[nIndex].SetEnable(false);
	}
}
