/*
 * Opens a web view of the auction page and leaves the auction when closed. The page URL comes from
 * a formula table format and is filled with the user ID and the key from SetData, so SetData must
 * run before Start. The back button steps the web view back and is enabled by the page-load
 * callback. Closing, either by the button or through DisposeDialog, sends a leave request, and
 * m_WaitResponse blocks duplicates. The ack tells InventoryManager which auction item categories
 * need no refresh. FinishRefreshInventory, registered as the refresh callback, fades the dialog
 * out.
 */
using UnityEngine;
using System.Collections;
using Assets.Script.Common;

public class AuctionDialog : DialogComponent
{
  private const string URL_PATH = "http://qa-auction.example:8999?user_id={0}&token={1}"; ///< 경매장 URL.
  /// <summary>
  /// Seconds OnTimeOut waits after a leave ack that reported inventory updates.
  /// </summary>
  private const float RESPONSE_TIME = 15f;

  [SerializeField]
  UIButton m_CloseButton = null;
  [SerializeField]
  UIButton m_BackButton = null;

  [SerializeField]
  UILabel m_CloseButtonLabel = null;
  [SerializeField]
  UILabel m_TitleLabel = null;

  /// <summary>
  /// Passed as the second format argument of the page URL.
  /// </summary>
  long m_lKey = 0;
  Webview m_webView = null;

  /// <summary>
  /// Set while a leave request is pending. It is cleared by the Go callback, the timeout or
  /// FinishRefreshInventory.
  /// </summary>
  bool m_WaitResponse = false;

  [SerializeField]
  Vector2 m_LeftTop = new Vector2();
  [SerializeField]
  Vector2 m_RightButtom = new Vector2();

  public void SetData(long key)
  {
    m_lKey = key;
  }

  protected override void Awake()
  {
    InitDepth();
  }

	// Use this for initialization
	protected override void Start ()
  {
    string URL = string.Empty;

    // A real-server config picks the AuctionPageUrl format, and any other state uses the QA
    // format. Both get the raw user ID as {0} and m_lKey as {1}.
    if (Config.UdwState == UserDataWrapper.UdwState.Real) // 실서버 url
    { 
      URL = string.Format(LocalFormulaTable.Get(LocalFormulaDataTitle.AuctionPageUrl).Described, Assets.Script.Engine.Engine.Instance.UserID.RawValue, m_lKey);
    }
    else  // qa 서버 url
    {
      URL = string.Format(LocalFormulaTable.Get(LocalFormulaDataTitle.AuctionPageUrlQA).Described, Assets.Script.Engine.Engine.Instance.UserID.RawValue, m_lKey);
    }
    // OnLoadPageComplete receives the load result and toggles the back button with it.
    m_webView = Util.CreateWebView(Assets.Script.Engine.Engine.Instance.UIRoot, URL, m_LeftTop, m_RightButtom, OnLoadPageComplete);

    m_TitleLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.AuctionLabel);
    m_CloseButtonLabel.text = UIStringDatas.GetString(UIStringDatas.StringData.Exit);
	}

  public void OnButtonClick(GameObject obj)
  {
    if ( m_BackButton.gameObject == obj)
    {
      // 웹뷰 뒤로가기
      if (m_webView != null)
      {
        m_webView.Back();
      }
    }
    else if (m_CloseButton.gameObject == obj)
    {
      ReqLeave();
    }
  }

  void ReqLeave()
  {
    if (m_WaitResponse == true)
      return;

    // The refresh callback is registered before the packet goes out. Its handler closes the dialog
    // and clears the wait flag.
    Assets.Script.Engine.Engine.Instance.InventoryManager.InitRefreshAuctionItems(InventoryManager.AuctionItemType.None, FinishRefreshInventory);

    ServerLibrary.Packets.LeaveAuctionRequestPacket packet = new ServerLibrary.Packets.LeaveAuctionRequestPacket();
    PacketBoomerangForGameServer<ServerLibrary.Packets.LeaveAuctionRequestPacket, ServerLibrary.Packets.LeaveAuctionConfirmPacket> ePWaitLeave = new PacketBoomerangForGameServer<ServerLibrary.Packets.LeaveAuctionRequestPacket, ServerLibrary.Packets.LeaveAuctionConfirmPacket>(packet);
    m_WaitResponse = true;
    StartCoroutine(ePWaitLeave.Go(this, (ack) =>
    {
      // Each category the ack says needs no update is reported through SetAuctionItemType.
      if (false == ack.UpdateInventory)
      {
        Assets.Script.Engine.Engine.Instance.InventoryManager.SetAuctionItemType(InventoryManager.AuctionItemType.Inventory);
      }
      if (false == ack.UpdateStackInventory)
      {
        Assets.Script.Engine.Engine.Instance.InventoryManager.SetAuctionItemType(InventoryManager.AuctionItemType.StackItem);
      }
      if (false == ack.UpdateGem)
      {
        Assets.Script.Engine.Engine.Instance.InventoryManager.SetAuctionItemType(InventoryManager.AuctionItemType.Gem);
      }
      
      if (ack.UpdateGem ||
        ack.UpdateStackInventory ||
        ack.UpdateInventory)
      { 
        // When any category changed, the timeout re-registers the refresh callback if
        // RefreshAuctionItemType hasn't reached All.
        StartCoroutine(OnTimeOut());
      }
    }, true, (p) => { m_WaitResponse = false; }, false));
  }

  void FinishRefreshInventory()
  {
    fadeOutEffect(0f);
    m_WaitResponse = false;
  }

  void OnResponseTimeOut()
  {
    m_WaitResponse = false;
  }

  void OnLoadPageComplete(bool isOn)
  {
    m_BackButton.isEnabled = isOn;
  }

  /// <summary>
  /// Closes the web view before the base dispose runs.
  /// </summary>
  protected override void Dispose()
  {
    if(m_webView != null)
    {
      m_webView.Close();
    }

    base.Dispose();
  }

  public override void  DisposeDialog()
  {
    // Closing through the dialog system sends the leave request instead of disposing directly.
    ReqLeave();
  }

  public void ForceDestroy()
  {
    // Skips the leave request and goes straight to Dispose.
    Dispose();
  }

  IEnumerator OnTimeOut()
  {
    yield return new WaitForSeconds(RESPONSE_TIME);

    InventoryManager.AuctionItemType type = Assets.Script.Engine.Engine.Instance.InventoryManager.RefreshAuctionItemType;
    if (type != InventoryManager.AuctionItemType.All)
    {
      Assets.Script.Engine.Engine.Instance.InventoryManager.InitRefreshAuctionItems(InventoryManager.AuctionItemType.None, FinishRefreshInventory);
    }

    OnResponseTimeOut();
  }
}
