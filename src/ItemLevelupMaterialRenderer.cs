/*
 * Draws one level-up material slot. Each of the three SetData overloads resolves stack item info
 * and passes it to Set, which paints the grade frames, icon and coloured name, and adds a
 * time-limit badge for items found in the stack inventory. SetOveray switches among the select,
 * lock and need-more overlays and remembers which one is active. OnClickHandler uses that choice
 * to ignore clicks while the slot is locked; other clicks report the slot index stored by SetData
 * to OnClickDelegate.
 */
using System;
using UnityEngine;
using Assets.Script.Common;

/// <summary>
/// Overlay states for SetOveray; None hides the selection mark and both overlay widgets.
/// </summary>
public enum LevelupRendererOverlayType
{
    None,
    Select,
    Lock,
    NeedMore
}

public class ItemLevelupMaterialRenderer : MonoBehaviour
{
    public UISprite frame;
    public UISprite frameBottom;
    public GameObject minusMark;
    public UILabel topLabel;
    public UILabel bottomLabel;
    public UITextureLoaderFromAssetBundle icon;
    public UILabel itemNameLabel;

    public GameObject selectedMarkWidget;

    public UIContainerProxy lockWidget;
    public UIContainerProxy needMoreWidget;

    public int index { get; private set; }

    public Action<int> OnClickDelegate;

    private LevelupRendererOverlayType m_currentOverayType;

    private void Awake()
    {
        var button = GetComponent<UIButton>();

        if (button != null)
        {
            // The membership check stops the handler from being added a second time if the button
            // already carries it, which would fire OnClickDelegate twice per click.
            if (!button.onClick.Contains(new EventDelegate(OnClickHandler)))
            {
                button.onClick.Add(new EventDelegate(OnClickHandler));
            }
        }
    }

    private void Set(StackItemInfo info)
    {
        frame.spriteName = UIDefines.SlotHighGradeBGSelect(info.Grade);
        frameBottom.spriteName = UIDefines.StackItemTitleBarBGSelect(info.Grade);

        if (icon.assetName != info.IconID)
        {
            icon.SetTextureName(info.IconID);
        }
        
        if (itemNameLabel != null)
        {
            itemNameLabel.text = UIDefines.ItemGradeToColorCode(info.Grade, ItemCategory.Equip) + info.Name;
        }

		// The badge is hidden and the icon tint is reset first, so a reused slot keeps no old
		// badge or grey tint when the inventory lookup below returns null and the method exits
		// early.
		m_TimeLimit.SetActive(false);
		icon.GetTexture().color = Color.white;

        var inventoryItem = Assets.Script.Engine.Engine.Instance.InventoryManager.GetStackInventoryItem(info.ID);

        if (inventoryItem == null)
        {
            return;
        }

        // A LimitID of -1 marks an item with no time limit; otherwise the badge text comes from
        // the limit info and the remaining seconds of the owned stack.
        if( info.LimitID != -1 )
        {
        	SetTimeLimit( info.LimitInfo, inventoryItem.RemainSec);
        }
        else
        {
        	m_TimeLimit.SetActive(false);
			icon.GetTexture().color = Color.white;
        }
    }

    /// <summary>
    /// The index is stored even when item is null, so the slot still reports clicks but keeps
    /// whatever it displayed before.
    /// </summary>
    public void SetData(ServerLibrary.Packets.StackInventoryItem item, int index_)
    {
        index = index_;
        if (item != null)
        {
            Set(item.Info);
        }
    }

    public void SetData(StackItemTableID id, int index_)
    {
        index = index_;
        var info = StackItemTable.GetInfo(id);
        if (info != null)
        {
            Set(info);
        }
    }

    public void SetData(StackItemType type, int index_)
    {
        index = index_;
        var info = StackItemTable.GetStackItemInfo(type);
        if (info != null)
        {
            Set(info);
        }
    }

    public void SetTopLabel(string text)
    {
        if (topLabel != null)
        {
            topLabel.text = text;
        }
    }

    public void ShowMinusMark(bool isShow)
    {
        if (minusMark != null)
        {
            minusMark.SetActive(isShow);
        }
    }

    public void SetBottomLabel(string text)
    {
        if (bottomLabel != null)
        {
            bottomLabel.text = text;
        }
    }

    /// <summary>
    /// Each widget is shown only for its own overlay value, so any call replaces the previous
    /// overlay; the same text goes to both the lock and need-more widgets, whether they are hidden
    /// or not.
    /// </summary>
    public void SetOveray(LevelupRendererOverlayType overay, string txt = "")
    {
        m_currentOverayType = overay;
        if (selectedMarkWidget != null)
        {
            selectedMarkWidget.SetActive(overay == LevelupRendererOverlayType.Select);
        }

        if (lockWidget != null)
        {
            lockWidget.gameObject.SetActive(overay == LevelupRendererOverlayType.Lock);
            lockWidget.SetText(txt);
        }

        if (needMoreWidget != null)
        {
            needMoreWidget.gameObject.SetActive(overay == LevelupRendererOverlayType.NeedMore);
            needMoreWidget.SetText(txt);
        }
    }

    /// <summary>
    /// Disabling also fades the icon to 0.24 alpha, so an unavailable slot reads as dimmed.
    /// </summary>
    public void SetButtonEnabled(bool enable)
    {
        GetComponent<UIButton>().isEnabled = enable;
        icon.GetTexture().alpha = enable ? 1f: 0.24f;
    }

    private void OnClickHandler()
    {
        if (m_currentOverayType == LevelupRendererOverlayType.Lock)
        {
            return;
        }

        if (OnClickDelegate != null)
        {
            OnClickDelegate(index);
        }
    }
	
	// 재료 아이템용 Time Limit 설정.
	public GameObject		m_TimeLimit;
	public UILabel			m_LeftLimitTimeLabel;

	/// <summary>
	/// Shows the badge and fills its label; an info ID of -1 hides it instead. Expired items, with
	/// a span at or below zero, get the limited message and a grey icon.
	/// </summary>
	protected void SetTimeLimit(LimitItemInfo info, int RemainSecond)
	{
		if(info.ID == -1)
		{
			m_TimeLimit.SetActive(false);
			icon.GetTexture().color = Color.white;
			return;
		}
		
		m_TimeLimit.SetActive(true);
		
		TimeSpan limitTimeSpan = TimeSpan.Zero;
		string labelText = string.Empty;
		
		switch(info.Type)
		{
			case ELimitItemType.Limit:
				limitTimeSpan = (Util.GetServerTime().AddSeconds(RemainSecond) - Util.GetGameTimeSince());
				
				if(limitTimeSpan <= TimeSpan.Zero)
				{
					labelText = UIStringDatas.GetStringData( UIStringDatas.StringData.LimitedMessage );
					icon.GetTexture().color = Color.grey;
				}
				else
				{
					icon.GetTexture().color = Color.white;
					labelText = Util.GetString(limitTimeSpan, DateTimeFormatType.MonthDayHourMinute);
					
					// Months are counted as 30-day blocks and days as the remainder. With 45.5
					// days left, month is 1, days is 15 and Hours is 12, so the
					// month-day-hour-minute text is used; with 3.2 days left, month is 0 and the
					// day-hour-minute text is chosen.
					int month = (int)( limitTimeSpan.TotalDays / 30 );
					int days = (int)( limitTimeSpan.TotalDays % 30 );
					
					if (month > 0)
					{
						labelText = UIStringDatas.GetStringData( UIStringDatas.StringData.LimitedMonDayHouMin, month, days,limitTimeSpan.Hours, limitTimeSpan.Minutes );
					}
					else if (days > 0)
					{
						labelText = UIStringDatas.GetStringData( UIStringDatas.StringData.LimitedDayHouMin, days, limitTimeSpan.Hours, limitTimeSpan.Minutes );
					}
					else
					{
						labelText = UIStringDatas.GetStringData( UIStringDatas.StringData.LimitedHouMin, limitTimeSpan.Hours, limitTimeSpan.Minutes );
					}
				}
				break;
			case ELimitItemType.LimitDays:
				// LimitDays items count down to the fixed FinishDay, and the label shows that
				// date's year, month and day rather than a remaining span.
				limitTimeSpan = (info.FinishDay - Util.GetGameTimeSince());
				
				if(limitTimeSpan <= TimeSpan.Zero)
				{
					labelText = UIStringDatas.GetStringData( UIStringDatas.StringData.LimitedMessage );
					icon.GetTexture().color = Color.grey;
				}
				else
				{
					icon.GetTexture().color = Color.white;
					labelText = UIStringDatas.GetStringData( UIStringDatas.StringData.LimitedDate, info.FinishDay.Year, info.FinishDay.Month, info.FinishDay.Day );
				}
				break;
		}
		
		// When info.Type matches neither case, the label gets an empty string while the badge
		// stays visible.
		m_LeftLimitTimeLabel.text = labelText;
	}
}
