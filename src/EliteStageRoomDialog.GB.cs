using System.Collections.Generic;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

/// <summary>
/// Room dialog for elite stages that lists the stage's rewards as slots in a scroll view, with a
/// tooltip for each reward.
/// </summary>
public class EliteStageRoomDialog : CreateRoomDialog
{
    /// <summary>
    /// 스크롤뷰 패널
    /// </summary>
    public UIPanel _ScrollViewPanel;
    /// <summary>
    /// 인벤토리 렌더러를 담기위해서 만든 그리드
    /// </summary>
    public UIGrid _scrollViewGrid;
    public InventoryEquipSlot _inventoryEquipSlot;

    //해당 다이얼로그 용 보상 아이템 획득 라벨
    public UILabel _rewardTitleLabel;

    /// <summary>
    /// 스크롤뷰 간접 변수
    /// </summary>
    private UIScrollView m_scrollView;

    /// <summary>
    /// 내가 가지고있는 렌더러 리스트
    /// </summary>
    [HideInInspector]public List<InventoryEquipSlot> listRenderers = new List<InventoryEquipSlot>();

    /// <summary>
    /// 처음 들어갔는지 여부
    /// </summary>
    private bool m_isFirstTime;

    /// <summary>
    /// 맵 데이터가 변경될 경우, 체크하기 위해서 만듬
    /// </summary>
    private MapID m_changedMapID;

    /// <summary>
    /// 툴팁
    /// </summary>
    private TooltipRenderer m_toolTip;

    public override void Invalidate()
    {
        // An invalid map skips the reward refresh and leaves the current slots as they are.
        if (m_mapId != MapID.Invalid)  // 맵 아이디가 유효한 경우 
        {
            MakeRewardData();  
            
            if (m_toolTip != null)        //툴팁이 이미 성성 되어 있는경우, 툴팁을 날림
            {
                // The old tooltip would point at slots that may be rebuilt, so it is closed.
                m_toolTip.DisposeDialog();
            }
        }
        base.Invalidate();
        // Passing true also scrolls back to the top, unlike the internal resets that pass false.
        scrollViewpositionReset(true); //스크롤 뷰를 초기 위치로 시킴

        _rewardTitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CompensationListInfo);
    }

    private void MakeRewardData()
    {
        
        // Slots are rebuilt only when the map changes. m_changedMapID starts at its default value,
        // so a map with that value would never build its slots.
        if (m_mapId != m_changedMapID) //맵 아이디가 다를 경우, 데이터 재갱신
        {
            var data = EliteStageTable.Get(m_mapId);     //정보를 받아와서 
            
            if(data != null)
            {
                List<GachaData> rewardData = new List<GachaData>();   //값 넣음
                // Reward slots whose gachaType is None are skipped, so the list stays packed in
                // table order.
                foreach (GachaData reward in data.RewardDatas)
                {
                    if (reward.gachaType != GachaType.None)
                    {
                        rewardData.Add(reward);
                    }
                }
                
                setInventoryData(rewardData.ToArray());
            }
            // The map is recorded even if the table has no entry, so a missing entry is not looked
            // up again.
            m_changedMapID =m_mapId;
        }
    }

    /// <summary>
    /// 인벤토리 리스트 리프레쉬
    /// </summary>
    public virtual void setInventoryData(GachaData[] _arguments)
    {
        // Old slots are disposed and the grid is detached before new ones are added, so the grid
        // never mixes old and new slots.
        DestroyRenderer();//슬릇 정리

        _scrollViewGrid.transform.DetachChildren(); //그리드 자식 정리

        for(int i  = 0; i < _arguments.Length; i++)
        {    
            // RendererInstantiate already adds the slot to listRenderers, and the next Add adds it
            // again, so every slot appears twice in the list.
            var renderer = RendererInstantiate(i);  // 인벤토리 슬릇 생성       
            renderer.SetData(_arguments[i], returnAction: CreateToolTip); //데이터 넣어줌
            listRenderers.Add(renderer); //리스트에 넣어줌    
        }
        OnSortRenderer();
    }

    /// <summary>
    /// 툴팁 생성 메시지
    /// </summary>
    private void CreateToolTip(GachaData data, Transform transform)
    {
        string toolTipString = string.Empty;

        switch (data.gachaType)
        {
            case GachaType.Item:
                toolTipString = data.itemInfo.Name;
                break;
            case GachaType.Stack_Item:
                toolTipString = data.stackItemInfo.Name;
                break;
            case GachaType.HonorPoint:
                // Currency rewards show the localized name followed by the amount. Unknown types
                // give an empty string, which produces no tooltip.
                toolTipString = UIStringDatas.GetStringData(UIStringDatas.StringData.HonorPoint) + " " + data.number;
                break;
            case GachaType.Gold:
                toolTipString = UIStringDatas.GetStringData(UIStringDatas.StringData.Gold) + " " + data.number;
                break;
            case GachaType.Gem:
                toolTipString = UIStringDatas.GetStringData(UIStringDatas.StringData.Gem) + " " + data.number;
                break;
        }

        ToolTipCreater(transform, toolTipString);
    }

    /// <summary>
    /// 툴팁을 생성시키는 메시지입니다.
    /// </summary>
    private void ToolTipCreater(Transform target, string toolTipData)
    {
        // An empty string means there is nothing to show, and no tooltip is created.
        if (string.IsNullOrEmpty(toolTipData))
        {
            return;
        }

        // Both axes are scaled by height over width to move from UI camera world units into UIRoot
        // pixel space.
        float xPos = target.position.x * ((float)UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth);
        float yPos = target.position.y * ((float)UICameraSingleton.Camera.pixelHeight / (float)UICameraSingleton.Camera.pixelWidth);

        int manualWidth = Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth;

        int posX = (int)((manualWidth / 2) * xPos);
        // manualWidth / 2 uses integer division. The extra 50 places the tooltip above the slot.
        int posY = (int)((manualWidth / 2) * yPos) + 50;

        // Only the last tooltip is kept in the field, so earlier ones rely on their 3-second
        // lifetime.
        m_toolTip = Engine.Instance.UIContainer.CreateTooltipRenderer(toolTipData, posX, posY, false, false, 3.0f);
        // One panel depth above the scroll view, so the tooltip draws over the slots.
        m_toolTip.SetPanelDepth(_ScrollViewPanel.depth + 1);
    }

    /// <summary>
    /// 인벤토리 마다 고유 번호를 붙이기 위해서 만듬
    /// </summary>
    public InventoryEquipSlot RendererInstantiate(int value)
    {
        InventoryEquipSlot data = Instantiate(_inventoryEquipSlot) as InventoryEquipSlot;

        listRenderers.Add(data);
        data.transform.parent = _scrollViewGrid.transform;
        data.transform.localScale = Vector3.one;

        // Dragging on a slot scrolls the list instead of being swallowed by the slot.
        data.gameObject.AddComponent<UIDragScrollView>();

        return data;
    }

    /// <summary>
    /// 인벤토리 슬릇에 고유번호 붙이기
    /// </summary>
    protected static string GetRendererName(int i)
    {
        // The names are zero-padded, for example 7 becomes "EliteStageRewards007", so sorting by
        // name keeps the slot order.
        return string.Format("EliteStageRewards{0:000}", i);
    }

    /// <summary>
    /// 고유번호 붙이기
    /// </summary>
    protected virtual void Renaming(int startIndex)
    {
        for (int i = startIndex; i < listRenderers.Count; ++i)
        {
            listRenderers[i].name = GetRendererName(i);
        }
    }

    /// <summary>
    /// 분류 기능 만들려고 했지만, 지금은 이름만 정리해줌
    /// </summary>
    protected virtual void OnSortRenderer()
    {
        Renaming(0);
        // The slots are repositioned without moving the scroll offset.
        scrollViewpositionReset(false); //스크롤 뷰 포지션을 초기화시키는게, 만약 분류기능이 있으면 필요할 수 있으므로 .. false로 ..
    }

    /// <summary>
    /// 렌더러 Destroy
    /// </summary>
    public void DestroyRenderer()
    {
        // The grid is repositioned before the slots are disposed.
        scrollViewpositionReset(false);
        for (int i = 0; i < listRenderers.Count; i++)
        {
            InventoryEquipSlot data = listRenderers[i];
            data.Dispose();
        }

        listRenderers.Clear();
    }
    /// <summary>
    /// 스크롤뷰 위치 재조정
    /// </summary>
    public void scrollViewpositionReset(bool type = false)
    {
        // The scroll view is looked up on first use, so this method can run before any other
        // setup.
        if(m_scrollView == null) //만약 스크롤 뷰가 초기화가 안되어있으면, 초기화 시킴
        {
            m_scrollView = _ScrollViewPanel.GetComponent<UIScrollView>(); 
        }       //그리드를 리포지션 시킴
        _scrollViewGrid.Reposition();
        // Reposition lays the grid out now, and repositionNow asks for another pass on the next
        // update.
        _scrollViewGrid.repositionNow = true;
        
        if(type)
        {
            m_scrollView.SetDragAmount(0, 0, false);
        }
    }

    public override void DialogClose()
    {
        if(m_toolTip!= null)        //툴팁이 이미 성성 되어 있는경우, 툴팁을 날림
        {
            m_toolTip.DisposeDialog();
        }
        base.DialogClose();
    }

    public override void DisposeDialog()
    {
        if (m_toolTip != null)        //툴팁이 이미 성성 되어 있는경우, 툴팁을 날림
        {
            m_toolTip.DisposeDialog();
        }
        base.DisposeDialog();
    }
}
