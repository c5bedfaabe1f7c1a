/*
 * Drives one inventory tab button: setData stores the label text, the index to report and the
 * callback, and a click (OnButtonClick, or a toggle change once SetToggleChangeEvent has run)
 * passes that stored index to the callback. ShowRibbon shows at most one of three ribbon objects
 * by ribbon type. setData should run before any click.
 */
using System;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// 인벤토리 스크롤뷰 탭버튼 처리
/// </summary>
public class InventoryTabButton : MonoBehaviour
{
    /// <summary>
    /// 버튼 백그라운드 스프라이트
    /// </summary>
    public UISprite _BackgroundSprite;

    /// <summary>
    /// 버튼 선택 스프라이트
    /// </summary>
    public UISprite _SelectedSprite;

    /// <summary>
    /// 히트 영역
    /// </summary>
    public BoxCollider _hitArea;

    /// <summary>
    /// 버튼 라벨
    /// </summary>
    public UILabel _titleLabel;
    
    /// <summary>
    /// 버튼이 클릭됬을시 호출되는 델리게이트, ret값 반환
    /// </summary>
    public Action<int> _onButtonClick;

    /// <summary>
    /// 버튼 아이덴티파이어
    /// </summary>
    public UIButtonIdentifier m_identifier;

    /// <summary>
    /// Stays -1 until setData runs, so an earlier click reports -1 to any callback already set.
    /// </summary>
    private int _returnIndex = -1;

    /// <summary>
    /// 탭 버튼 리본 오브젝트
    /// </summary>
    public GameObject[] tabbuttonRibbons;

    public void setData(string _buttonName, int _buttonIndex, Action<int> onButtonClick)
    {
        _titleLabel.text = _buttonName;
        _returnIndex = _buttonIndex;

        _onButtonClick = onButtonClick;

    }

    public void ShowRibbon(ShopTabbuttonRibbonType shopTabbuttonRibbonType)
    {
        // Under the IosReview server type the ribbons are left as they are.
        if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview) {
            return;
        }

        // With fewer than three ribbon objects nothing changes. Slots are 0 Hot, 1 Event, 2
        // Mileage.
        if (3 <= this.tabbuttonRibbons.Length)
        {
            this.tabbuttonRibbons[0].SetActive(shopTabbuttonRibbonType == ShopTabbuttonRibbonType.Hot);
            this.tabbuttonRibbons[1].SetActive(shopTabbuttonRibbonType == ShopTabbuttonRibbonType.Event);

            // A zero table value keeps the Mileage ribbon hidden even for Mileage.
            if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Shop_Banner_Millege).Value != 0)
            {
                this.tabbuttonRibbons[2].SetActive(shopTabbuttonRibbonType == ShopTabbuttonRibbonType.Mileage);
            }
            else
            {
                this.tabbuttonRibbons[2].SetActive(false);
            }
        }
    }

    public void setEnabled(bool state)
    {
        // Only sets the toggle's starting state, and does nothing if there is no UIToggle.
        UIToggle Toggle = this.gameObject.GetComponent<UIToggle>();
        if (Toggle != null)
            Toggle.startsActive = state;
    }

    public void SetToggleChangeEvent()
    {
        UIButton button = this.gameObject.GetComponent<UIButton>();
        button.onClick = null;

        UIToggle Toggle = this.gameObject.GetComponent<UIToggle>();
        EventDelegate eventdelegate = new EventDelegate(OnChange);
        // Each call adds one more delegate, so calling this twice runs OnChange twice per change.
        Toggle.onChange.Add(eventdelegate);
    }

    private void OnChange()
    {
        if (null != this._onButtonClick)
        {
            this._onButtonClick(this._returnIndex);
        }
    }

    public void OnButtonClick()
    {
        if (null != this._onButtonClick)
        {
            this._onButtonClick(this._returnIndex);
        }
    }

    public void Dispose()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }
}
