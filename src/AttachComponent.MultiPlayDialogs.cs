/*
 * Creates, updates and tears down the dialogs and notice windows that this component hosts,
 * keeping each live instance in a cached field. A create method instantiates a prefab only while
 * its field is null, puts it under this transform (the general notice window goes under this
 * transform's parent), sets unit scale and then passes data in. A destroy or hide method returns
 * when the field is null; the destroy methods otherwise start the dialog's fade or dispose and
 * clear the field, so the next create builds a fresh instance. The shop path differs: a shop
 * dialog already cached by m_bundleLoader is refreshed in place, otherwise a server request runs
 * first and the dialog is loaded from an asset bundle in the reply.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using UnityEngine;

public partial class AttachComponent : MonoBehaviour {
  /// <summary>
  /// The x and y of position place both loading circles, the title and back sprite take only x with
  /// fixed y values, and z moves the whole dialog. Example: (100, 50, -10) puts the circles at
  /// (100, 50, 0), the title at (100, -86, 0), the back at (100, -42, 0) and the root at (0, 0,
  /// -10). A show call while the dialog exists changes nothing, including its position and text.
  /// </summary>
  public void ShowObjectLoadingWaitingDialog(Vector3 position, string value, bool isShow) {
    if (isShow && m_objectloadingWaitingDialog == null) {
      m_objectloadingWaitingDialog = Instantiate(_LoadingWaitingDialog);
      m_objectloadingWaitingDialog.transform.parent = base.transform;
      m_objectloadingWaitingDialog.transform.localScale = Vector3.one;

      // The IAP variants below leave this Modal child as the prefab has it; only this variant
      // turns it off.
      m_objectloadingWaitingDialog.gameObject.transform.FindChild("Modal").gameObject.SetActive(false);

      m_objectloadingWaitingDialog.gameObject.transform.FindChild("LoadingCircle").transform.localPosition = new Vector3(position.x, position.y, 0);

      m_objectloadingWaitingDialog.gameObject.transform.FindChild("LoadingCircleType2").transform.localPosition = new Vector3(position.x, position.y, 0);
        m_objectloadingWaitingDialog.gameObject.transform.FindChild("TitleLabel").transform.localPosition = new Vector3(position.x, -86, 0);
      m_objectloadingWaitingDialog.gameObject.transform.FindChild("sprite_back").transform.localPosition = new Vector3(position.x, -42, 0);

      m_objectloadingWaitingDialog.gameObject.transform.localPosition = new Vector3(0, 0, position.z);
      m_objectloadingWaitingDialog.setData(value, false); //케릭터 로딩용
    }
    else if (!isShow && m_objectloadingWaitingDialog != null) {
      // The field is cleared at once, so a show call in the same frame builds a new instance even
      // though Unity removes the old object only at the end of the frame.
      Destroy(m_objectloadingWaitingDialog.gameObject);
      m_objectloadingWaitingDialog = null;
    }
  }

  /// <summary>
  /// Purchase and recover each have their own field, so both can be shown together and hiding one
  /// leaves the other in place.
  /// </summary>
  public void ShowLoadingWaitingDialogForPurchaseIAP(bool isShow) {
    if (isShow && m_loadingWaitingDialogForPurchaseIAP == null) {
      m_loadingWaitingDialogForPurchaseIAP = Instantiate(_LoadingWaitingDialog);
      m_loadingWaitingDialogForPurchaseIAP.transform.parent = base.gameObject.transform;
      m_loadingWaitingDialogForPurchaseIAP.transform.localScale = Vector3.one;
      m_loadingWaitingDialogForPurchaseIAP.transform.localPosition = Vector3.zero;
      m_loadingWaitingDialogForPurchaseIAP.setData(UIStringDatas.GetString(UIStringDatas.StringData.IAPLoadingMessagePurchasing), true);
    }
    else if (!isShow && m_loadingWaitingDialogForPurchaseIAP != null) {
      Destroy(m_loadingWaitingDialogForPurchaseIAP.gameObject);
      m_loadingWaitingDialogForPurchaseIAP = null;
    }
  }

  public void ShowLoadingWaitingDialogForRecoverIAP(bool isShow) {
    if (isShow && m_loadingWaitingDialogForRecoverIAP == null) {
      m_loadingWaitingDialogForRecoverIAP = Instantiate(_LoadingWaitingDialog);
      m_loadingWaitingDialogForRecoverIAP.transform.parent = base.gameObject.transform;
      m_loadingWaitingDialogForRecoverIAP.transform.localScale = Vector3.one;
      m_loadingWaitingDialogForRecoverIAP.transform.localPosition = Vector3.zero;
      m_loadingWaitingDialogForRecoverIAP.setData(UIStringDatas.GetString(UIStringDatas.StringData.IAPLoadingMessageRecovering), true);
    }
    else if (!isShow && m_loadingWaitingDialogForRecoverIAP != null) {
      Destroy(m_loadingWaitingDialogForRecoverIAP.gameObject);
      m_loadingWaitingDialogForRecoverIAP = null;
    }
  }

  /// <summary>
  /// A call while a gacha dialog exists is ignored entirely, including its gachaDatas, onComplete
  /// and noRetry.
  /// </summary>
  public void CreateGachaDialog(GachaResult[] gachaDatas, Action<GachaResult[]> onComplete, bool noRetry) {
    if (m_gachaDialog != null)
      return;

    m_gachaDialog = Instantiate(_gachaDialog);
    m_gachaDialog.transform.parent = base.transform;
    m_gachaDialog.transform.localScale = Vector3.one;
    m_gachaDialog.SetData(gachaDatas, onComplete, noRetry);
  }

  public ResultDialog CreateResultDialog(string _battleResult, int _resultGrade, string _spendTime, string _deathNumber, string _killMonster, Exp _rewardExp, int _rewardGold, bool _revivalEnabled, Action onRevival, Action onExit, GachaResult[] _arguments, GachaResult gachaDatas, bool isShowNewStageNotice) {
    // The result dialog is reused when it exists: only creation is skipped, and the events and
    // data below are applied on every call.
    if (m_resultDialog == null) {
      m_resultDialog = Instantiate(_ResultDialog);
      m_resultDialog.transform.parent = base.transform;
      m_resultDialog.transform.localScale = Vector3.one;
    }

    // Handlers are added with +=, so passing null for onRevival or onExit leaves the event as it
    // was.
    m_resultDialog.OnRevival += onRevival;
    m_resultDialog.OnExit += onExit;

    m_resultDialog.setData(_battleResult, _resultGrade, _spendTime, _deathNumber, _killMonster, _rewardExp, _rewardGold, _revivalEnabled, _arguments, gachaDatas, isShowNewStageNotice);

    return m_resultDialog;
  }

  public void ResultDialogDestroy() {
    if (m_resultDialog == null)
      return;

    m_resultDialog.fadeOutEffect();
    // Clearing the field right after starting the fade lets the dialog finish fading by itself,
    // and a create call during the fade builds a new instance.
    m_resultDialog = null;
  }

  public void infinityTowerDialogDestroy() {
    // This dialog is not held in a field; it is found through the loaded-dialog lookup by bundle
    // type, and nothing happens when it is not loaded.
    var dialog = this.GetLoadedDialog<InfinityTowerDialog>(UIBundleType.InfinityTowerDialog);

    if (dialog != null) {
      dialog.fadeOutEffect(0);
    }
  }

  /// <summary>
  /// The four callbacks are wired only when the dialog is created; while it exists, later calls and
  /// their callbacks are ignored.
  /// </summary>
  public void CreateMultiPlayDialog(System.Action<string, string> sendWhisper, System.Action<string> sendChat, System.Action onReady, System.Action onExit) {
    if (m_multiPlayDialog != null)
      return;

    m_multiPlayDialog = (MultiPlayDialog)Instantiate(_MultiPlayDialog, Vector3.zero, Quaternion.identity);
    m_multiPlayDialog.transform.parent = base.transform;
    m_multiPlayDialog.transform.localScale = Vector3.one;

    m_multiPlayDialog.OnSendChat += sendChat;
    m_multiPlayDialog.OnWhisperSend += sendWhisper;
    m_multiPlayDialog.OnReady += onReady;
    m_multiPlayDialog.OnExit += onExit;
  }

  /// <summary>
  /// This and the following forwarders return silently when no multiplay dialog exists; the dialog
  /// method each one calls, not the wrapper's name, defines its effect.
  /// </summary>
  public void MultiPlayDialogStateChage() {
    if (m_multiPlayDialog == null)
      return;

    m_multiPlayDialog.AllButtonLock();
  }

  public void MultiPlayDialogCowntDownStart() {
    if (m_multiPlayDialog == null)
      return;

    m_multiPlayDialog.CountDownStart();
  }

  public void MultiPlayDialogMakePublicRoom() {
    if (m_multiPlayDialog == null)
      return;

    m_multiPlayDialog.NowReady();
  }

  public void MultiPlayDialogGuildMakePublicRoom() {
    if (m_multiPlayDialog == null)
      return;

    m_multiPlayDialog.GuildBattleNowReady();
  }

  public void MultiPlayDialogExitButton() {
    if (m_multiPlayDialog == null)
      return;

    m_multiPlayDialog.GuildButtonLock();
  }

  public void MultiPlayDialogMatchingFail() {
    if (m_multiPlayDialog == null)
      return;

    m_multiPlayDialog.MultiBattleMatchingFail();
  }

  public void MatchingWaitingDialogEnd() {
    if (m_multiPlayDialog == null)
      return;

    m_multiPlayDialog.MatchingWaitingDialogEnd();
  }

  /// <summary>
  /// isExploration defaults to false and is passed straight to SetWating together with the
  /// background material and exit callback.
  /// </summary>
  public void CreateFreeForAllwaiting(Material bgMaterial, Action onExit, bool isExploration = false) {
    if (m_freeForAllWaiting != null)
      return;

    m_freeForAllWaiting = (FreeForAllWaiting)Instantiate(_freeForAllWaitingDialog, Vector3.zero, Quaternion.identity);
    m_freeForAllWaiting.transform.parent = base.transform;
    m_freeForAllWaiting.transform.localScale = Vector3.one;
    m_freeForAllWaiting.SetWating(bgMaterial, onExit, isExploration);
  }

  public void FreeForAllwaitingHide() {
    if (m_freeForAllWaiting == null)
      return;

    m_freeForAllWaiting.OnClear();
  }

  public void FreeForAllwaitingFail() {
    if (m_freeForAllWaiting == null)
      return;

    m_freeForAllWaiting.SetMatchingFail();
  }

  public void MultiBattleChat(string sender, string msg) {
    // Unlike the neighbouring forwarders there is no null check here, so this must only be called
    // between CreateMultiPlayDialog and MultiPlayDialogDestroy.
    m_multiPlayDialog.appendChatList(sender, msg);
  }

  public void MultiBattleMatchingEnd() {
    // Also unguarded: requires a live multiplay dialog.
    m_multiPlayDialog.OnMultiBattleMatchingEnd();
  }

  public void MultiPlayDialogUpdate(CreatureScript pcInfo, CreatureScript[] otherPlayer, string _time, string _startButtonStr, bool _startButtonEnabled) {
    if (m_multiPlayDialog == null)
      return;

    m_multiPlayDialog.setData(pcInfo, otherPlayer, _time, _startButtonStr, _startButtonEnabled);
  }

  public void MultiPlayDialogDestroy() {
    if (m_multiPlayDialog == null)
      return;

    // DisposeDialog is used here rather than a fade, and the field is cleared so the next create
    // starts over.
    m_multiPlayDialog.DisposeDialog();
    m_multiPlayDialog = null;
  }

  /// <summary>
  /// Unlike the other multiplay dialog, the callbacks are assigned with =, replacing any handlers,
  /// and only on creation; while the dialog exists, later onReady and onExit values are ignored and
  /// the existing instance is returned.
  /// </summary>
  public MultiPlayDialog CreateGuildWarFareMultiPlayDialog(System.Action onReady, System.Action onExit) {
    if (m_guildWarFareMuitiPlayDialog == null) {
      m_guildWarFareMuitiPlayDialog = Instantiate(_GuildWarFareMultiPlayDialog);
      m_guildWarFareMuitiPlayDialog.transform.parent = base.transform;
      m_guildWarFareMuitiPlayDialog.transform.localScale = Vector3.one;
      m_guildWarFareMuitiPlayDialog.transform.localPosition = Vector3.zero;
      m_guildWarFareMuitiPlayDialog.OnReady = onReady;
      m_guildWarFareMuitiPlayDialog.OnExit = onExit;
    }

    return m_guildWarFareMuitiPlayDialog;
  }

  /// <summary>
  /// The dialog is reused when present, and SetData runs on every call, so a second call shows the
  /// new item in the same instance.
  /// </summary>
  public ItemLevelUpDialog CreateItemLevelupDialog(InventoryItem itemData, bool isReopen = false) {
    if (m_itemLevelUpDialog == null) {
      m_itemLevelUpDialog = Instantiate(_itemLevelUpDialog);
      m_itemLevelUpDialog.transform.parent = base.transform;
      m_itemLevelUpDialog.transform.localScale = Vector3.one;
      m_itemLevelUpDialog.transform.localPosition = Vector3.zero;
    }

    m_itemLevelUpDialog.SetData(itemData, isReopen);
    return m_itemLevelUpDialog;
  }

  /// <summary>
  /// Step1. 상점을 생성한다.
  /// </summary>
  public void CreateShopDialog(int index = 8) {
    // Opens the general shop on tab 8 unless another index is given, with no close callback.
    CreateShopDialog(ShopType.Shop, index, null);
  }

  /// <summary>
  /// Step1. 상점을 생성한다.
  /// </summary>
  public void CreateShopDialog(ShopType shopType, int index, Action onCloseEvent) {
    ShopDialog beforeCachedDialog = null;

    // When the bundle loader already has a shop dialog, it is refreshed without a server round
    // trip; the onCloseEvent argument is not attached in this branch, so the dialog keeps the
    // close handler set when it was first loaded.
    if (m_bundleLoader.GetCashedDialog(UIBundleType.ShopDialog, out beforeCachedDialog)) {
      MailBoxDialog mailBoxDialog = null;
      // mailBoxDialog stays null when no mail box dialog is cached and is passed to SwapModalDepth
      // as null.
      m_bundleLoader.GetCashedDialog(UIBundleType.MailBoxDialog, out mailBoxDialog);
      beforeCachedDialog.SetData(shopType, index); 
      SwapModalDepth(beforeCachedDialog, mailBoxDialog);
    // Step2.서버와 데이터 패킷 통신을 한다.
    }
    else {
      ShopOpenRequestPacket request = new ShopOpenRequestPacket();
      // The request and confirm packet types are fixed by the generic arguments; the reply is
      // handed to RecieveShopOpenPacket along with the shop type, tab and close callback captured
      // here.
      PacketBoomerangForGameServer<ShopOpenRequestPacket, ShopOpenConfirmPacket> packetBoomerang
        = new PacketBoomerangForGameServer<ShopOpenRequestPacket, ShopOpenConfirmPacket>(request);
      // isDisplayModal is true, so the request blocks other input while it is in flight.
      StartCoroutine(packetBoomerang.Go(this, (packet) => {
        RecieveShopOpenPacket(packet, shopType, index, onCloseEvent);
      }, isDisplayModal: true));
    }
  }

  /// <summary>
  /// Step3. 서버게임에서 받은식을 힘겹게 까서 UI 상점에 데이터를 주입한다.
  /// </summary>
  private void RecieveShopOpenPacket(ShopOpenConfirmPacket packet, ShopType shopType, int tabIndex, Action onCloseEvent) {
    // The mini shop is faded out before the full shop loads; its field is not cleared here.
    if (m_shopMiniDialog != null) {
      m_shopMiniDialog.fadeOutEffect(0);
    }

    // All setup runs inside the loader's callback, once the loaded dialog instance is handed over.
    m_bundleLoader.OnLoadFromAssetBundle<ShopDialog>(UIBundleType.ShopDialog, (dialog) => {
      MailBoxDialog mailBoxDialog = null;
      // The mail box is looked up here, and the close delegate below captures that same reference.
      m_bundleLoader.GetCashedDialog(UIBundleType.MailBoxDialog, out mailBoxDialog);
      dialog.transform.parent = base.transform;
      dialog.transform.localScale = Vector3.one;
      dialog.transform.localPosition = Vector3.zero;
      // On close the caller's callback runs first, then the mail box depth is reset through
      // ResetDepth.
      dialog.OnCloseEvent = delegate () {
        if (onCloseEvent != null) {
          onCloseEvent();
        }
        
        if(mailBoxDialog != null) {
          mailBoxDialog.ResetDepth();
        }
      };
      // Mileage point and reward step from the confirm packet are stored in ShopDataManager before
      // SetData runs; no other packet field is read here.
      ShopDataManager.SetMileageInfo(packet.MileagePoint, packet.MileageRewardStep);
      dialog.SetData(shopType, tabIndex);
      SwapModalDepth(dialog, mailBoxDialog);
    });
  }

  /// <summary>
  /// A null onChangeEnemy leaves OnChangePlayer as it was, since += with null adds nothing.
  /// </summary>
  public void CreatePvpWaitingDialog(Action onReady, Action onExit, System.Action onChangeEnemy = null) {
    if (m_pvpWaitingDialog != null)
      return;

    m_pvpWaitingDialog = Instantiate(_PvpWaitingDialog);
    m_pvpWaitingDialog.transform.parent = base.transform;
    m_pvpWaitingDialog.transform.localScale = Vector3.one;
    m_pvpWaitingDialog.OnReady += onReady;
    m_pvpWaitingDialog.OnExit += onExit;
    m_pvpWaitingDialog.OnChangePlayer += onChangeEnemy;
  }

  /// <summary>
  /// This overload has no time string; the one below passes time before waitingStr. Both return
  /// silently when no PvP dialog exists.
  /// </summary>
  public void PvpWaitingDialogUpdate(int myPVPLeague, int myRank, int mySuccessiveWin, CreatureInfo myInfo,
    int enemyPVPLeague, int enemyRank, int enemySuccessiveWin, CreatureInfo enemyInfo,
    string waitingStr, int countDown) {
    if (m_pvpWaitingDialog == null)
      return;

    m_pvpWaitingDialog.SetData(myPVPLeague, myRank, mySuccessiveWin, myInfo, enemyPVPLeague, enemyRank, enemySuccessiveWin, enemyInfo, waitingStr, countDown);
  }

  public void PvpWaitingDialogUpdate(int myPVPLeague, int myRank, int mySuccessiveWin, CreatureInfo myInfo,
    int enemyPVPLeague, int enemyRank, int enemySuccessiveWin, CreatureInfo enemyInfo,
    string time, string waitingStr, int countDown) {
    if (m_pvpWaitingDialog == null)
      return;

    m_pvpWaitingDialog.SetData(myPVPLeague, myRank, mySuccessiveWin, myInfo, enemyPVPLeague, enemyRank, enemySuccessiveWin, enemyInfo, time, waitingStr, countDown);
  }

  public void PvpWaitingDialogCreatureInfo(CreatureScript myCreature = null, CreatureScript enemyCreature = null) {
    // No null check: requires CreatePvpWaitingDialog to have run and PvpDialogDestroy not since.
    // Both creatures default to null and are passed as they are.
    m_pvpWaitingDialog.SetCreatureInfo(myCreature, enemyCreature);
  }

  public void PvpDialogCountDown(int value) {
    if (m_pvpWaitingDialog == null)
      return;

    m_pvpWaitingDialog.CountDownShow(value);
  }

  public void PvpDialogDestroy() {
    if (m_pvpWaitingDialog == null)
      return;

    // Fade length 0 is passed, and the field is cleared straight away, so a new create call is not
    // blocked by the fading instance.
    m_pvpWaitingDialog.fadeOutEffect(0);
    m_pvpWaitingDialog = null;
  }

  /// <summary>
  /// Both CreateLooting overloads share one window; a later call, with an item or a reward,
  /// replaces the data and end action shown in it.
  /// </summary>
  public void CreateLooting(ItemInfo item, Action endAction = null) {
    if (m_LootingWindow == null) {
      m_LootingWindow = Instantiate(_LootingWindow);
      m_LootingWindow.transform.parent = base.transform;
      m_LootingWindow.transform.localScale = Vector3.one;
    }

    m_LootingWindow.setData(item, endAction);
  }

  public void CreateLooting(RewardInfo rewradInfo, Action endAction = null) {
    if (m_LootingWindow == null) {
      m_LootingWindow = Instantiate(_LootingWindow);
      m_LootingWindow.transform.parent = base.transform;
      m_LootingWindow.transform.localScale = Vector3.one;
    }

    m_LootingWindow.setData(rewradInfo, endAction);
  }

  public void KillNotice()
  {
    // The window removes itself through selfDestroy, and the field is cleared so the next notice
    // builds a new one.
    if (m_NoticeWindow != null) {
      m_NoticeWindow.selfDestroy();
      m_NoticeWindow = null;
    }
  }

  public void CreateNotice(bool _refreshData, string _dataStr, Action dialogDestroy = null, string _imageUrl = "", NoticeWindow.CloseType closeType = NoticeWindow.CloseType.Timer, float time = 1.5f, int yPosition = -1) {
    if (m_NoticeWindow == null) {
      m_NoticeWindow = (NoticeWindow)Instantiate(_NoticeWindow, Vector3.zero, Quaternion.identity);
      // The notice window is placed under this transform's parent, not under this transform like
      // the other dialogs.
      m_NoticeWindow.transform.parent = base.transform.parent;
      m_NoticeWindow.transform.localScale = Vector3.one;
      // yPosition -1 marks the centre: -1 gives (0, 0, 0) and 200 gives (0, 200, 0), so a real y
      // of -1 cannot be requested. Position and DestroyComplete are set only on creation; while
      // the window exists, later dialogDestroy and yPosition values are ignored.
      m_NoticeWindow.transform.localPosition = yPosition == -1 ? Vector3.zero : new Vector3(0, yPosition);
      m_NoticeWindow.DestroyComplete = dialogDestroy;
    }

    m_NoticeWindow.setData(_refreshData, _dataStr, _imageUrl, closeType, time);
  }

  /// <summary>
  /// Shares m_NoticeWindow with CreateNotice, so a text notice and an image notice use the same
  /// instance; this overload passes an array of icon URLs instead of a single image URL.
  /// </summary>
  public void CreateImageNotice(bool _refreshData, string _dataStr, float time, string[] _imageCountIconURL, Action dialogDestroy = null, NoticeWindow.CloseType closeType = NoticeWindow.CloseType.Timer, int yPosition = -1) {
    if (m_NoticeWindow == null) {
      m_NoticeWindow = (NoticeWindow)Instantiate(_NoticeWindow, Vector3.zero, Quaternion.identity);
      m_NoticeWindow.transform.parent = base.transform.parent;
      m_NoticeWindow.transform.localScale = Vector3.one;
      m_NoticeWindow.transform.localPosition = yPosition == -1 ? Vector3.zero : new Vector3(0, yPosition);
      m_NoticeWindow.DestroyComplete = dialogDestroy;
    }

    m_NoticeWindow.setData(_refreshData, _dataStr, _imageCountIconURL, closeType, time);
  }


  public NoticeWindow GetIngameNoticeWindow() {
    return m_IngameNoticeWindow;
  }
  public void CreateIngameNotice(bool _refreshData, string _dataStr, Action dialogDestroy = null, string _imageUrl = "", NoticeWindow.CloseType closeType = NoticeWindow.CloseType.Timer, float time = 1.5f, bool isBottom = false, float durationTime = 1f) {
    // A null or empty text returns before any window is created or updated.
    if (String.IsNullOrEmpty(_dataStr)) return;
    // Top and bottom notices are two separate instances from the same prefab, so both can show at
    // once.
    if (!isBottom) {
      if (m_IngameNoticeWindow == null) {
        m_IngameNoticeWindow = (NoticeWindow)Instantiate(_IngameNoticeWindow, Vector3.zero, Quaternion.identity);
        m_IngameNoticeWindow.transform.parent = base.transform;
        m_IngameNoticeWindow.transform.localScale = Vector3.one;
        m_IngameNoticeWindow.DestroyComplete = dialogDestroy;
      }
      m_IngameNoticeWindow.setData(_refreshData, _dataStr, _imageUrl, closeType, time, isBottom, durationTime);
    }
    else {
      if (m_IngameNoticeWindowBottom == null) {
        m_IngameNoticeWindowBottom = (NoticeWindow)Instantiate(_IngameNoticeWindow, Vector3.zero, Quaternion.identity);
        m_IngameNoticeWindowBottom.transform.parent = base.transform;
        m_IngameNoticeWindowBottom.transform.localScale = Vector3.one;
        m_IngameNoticeWindowBottom.DestroyComplete = dialogDestroy;
      }
      // The bottom window's setData call omits isBottom and durationTime, unlike the top one.
      m_IngameNoticeWindowBottom.setData(_refreshData, _dataStr, _imageUrl, closeType, time);
      Vector3 currentPosition = m_IngameNoticeWindowBottom.transform.localPosition;
      // The bottom window's y is forced to -390 on every call, keeping its current x and z.
      currentPosition.y = -390;
      m_IngameNoticeWindowBottom.transform.localPosition = currentPosition;
          }
  }

  public void CreateFreeForAllNotice(bool _refreshData, string _dataStr, Action dialogDestroy = null, string _imageUrl = "", NoticeWindow.CloseType closeType = NoticeWindow.CloseType.Timer, 
    float time = 1.5f, bool isBottom = false, float durationTime = 1f) {

    // No empty-text check here, and this shares the top in-game window with CreateIngameNotice, so
    // either call updates the same instance.
    if (m_IngameNoticeWindow == null) {
      m_IngameNoticeWindow = (NoticeWindow)Instantiate(_IngameNoticeWindow, Vector3.zero, Quaternion.identity);
      m_IngameNoticeWindow.transform.parent = base.transform;
      m_IngameNoticeWindow.transform.localScale = Vector3.one;
      m_IngameNoticeWindow.DestroyComplete = dialogDestroy;
    }
    m_IngameNoticeWindow.setData(_refreshData, _dataStr, _imageUrl, closeType, time, isBottom, durationTime);
  }

  /// <summary>
  /// typeNum is applied only when the window is created; a call while it exists returns it
  /// unchanged. Example: a call with 1 then a call with 3 still shows the data set up for 1.
  /// </summary>
  public TreasureChestNoticeWindow TreasureChestRewardNotice(int typeNum) {
    if (m_treasureChestNoticeWindow == null) {
      m_treasureChestNoticeWindow = Instantiate(_TreasureChestNoticeWindow);
      m_treasureChestNoticeWindow.transform.parent = base.transform;
      m_treasureChestNoticeWindow.transform.localScale = Vector3.one;
      m_treasureChestNoticeWindow.transform.localPosition = Vector3.zero;

      m_treasureChestNoticeWindow.setData(typeNum, TreasureChestNoticeWindow.CloseType.Timer, 2);
    }

    return m_treasureChestNoticeWindow;
  }

  /// <summary>
  /// setData runs only on creation, so while the window exists, repeated calls return the same
  /// instance without refreshing it.
  /// </summary>
  public TreasureChestFullNoticeWindow TreasureChestFullNotice() {
    if (m_treasureChestFullNoticeWindow == null) {
      m_treasureChestFullNoticeWindow = Instantiate(_TreasureChestFullNoticeWindow);
      m_treasureChestFullNoticeWindow.transform.parent = base.transform;
      m_treasureChestFullNoticeWindow.transform.localScale = Vector3.one;
      m_treasureChestFullNoticeWindow.setData(2);
    }

    return m_treasureChestFullNoticeWindow;
  }
}
