/*
 * Shows or hides a badge object depending on whether any of the configured server event types is
 * active. When description labels are assigned, it also writes the text of the first matching
 * event. OnEnable registers CheckUpdateEventNotify with the event UI manager, and OnDisable
 * removes it. OnEnable also runs SetEventBadge at once, which finds the time-option wrapper on the
 * scene's BaseLogicScript before checking. For RemainTime badges, Update rewrites the first label
 * every frame from the event element stored during the check.
 */
using UnityEngine;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script;
using Assets.Script.Common;

public class EventBadge : MonoBehaviour
{
    /// <summary>
    /// Picks how SetEventText fills the first label. None and LoadFromTextTable both read the event
    /// text table, and RemainTime writes nothing at check time because Update shows the time.
    /// </summary>
    public enum EventBadgeType {
        None,

        DiscountRate,
        LoadFromTextTable,
        RemainTime,
        TicketCount,
        EventReagueHonorPoint
    }

	public GameObject m_eventBadge;
    public EventBadgeType m_textPrintType;

    public UILabel[] m_eventDesc;
    [Tooltip ("현재 WorldMapDialog 에서만 사용")]
    public UISprite m_backSprite;

    public ServerEventType[] serverEventType;
    private TimeOptionManagerWrap timeOptionManagerWrap;

    /// <summary>
    /// Set by a RemainTime match and never reset here, so after one match Update keeps refreshing
    /// from _eventInfo.
    /// </summary>
    private bool m_isCheckTime;
    private EventInfoManager.Element _eventInfo;

    private void OnEnable() {
        Engine.Instance.EventUIManager.AddOnUpdateEvent(CheckUpdateEventNotify);
        SetEventBadge();
    }


    private void OnDisable() {
        Engine.Instance.EventUIManager.DeleteOnUpdateEvent(CheckUpdateEventNotify);
    }

    /// <summary>
    /// 별도로 업데이트 신호가 오지 않는 이벤트를 대상으로 사용해 준다.
    /// </summary>
    public void SetEventBadge()
    {
        // 타임옵션을 확인하기 위해
        // 월드맵에 있는 것을 찾아온다.
        if (timeOptionManagerWrap == null) {
            BaseLogicScript b = FindObjectOfType<BaseLogicScript>();
            if (b != null) {
                timeOptionManagerWrap = b.TimeOptionManagerWrap;
            }
        }
        CheckUpdateEventNotify();
    }

    private void CheckUpdateEventNotify() {
        bool isUpdate = false;
        // With no labels, the check only decides visibility and stops at the first active type.
        // TimeOption entries are skipped while no wrapper was found.
        if (m_eventDesc.Length == 0) {
            for (int i = 0; i < serverEventType.Length; i++) {
                if (serverEventType[i] == ServerEventType.TimeOption) {
                    if (timeOptionManagerWrap == null) {
                        continue;
                    }
                    isUpdate = timeOptionManagerWrap.IsTypeOptionByEvent();
                    if (isUpdate) {
                        break;
                    }
                } else if (serverEventType[i] == ServerEventType.Shop || serverEventType[i] == ServerEventType.Shop_Free_Count) {
                    // On the iOS review server, reaching this entry ends the loop with isUpdate
                    // still false, so the badge is hidden even if later types would match.
                    if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview) {
                        break;
                    }
                    // Shop types count as active when any tab group of the Normal shop carries the
                    // Event ribbon.
                    var list = Engine.Instance.ShopDataManager.GetTabGroupRibbons(ShopType.Normal);
                    for (int j = 0; j < list.Count; j++) {
                        if (list[j] == ShopTabbuttonRibbonType.Event) {
                            isUpdate = true;
                            break;
                        }
                    }
                    if (isUpdate) {
                        break;
                    }
                }else {
                    if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview) {
                        break;
                    }
                    isUpdate = Engine.Instance.EventInfoManager.IsServerEventType(serverEventType[i]);
                    if (isUpdate) {
                        break;
                    }
                }
            }
        }
        else {
            // With labels, the first type that returns at least one element or time option wins;
            // its text is written and the loop ends.
            for (int i = 0; i < serverEventType.Length; i++) {
                if (serverEventType[i] == ServerEventType.TimeOption) {
                    if (timeOptionManagerWrap == null) {
                        continue;
                    }
                    TimeOptionInfo[] infos = timeOptionManagerWrap.GetTypeOptionByEvent();
                    isUpdate = infos.Length > 0;
                    if (!isUpdate) {
                        continue;
                    }
                    SetTimeOptionDesc(infos);
                    break;
                } else {
                    EventInfoManager.Element[] eventInfos = Engine.Instance.EventInfoManager.GetElementByServerEventType(serverEventType[i]);
                    isUpdate = eventInfos.Length > 0;
                    if (!isUpdate) {
                        continue;
                    }
                    // Only the first element of the matching type is shown.
                    SetEventText(eventInfos[0], serverEventType[i]);
                    break;
                }
            }
        }

        // Also hides the badge when serverEventType is empty or nothing matched.
        m_eventBadge.SetActive(isUpdate);
    }

    /// <summary>
    /// The value is read on a scale where 10000 is 100 percent, and values above 10000 give an
    /// empty string. For example, 2500 becomes 25 and formats as "25". With "####", zero prints no
    /// digits.
    /// </summary>
    private string GetDiscountRateString(int val) {
        if (val > 10000)
            return string.Empty;

        float result = (val / 10000f) * 100f;
        return UIStringDatas.GetStringData(UIStringDatas.StringData.DiscountRateByEvent, result.ToString("####"));
    }

    /// <summary>
    /// Clears the first label, then fills the labels. With three labels and two infos, labels 0 and
    /// 1 are set and label 2 is left as it was. With one label and two infos, the label reads "A /
    /// B".
    /// </summary>
    private void SetTimeOptionDesc(params TimeOptionInfo[] infos) {
        m_eventDesc[0].text = string.Empty;
        for (int i = 0; i < infos.Length; i++) {
            var timeOpIconData = TimeOptionIconTable.Get(infos[i].OptionType, infos[i].TimeOptionStamp, infos[i].OptionValue);
            // With several labels each info up to the label count gets its own label by index;
            // with one label the descriptions are joined with " / ".
            if (m_eventDesc.Length > 1) {
                if (i < m_eventDesc.Length) {
                    m_eventDesc[i].text = timeOpIconData.Desc;
                }
            } else {
                if (i > 0) {
                    m_eventDesc[0].text += " / ";
                }
                m_eventDesc[0].text += timeOpIconData.Desc;
            }
        }

        if (m_backSprite == null) {
            return;
        }

        // This branch reads m_eventDesc[1], so a badge with a back sprite needs at least two
        // labels. Two or more infos use height 72 and show the second label's parent; one info
        // uses 42 and hides it.
        m_backSprite.height = infos.Length > 1 ? 72 : 42;
        m_eventDesc[1].transform.parent.gameObject.SetActive(infos.Length > 1);

    }

    private void SetEventText(EventInfoManager.Element element, ServerEventType eventType) {
        switch (m_textPrintType) {
            case EventBadgeType.DiscountRate:
                m_eventDesc[0].text = GetDiscountRateString(element.m_eventInfo.Value);
                break;
            case EventBadgeType.RemainTime:
                m_isCheckTime = true;
                _eventInfo = element;
                break;
            case EventBadgeType.TicketCount:
                m_eventDesc[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.EventTicket, element.m_eventInfo.Value);
                break;
            
            case EventBadgeType.EventReagueHonorPoint:
                // Integer division, so 1250 shows as 12.
                m_eventDesc[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.EventLeagueHonorPoint, (element.m_eventInfo.Value / 100));
                break;

            case EventBadgeType.None:
            case EventBadgeType.LoadFromTextTable:
                m_eventDesc[0].text = EventTextTable.GetText(eventType);
                break;
        }
    }

    private void Update() {
        if (m_isCheckTime == false) {
            return;
        }

        // Guards against an Update that runs before any RemainTime element has been stored.
        if (_eventInfo == null) {
            return;
        }

        m_eventDesc[0].text = _eventInfo.TimeStringWithFormat;
    }
}
