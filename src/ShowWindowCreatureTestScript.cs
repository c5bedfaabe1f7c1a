using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using ServerLibrary.Packets;
using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Common;
using ResourceProcessScript;
using Engine = Assets.Script.Engine;
using Assets.Script.Common;
using ResourceProcessScript;

/// <summary>
/// 쇼윈도우에 표시될 캐릭터를 테스트하기 위한 테스트 스크립트.
/// </summary>
public class ShowWindowCreatureTestScript : MonoBehaviour {

	// 쇼윈도우 카메라 프리팹 (Assets/Menu/Prefabs/ShowWindow/Camera.prefab 참조필요)
	public GameObject m_showWindowCameraPrefab;

	// 대상 클래스 아이디
	public int m_playerClassID;
    #region Private Field
	// 데모
    CreatureScript m_creature;

	// 쇼윈도우 카메라
	GameObject m_showWindowCameraInstance;
	
	// 쇼윈도우 카메라 (뷰(UI) 좌표계로 변환하기위해 캐시해둠)
	Camera m_showWindowCamera;

	// UI 스크롤 뷰
	Vector2 m_scrollItems = Vector2.zero;

	// 최대 아이템 카운트
	int m_itemMaxCount;

	// 아이템 슬롯
	ItemType[] m_itemTypes;

    // 아이템 테이블
    Dictionary<ItemType, List<ItemInfo>> m_equipItemTable = new Dictionary<ItemType, List<ItemInfo>>();

	// UI 영역 너비
	public int m_widgetWidth = 200;
    #endregion

    // 시작될 때 호출됨
    void Start() {
		m_itemTypes = new ItemType[] {
            ItemType.Helmet,
			ItemType.Armor,
			ItemType.Glove,
			ItemType.Boots,
			ItemType.Weapon,
			ItemType.Cloak,
			ItemType.Ring,
			ItemType.Necklace,
			ItemType.Belt,
			ItemType.Bracelet,
			ItemType.CostumeWeapon,
			ItemType.CostumeArmor,
			ItemType.CostumeUnderwear,
            ItemType.TeamCostume,
            ItemType.TeamWeapon
		};

		// 쇼윈도우 카메라 준비
		m_showWindowCamera = CreateShowWindowCamera();

		// 쇼윈도우 준비
		CreateShowWindow(m_showWindowCamera);

		// 아이템 테이블 준비
		if (m_equipItemTable != null) {
			// m_creature is set by CreateShowWindow just above, so the table is built for the
			// class actually spawned.
			UpdatePartsTable(m_creature.ClassID);
		}
	}

	// 테이블을 초기화한다.
	private void InitTable() {
		// 기존것 청소하기
		m_equipItemTable.Clear();
		// 아이템 별로 1개 이상의 리스트
		foreach (ItemType key in m_itemTypes) {
            // Every slot in m_itemTypes gets a list, so OnGUI and the sort loop can index the
            // table without a missing key.
            m_equipItemTable.Add(key, new List<ItemInfo>());
		}
	}

	// 파츠 테이블을 갱신한다.
	private void UpdatePartsTable(int classID) {
		// 테이블 초기화
		InitTable();
		// 최대 아이템을 0개로 초기화 한다.
		m_itemMaxCount = 0;
        // 모든 아이템을 가져온다.
        List<ItemInfo> allItemList = ItemTable.GetAllItemList();
        // 아이템은 공유이나, 파츠 테이블은 개별 존재한다.
        if (allItemList != null && allItemList.Count > 0) {
            // Only items of the chosen class and a listed slot type are kept; m_itemMaxCount ends
            // as the longest slot list and sizes the scroll view rows.
            for (var i = 0; i < allItemList.Count; ++i) {
                ItemInfo item = allItemList[i];
                // 클래스 식별자에 맞는 식별자도 들어있어야만 쓸 수 있다.
                if (item.ClassID.RawValue == classID && m_equipItemTable.ContainsKey(item.Type)) {

                    List<ItemInfo> itemList = m_equipItemTable[item.Type];
                    itemList.Add(item);
                    // 파츠 아이템 개수 값 증가 시키기
                    m_itemMaxCount = System.Math.Max(m_itemMaxCount, itemList.Count);
                }
            }
        }
        
        // 정렬
        for (var i = 0; i < m_itemTypes.Length; ++i) {
			ItemType itemType = m_itemTypes[i];
			// 해당 파츠 테이블 리스트
            List<ItemInfo> partsTableList = m_equipItemTable[itemType];
			// 아이템 테이블 식별자 순으로 정렬한다.
			partsTableList.Sort(delegate(ItemInfo a, ItemInfo b) {
                // Subtraction compare sorts by ascending table ID; it relies on IDs being far
                // enough apart not to overflow int.
                return a.ID.RawValue - b.ID.RawValue;
			});
		}
	}

	// 매 프레임 프레임 처리
	private void Update() {
		float horz = Input.GetAxis("Horizontal");
		float vert = Input.GetAxis("Vertical");
		// Only the horizontal axis turns the preview, 2 degrees per unit of input per frame; the
		// vertical axis is read but unused.
		m_creature.RotationY -= horz * 2.0f;
	}

	// 캐릭터에 맞는 쇼윈도우 준비
	private void CreateShowWindow(Camera showWindowCamera) {

		// 기존것 파괴
		if (m_creature != null) {
			// Items are removed before destroying so the old creature leaves nothing equipped when
			// the class changes.
			m_creature.UnEquipAllItems ();
			m_creature.DestroyNow (true);
			m_creature = null;
		}
		
		#region 충돌체 및 쇼엥도우 정보
		// Places the creature at a fixed viewport spot (23.1% across, 20% up) 17 units in front of
		// the show window camera.
		Vector3 pos = showWindowCamera.ViewportToWorldPoint(new Vector3(0.231f, 0.2f, 17.0f));
		// 각 네트워크 ID 가 다르도록 배정한다.
        CreatureInfo info = new CreatureInfo();
        info.UserName = "person";
        info.CreatureName = "player";
        info.ClassID = m_playerClassID;
        // A fixed NetID of 1 is used since only one preview creature exists at a time.
        info.NetID = new NetID(1);
        m_creature = Engine.Engine.CreateShowWindowCreature(info, pos, Quaternion.identity, false);
		m_creature.ForceNextState (true);
		m_creature.RotationY = 180;

		Vector3 snapPos = Util.Viewport16x9ToCurrent(showWindowCamera, new Vector3(0.085f,0.003f,-0.3f));

		// scroll
		Rect scrollRect = new Rect(0, 0, UnityEngine.Screen.width * 0.4f, UnityEngine.Screen.height);
		#endregion
	}

	//
	// ShowWindow 포탈에서 사용하는 것과 동일한 카메라 생성
	//
	private Camera CreateShowWindowCamera() {
		// 기존것이 없어야 한다.
		if(m_showWindowCameraInstance != null) {
			// Destroys any previous instance so repeated calls keep a single show window camera.
			Object.Destroy(m_showWindowCameraInstance);
			m_showWindowCameraInstance = null;
		}
		
		// 카메라 프리팹으로 부터 카메라 인스턴스 생성
		m_showWindowCameraInstance = (GameObject)Instantiate(m_showWindowCameraPrefab);
		Camera camera = m_showWindowCameraInstance.GetComponent<Camera>();

		return camera;
	}
	
	// 테스트용 GUI
	void OnGUI () {
		// 영역 지정
		float fontSize = Screen.width * 0.36f;
		int widgetWidth = m_widgetWidth;
		int widgetHeight = 24;
		int widgetPaddingHeight = widgetHeight + 1;
		// 배치 시작
		int widgetY = 0;
		// 클래스 식별자
        GUI.Label(new Rect(fontSize, widgetY, widgetWidth, widgetHeight), string.Format("Class ID : {0}", m_playerClassID));
        widgetY += widgetPaddingHeight;
        // 클래스 식별자 슬라이더
        float newClassID = m_playerClassID;
        // Slider spans class IDs 0 to 5; the rounded value rebuilds the creature only when it
        // differs by a whole step.
        newClassID = GUI.HorizontalSlider(new Rect(fontSize, widgetY, widgetWidth, 8), newClassID, 0.0f, 5.0f);
        newClassID = Mathf.Round(newClassID);
        if (System.Math.Abs(newClassID - m_playerClassID) > 0.5f) {
			m_playerClassID = (int)newClassID;

			// 쇼윈도우 초기화
			CreateShowWindow(m_showWindowCamera);

			// 테이블 초기화
			UpdatePartsTable(m_creature.ClassID);
		}
		widgetY += 10;

		// 모두 벗기
		if(GUI.Button(new Rect(fontSize, widgetY, widgetWidth, widgetHeight), "Unequip All")) {
			if (m_creature != null) {
				m_creature.UnEquipAllItems();
			}
		}
		widgetY += widgetPaddingHeight;
		// 남은 영역 크기 계산
		int height = UnityEngine.Screen.height - widgetY - 24;
		float width = UnityEngine.Screen.width - fontSize - 24;
		
		// 스크롤뷰 시작
		m_scrollItems = GUI.BeginScrollView(new Rect(fontSize, widgetY, width, height), m_scrollItems, new Rect(0, 0, widgetWidth * m_itemTypes.Length + 1, widgetPaddingHeight * (m_itemMaxCount + 2) + 11), true, true);
		// 아이템 슬롯
		for(var slotIndex = 0 ; slotIndex < m_itemTypes.Length ; ++slotIndex) {
			GUI.Label(new Rect(slotIndex * widgetWidth, 0, widgetWidth, widgetPaddingHeight), m_itemTypes[slotIndex].ToString());
		}
		
		// 버튼 정렬 < 정렬하지 않으면 이상하게 보임
		TextAnchor prevAlignment = GUI.skin.button.alignment;
		// Buttons are left aligned for this loop and the previous alignment is restored afterwards
		// so other GUI keeps its look.
		GUI.skin.button.alignment = TextAnchor.MiddleLeft;
		// 파츠 아이템 버튼
		for(int slotIndex = 0; slotIndex < m_itemTypes.Length; ++slotIndex) {
			ItemType itemType = m_itemTypes[slotIndex];
			List<ItemInfo> partsTableList = m_equipItemTable[itemType];
			for (int itemIndex = 0; itemIndex < partsTableList.Count; ++itemIndex) {
                ItemInfo itemInfo = partsTableList[itemIndex];
				// 아이템 이름 만들기
                string itemName = string.Format("{0}/{1}:{2}", itemInfo.ID.RawValue, itemInfo.PartsTableID.RawValue, itemInfo.Name);
				if(GUI.Button(new Rect(slotIndex * widgetWidth, (itemIndex + 1) * widgetPaddingHeight, widgetWidth, widgetHeight), itemName)) {
					// 착용한다.
					DummyItem tempItem = new DummyItem();
					tempItem.ItemTableID = itemInfo.ID.RawValue;
					tempItem.Level = 1;
					// A level 1 dummy item is turned into an inventory item; only the first result
					// is equipped, and nothing if none comes back.
					InventoryItem[] items = DummyItem.GetParts(new DummyItem[] { tempItem }, StackItemTableID.Invalid);
					if (items != null && items.Length > 0 && m_creature != null) {
						m_creature.EquipItem(items[0], LoadPolicy.Block, false, true);
					}
				}
			}
		}
		GUI.skin.button.alignment = prevAlignment;

		
		// 스크롤뷰 끝
		GUI.EndScrollView();
	}
}
