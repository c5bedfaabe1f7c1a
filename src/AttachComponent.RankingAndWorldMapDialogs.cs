/*
 * Creates, reuses and closes the game's popup dialogs and windows for guild warfare and the guild
 * hall, rebirth, ranking, blessings, notices, the world map, pass tickets and crafting. Dialogs
 * are made in two ways. Guild-related dialogs are requested from m_bundleLoader by UIBundleType
 * and set up inside the callback that receives the instance. The rest are instantiated from prefab
 * fields, parented under this object or its parent, and cached in matching m_ fields. A cached
 * dialog is built once and then only refreshed through SetData, so setup inside a null check never
 * runs again for an existing instance. Because UnityEngine.Object overloads ==, a cached dialog
 * that was destroyed compares equal to null and is rebuilt on the next call.
 */
using UnityEngine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using System;
using Assets.Script.Engine;
using Assets.Script.Common;

using Assets.Script.Common;

public partial class AttachComponent : MonoBehaviour
{

    /// <summary>
    /// Loads the war dialog from its asset bundle. The position, close handler and open call all
    /// happen in the callback, so nothing is set until the loader supplies the instance.
    /// </summary>
    public void CreateGuildWarFareDialog(int index, System.Action closeEvent = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildWarFareDialog>(UIBundleType.GuildWarfareDialog, (dialog) =>
        {
            // Keeps the loaded x and y and only overrides the local z with 400.
            dialog.transform.localPosition = new Vector3(dialog.transform.localPosition.x, dialog.transform.localPosition.y, 400f);
            // Combining a null delegate with += leaves the event unchanged, so the default
            // closeEvent of null adds no handler.
            dialog.m_dialogDisposeEvent += closeEvent;
            dialog.OpenGuildWarFareDialog(index);
        });
    }

    public void CreateGuildWarFareSkillLevelupDialog(WarfareSkillType useType)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildWarfareSkillLevelUpPopUpDialog>(UIBundleType.GuildWarfareSkillLevelUpPopUpDialog, (dialog) =>
        {
            dialog.OpenSkillLevelUpDialog(useType);            
        });
    }

    public void CreateGuildWarFareGradeInfoDialog(TerritoryOccupationGuildInfo[] occupationGuildInfo = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildWarfareGradeInfoPopUpDialog>(UIBundleType.GuildWarfareGradeInfoPopUpDialog, (dialog) =>
        {
            dialog.OpenGradeInfoDialog(occupationGuildInfo);
        });
    }

    public void CreateGuildAgitSelectChannelDialog(System.Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildAgitChannelDialog>(UIBundleType.GuildAgitChannelDialog, (dialog) =>
        {
            // onDispose runs when the dialog raises OnDispose; a null argument subscribes nothing.
            dialog.OnDispose += onDispose;
            dialog.OpenDialog();
        });
    }

    public void CreateGuildAgitTaxRewardDialog(System.Action onDispose = null)
    {
        // The tax reward uses the generic item reward dialog type, and its own parameterless
        // SetData decides what it shows.
        m_bundleLoader.OnLoadFromAssetBundle<ItemRewardDialog>(UIBundleType.ItemRewardDialog, (dialog) =>
        {
            dialog.OnDispose += onDispose;
            dialog.SetData();
        });
    }

    public void CreateGuildAgitShopDialog(System.Action onDispose = null)
    {        
        m_bundleLoader.OnLoadFromAssetBundle<GuildAgitShopDialog>(UIBundleType.GuildAgitShopDialog, (dialog) =>            
        {
            // Opening a shop from the guild hall shop is routed back to this component's
            // CreateShopDialog, which builds the shop popup.
            dialog.m_showShopDialog += CreateShopDialog;
            dialog.OnDispose += onDispose;
            dialog.SetData();
        });
    }

    public void CreateGuildAgitBuffSelectDialog(Action<TimeOptionInfo[]> buffAction, System.Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildAgitBuffSelectDialog>(UIBundleType.GuildAgitBuffSelectDialog, (dialog) =>
        {
            dialog.OnDispose += onDispose;
            // buffAction is handed to the dialog, which passes the chosen TimeOptionInfo array
            // back through it.
            dialog.OpenDialog(buffAction);
        });
    }

    public void CreateGuildAgitBuffBuyPopUp(System.Action onDispose = null)
    {
    }

    public void CreateGuildAgitBuffSelectPopUp()
    {
    }

public void CreateRebornConfirmDialog(System.Action OnEvent = null)
    {
        // Only the completion handler is attached; the loaded confirm dialog is not otherwise set
        // up here.
        m_bundleLoader.OnLoadFromAssetBundle<RebornConfirmDialog>(UIBundleType.RebornConfirmDialog, (dialog) =>
        {
            dialog.m_rebornComplete += OnEvent;
        });
    }

    public void CreateRebornComplete(System.Action OnEvent = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<RebornDialog>(UIBundleType.RebornDialog, (dialog) =>
        {
            dialog.m_onCompleteEvent += OnEvent;
        });
    }

    /// <summary>
    /// The fail dialog is cached. It is created and placed once, and its callbacks are replaced on
    /// each call.
    /// </summary>
    public void CreateFailDialog(System.Action openInven, System.Action endEvent = null)
    {
        if (m_failDialog == null)
        {
            m_failDialog = Instantiate(_FailDialog) as FailDialog;
            // Assigning transform.parent keeps the world transform, so scale and local position
            // are reset afterwards to put the dialog at the parent's origin at unit size. The
            // cached creators below repeat this pattern.
            m_failDialog.transform.parent = transform;
            m_failDialog.transform.localScale = Vector3.one;
            m_failDialog.transform.localPosition = Vector3.zero;
        }

        // The same openInven delegate goes to the inventory, shop and skill callbacks, so all
        // three invoke one caller-supplied action. Plain assignment replaces whatever the previous
        // call set.
        m_failDialog.OnOpenInventory = openInven;
        m_failDialog.OnOpenShop = openInven;
        m_failDialog.OnOpenSkill = openInven;
        m_failDialog.OnExit = endEvent;
    }
    /// <summary>
    /// Returns the cached ranking dialog after pushing fresh data on each call. endEvent replaces
    /// the buff-use handler rather than adding to it, so only the latest caller's handler is kept.
    /// </summary>
    public RankingListDialog CreateRankingListDialog(LastWeekTotalRankerInfo[] rankerInfoList, LastWeekTotalRankerInfo myRankInfo,
        string[] speechInfoList, bool enableCheer, bool enableBuff, int ratio, System.Action<int, bool, System.Action> endEvent = null)
    {
        if (m_rankingListDialog == null)
        {
            m_rankingListDialog = Instantiate(_RankingListDialog) as RankingListDialog;
            m_rankingListDialog.transform.parent = transform;
            m_rankingListDialog.transform.localScale = new Vector3(1, 1, 1);
            m_rankingListDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        m_rankingListDialog.SetData(rankerInfoList, myRankInfo, speechInfoList, enableCheer, enableBuff, ratio);
        m_rankingListDialog.OnUseBuffEvent = endEvent;
        return m_rankingListDialog;
    }
    public void CreateNewStageDialog(int openStage, System.Action OnCloseEvent = null)
    {
        if (m_newStageDialog == null)
        {
            m_newStageDialog = Instantiate(_NewStageDialog) as NewStageDialog;
            m_newStageDialog.transform.parent = transform;
            m_newStageDialog.transform.localScale = new Vector3(1, 1, 1);
            m_newStageDialog.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        m_newStageDialog.SetData(openStage, OnCloseEvent);
    }
    public void CreateLevelupNoticeDialog(int newLevel, System.Action onCloseEvent = null, bool isFirstGuardianLevelup = false)
    {
        if (m_levelupNoticeDialog == null)
        {
            m_levelupNoticeDialog = Instantiate(_LevelupNoticeDialog) as LevelupNoticeDialog;
            m_levelupNoticeDialog.transform.parent = transform;
            m_levelupNoticeDialog.transform.localScale = Vector3.one;
            m_levelupNoticeDialog.transform.localPosition = Vector3.zero;
        }
        // SetData receives the guardian flag before the close callback, which is a different order
        // from this method's parameters.
        m_levelupNoticeDialog.SetData(newLevel, isFirstGuardianLevelup, onCloseEvent);
    }

    /// <summary>
    /// parent is used only when the dialog is first created. A later call with a different parent
    /// leaves the existing instance where it is, and a null parent places it under this component.
    /// </summary>
    public void CreateSetInfoDialog(ItemPrefixType type, string prefixName, int[] currentPartsEquipIndex, string[] effectDesc, bool isEquip, Transform parent = null)
    {
        if (m_setInfoDialog == null)
        {
            m_setInfoDialog = Instantiate(_setInfoDialog) as SetInfoDialog;
            m_setInfoDialog.transform.parent = parent ?? transform;
            m_setInfoDialog.transform.localScale = Vector3.one;
            m_setInfoDialog.transform.localPosition = Vector3.zero;
        }
        m_setInfoDialog.SetData(type, prefixName, currentPartsEquipIndex, effectDesc, isEquip);
    }
    /// <summary>
    /// No data is set here. The caller gets the instance back and configures it.
    /// </summary>
    public GrowthPackagePopupDialog CreateGrowthPackageDialog()
    {
        if (m_growthPackageDialog == null)
        {
            m_growthPackageDialog = Instantiate(_growthPackageDialog) as GrowthPackagePopupDialog;
            m_growthPackageDialog.transform.parent = transform;
            m_growthPackageDialog.transform.localScale = Vector3.one;
            m_growthPackageDialog.transform.localPosition = Vector3.zero;
        }
        return m_growthPackageDialog;
    }
    /// <summary>
    /// description defaults to an empty string. state and description are applied again on every
    /// call, including to an existing caption.
    /// </summary>
    public void CreateCaptionDialog(bool state, string description = "")
    {
        if (m_captionDialog == null)
        {
            m_captionDialog = Instantiate(_captionDialog) as CaptionDialog;
            m_captionDialog.transform.parent = transform;
            m_captionDialog.transform.localScale = Vector3.one;
            m_captionDialog.transform.localPosition = Vector3.zero;
        }
        m_captionDialog.SetData(state, description);
    }
    public NoticeShopDialog CreateNoticeShopDialog(int shopTableId, bool forceReopen = false)
    {
        // On the iOS review server type no notice shop is created and null is returned, so callers
        // must check the result before using it.
        if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            return null;
        }

        // Dropping the cached reference forces a new instance below; this method does not destroy
        // the earlier instance.
        if (forceReopen)
        {
            m_noticeShopDialog = null;
        }
        if (m_noticeShopDialog == null)
        {
            m_noticeShopDialog = Instantiate(_noticeShopDialog) as NoticeShopDialog;
            m_noticeShopDialog.transform.parent = transform;
            m_noticeShopDialog.transform.localScale = Vector3.one;
            m_noticeShopDialog.transform.localPosition = Vector3.zero;
        }
        // The shop id is recorded as shown on every call, including reuse of an existing dialog,
        // before the dialog is filled.
        Engine.Instance.ShopDataManager.AddShownPopupStoreList(shopTableId);
        m_noticeShopDialog.SetData(shopTableId);
        return m_noticeShopDialog;
    }

    /// <summary>
    /// Also returns null on the iOS review server type.
    /// </summary>
    public MultipleCRMDialog CreateMultipleCrmDialog(MultipleCRMDataTable.MultipleCRMElements multipleCRMID)
    {
        if (Engine.ServerType == LoginConfirmPacket.ServerTypeEnum.IosReview)
        {
            return null;
        }

        // Clearing the field first means the null check below always passes. Each call
        // instantiates a new dialog, and the field then points at the newest one.
        m_multipleCRMDialog = null;
        if (m_multipleCRMDialog == null)
        {
            m_multipleCRMDialog = Instantiate(_multipleCRMDialog) as MultipleCRMDialog;
            m_multipleCRMDialog.transform.parent = transform;
            m_multipleCRMDialog.transform.localScale = Vector3.one;
            m_multipleCRMDialog.transform.localPosition = Vector3.zero;
        }

        m_multipleCRMDialog.SetData(multipleCRMID);
        return m_multipleCRMDialog;
    }

    public void CreateBlessSelectDialog(int rank, System.Action<int, string> onConfirmEvent)
    {
        if (m_blessSelectDialog == null)
        {
            m_blessSelectDialog = Instantiate(_BlessSelectDialog) as BlessSelectDialog;
            m_blessSelectDialog.transform.parent = transform;
            m_blessSelectDialog.transform.localPosition = Vector3.zero;
            m_blessSelectDialog.transform.localScale = Vector3.one;
        }

        m_blessSelectDialog.SetData(rank, onConfirmEvent);
    }

    public void CreateAutoPlayProgressDialog()
    {
        if(m_autoplayProgressDialog == null)
        {
            m_autoplayProgressDialog = Instantiate(_autoplayProgressDialog) as AutoPlayProgressDialog;
            m_autoplayProgressDialog.transform.parent = transform;
            m_autoplayProgressDialog.transform.localPosition = Vector3.zero;
            m_autoplayProgressDialog.transform.localScale = Vector3.one;

            // The progress count is set only when the dialog is first created; later calls while
            // it exists do nothing.
            m_autoplayProgressDialog.SetProgressCount();
        }
    }

    /// <summary>
    /// This helper and the ones after it do nothing when no progress dialog exists, so callers need
    /// not check first.
    /// </summary>
    public void AutoPlayProgressDialogModalState(bool isPlaying)
    {
        if(m_autoplayProgressDialog == null)
            return;

        m_autoplayProgressDialog.StateCheck(isPlaying);
    }

    public void AutoPlayProgressDialogVisible(bool visible)
    {
        if(m_autoplayProgressDialog == null)
            return;

        m_autoplayProgressDialog.gameObject.SetActive(visible);
    }

    public void AutoPlayProgressDialogDestroy()
    {
        // The auto game mode lock is released before the null check, so it is cleared even when no
        // progress dialog exists.
        Engine.Instance.AutoGameModeLock = false;
        if(m_autoplayProgressDialog == null)
            return;

        m_autoplayProgressDialog.DestoryDialog();
    }

    /// <summary>
    /// Returns the cached progress dialog, or null when none exists or it has been destroyed.
    /// </summary>
    public AutoPlayProgressDialog GetAutoPlayProgressDialog()
    {
        if(m_autoplayProgressDialog == null)
            return null;

        return m_autoplayProgressDialog;
    }


    public void CreateGuildRewardsInfoDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildRewardsInfoDialog>(UIBundleType.GuildRewardDialog, (dialog) =>
        {
        });
    }

    /// <summary>
    /// info is captured by the callback and passed to the dialog once the loader supplies it.
    /// </summary>
    public void CreateGuildContributeRewardsInfoDialog(GuildMemberInfo info)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildContributeRewardDialog>(UIBundleType.GuildContributeRewardDialog, (dialog) =>
        {
            dialog.SetData(info);
        });
    }

    public void CreateTreasureChestRewardInfoDialog(int index)
    {
        if(m_treasureChestRewardDialog == null)
        {
            // NGUITools.AddChild instantiates the prefab's game object as a child of this object,
            // and the component is then taken from the copy.
            m_treasureChestRewardDialog = NGUITools.AddChild(gameObject, _treasureChestRewardDialog.gameObject).GetComponent<TreasureChestRewardDialog>();
            // Initialize runs only on creation, so calls with another index are ignored while a
            // reward dialog exists.
            m_treasureChestRewardDialog.Initialize(index);
        }
    }
    
    public TreasureChestOpenPopupDialog CreateTreasureChestOpenPopupDialog()
    {
        if (m_treasureChestOpenPopupDialog == null)
        {
            m_treasureChestOpenPopupDialog = Instantiate(_treasureChestOpenPopupDialog) as TreasureChestOpenPopupDialog;
            m_treasureChestOpenPopupDialog.transform.parent = transform;
            m_treasureChestOpenPopupDialog.transform.localPosition = Vector3.zero;
            m_treasureChestOpenPopupDialog.transform.localScale = Vector3.one;
        }

        return m_treasureChestOpenPopupDialog;
    }

    /// <summary>
    /// Not cached: each call creates a separate window, so repeated calls stack windows.
    /// </summary>
    public void CreateLeagueGradeChangeWindow(bool type, int leagueClass, int ranking, float time)
    {
        LeagueGradeChangeWindow window = Instantiate(_leagueGradeChangeWindow) as LeagueGradeChangeWindow;
        window.transform.parent = transform;
        window.transform.localScale = Vector3.one;
        window.transform.localPosition = Vector3.zero;

        window.SetData(type, leagueClass, ranking, time);
    }

    /// <summary>
    /// This overload takes a tip string. Both overloads do nothing when the _blessNoticewindow
    /// prefab is unassigned, and otherwise reuse the one window held in m_blessNoticeWindow.
    /// </summary>
    public void CreateBlessNotice(bool _refreshData, string _dataStr, string _dataTipStr, System.Action dialogDestroy = null, string _imageUrl = "", NoticeWindow.CloseType closeType = NoticeWindow.CloseType.BOTH, float time = 1.5f)
    {
        if(_blessNoticewindow == null)
        {
            return;
        }

        if(m_blessNoticeWindow == null)
        {
            m_blessNoticeWindow = GameObject.Instantiate(_blessNoticewindow) as NoticeWindow;
            m_blessNoticeWindow.transform.parent = transform;
            m_blessNoticeWindow.transform.localPosition = Vector3.zero;
            m_blessNoticeWindow.transform.localScale = Vector3.one;
        }
        // The destroy callback is replaced on each call, so only the latest caller is notified
        // when the window finishes.
        m_blessNoticeWindow.DestroyComplete = dialogDestroy;
        m_blessNoticeWindow.SetData(_refreshData, _dataStr, _dataTipStr, _imageUrl, closeType, time, false, 1f, 0.2f, 0.5f);
    }

    /// <summary>
    /// This overload has no tip string and calls the window's lowercase setData instead of SetData,
    /// with the same trailing values.
    /// </summary>
    public void CreateBlessNotice(bool _refreshData, string _dataStr, System.Action dialogDestroy = null, string _imageUrl = "", NoticeWindow.CloseType closeType = NoticeWindow.CloseType.BOTH, float time = 1.5f)
    {
        if(_blessNoticewindow == null)
        {
            return;
        }

        if(m_blessNoticeWindow == null)
        {
            m_blessNoticeWindow = GameObject.Instantiate(_blessNoticewindow) as NoticeWindow;
            m_blessNoticeWindow.transform.parent = transform;
            m_blessNoticeWindow.transform.localPosition = Vector3.zero;
            m_blessNoticeWindow.transform.localScale = Vector3.one;
        }
        m_blessNoticeWindow.DestroyComplete = dialogDestroy;
        m_blessNoticeWindow.setData(_refreshData, _dataStr, _imageUrl, closeType, time, false, 1f, 0.2f, 0.5f);
    }

    public void CreateBlessRewardDialog(int ranking, string name, string message)
    {
        if (m_blessRewardDialog == null)
        {
            m_blessRewardDialog = Instantiate(_BlessRewardDialog) as BlessRewardDialog;
            m_blessRewardDialog.transform.parent = transform;
            m_blessRewardDialog.transform.localPosition = Vector3.zero;
            m_blessRewardDialog.transform.localScale = Vector3.one;
        }
        m_blessRewardDialog.SetData(ranking, name, message);
    }

    public void CreateBlessNoticeDialog(int remainTime)
    {
        if (m_blessNoticeDialog == null)
        {
            m_blessNoticeDialog = Instantiate(_BlessNoticeDialog) as BlessNoticeDialog;
            m_blessNoticeDialog.transform.parent = transform;
            m_blessNoticeDialog.transform.localPosition = Vector3.zero;
            m_blessNoticeDialog.transform.localScale = Vector3.one;
        }
        m_blessNoticeDialog.SetData(remainTime);
    }

    public void CreateBlessChangeDialog(string prevIconURL, string prevString, System.Action confrimEvent)
    {
        if (m_blessChangeDialog == null)
        {
            m_blessChangeDialog = Instantiate(_BlessChangeDialog) as BlessChangeDialog;
            m_blessChangeDialog.transform.parent = transform;
            m_blessChangeDialog.transform.localPosition = Vector3.zero;
            m_blessChangeDialog.transform.localScale = Vector3.one;
        }
        m_blessChangeDialog.SetData(prevIconURL, prevString, confrimEvent);
    }

    /// <summary>
    /// Always instantiates a new dialog, so the returned reference is the only handle this method
    /// gives to it.
    /// </summary>
    public NormalDialog CreateNoticeSubInfoDialog(
        int index, string _title, string _confirmButtonStr, string _infoStr, string _subInfoStr,
        System.Action onConfirm = null, float lifeTime = -1, string confirmButtonSound = "", bool closeButtonActive = true)
    {
        NormalDialog FriendRequestAccept = Instantiate(_noticeSubInfoDialog) as NormalDialog;
        FriendRequestAccept.transform.parent = this.gameObject.transform;
        FriendRequestAccept.transform.localScale = Vector3.one;
        FriendRequestAccept.setData(index, _title, _confirmButtonStr, _infoStr, _subInfoStr, lifeTime, closeButtonActive);
        // onConfirm is added to the OnConfirm event only when one is provided.
        if (onConfirm != null)
        {
            FriendRequestAccept.OnConfirm += onConfirm;
        }

        // An empty confirmButtonSound skips the call and leaves the dialog's sound as it is.
        if (confirmButtonSound != string.Empty)
        {
            FriendRequestAccept.SetConfirmButtonSound(confirmButtonSound);
        }

        return FriendRequestAccept;
    }

    /// <summary>
    /// Chooses the elite map for any display type other than NormalStage and NormalStage2, reading
    /// the selector's static current type.
    /// </summary>
    public WorldMapDialog CreateWorldmapDialogSwitchingType()
    {
        bool eliteStage = (WorldMapCategorySelector.NowShowType.MapDisplayType != WorldMapDisplayType.NormalStage &&
            WorldMapCategorySelector.NowShowType.MapDisplayType != WorldMapDisplayType.NormalStage2);

        if (eliteStage)
        {
            return CreateEliteWorldMapDialog();
        }
        else
        {
            return CreateWorldMapDialog();
        }
    }

    /// <summary>
    /// The normal and elite maps are kept exclusive. The choice dialog and any elite map are
    /// disposed before the normal map is created or reused.
    /// </summary>
    WorldMapDialog CreateWorldMapDialog()
    {
        DestroyWorldMapChoiceDialog();

        if (m_eliteWorldMapDialog != null)
        {
            m_eliteWorldMapDialog.DisposeDialog();
        }

        if (m_worldMapDialog == null)
        {
            m_worldMapDialog = Instantiate(_worldMapDialog) as WorldMapDialog;
            m_worldMapDialog.transform.parent = transform;
            m_worldMapDialog.transform.localScale = Vector3.one;
            m_worldMapDialog.transform.localPosition = Vector3.zero;
            // The category type is set only at creation, so a reused map keeps the type it was
            // built with.
            m_worldMapDialog.WorldMapCategoryType = WorldMapCategorySelector.NowShowType.MapDisplayType;
        }
        return m_worldMapDialog;
    }

    /// <summary>
    /// Returns only the normal map. The elite map is held in a separate field and is never returned
    /// here.
    /// </summary>
    public WorldMapDialog GetWorldMapDialog()
    {
        if (m_worldMapDialog != null)
        {
            return m_worldMapDialog;
        }
        return null;
    }

    /// <summary>
    /// Mirrors CreateWorldMapDialog: it disposes the choice dialog and the normal map, then creates
    /// or reuses the elite map from its own prefab.
    /// </summary>
    WorldMapDialog CreateEliteWorldMapDialog()
    {
        DestroyWorldMapChoiceDialog();
        if (m_worldMapDialog != null)
        {
            m_worldMapDialog.DisposeDialog();
        }

        if (m_eliteWorldMapDialog == null)
        {
            m_eliteWorldMapDialog = Instantiate(_eliteWorldMapDialog) as WorldMapDialog;
            m_eliteWorldMapDialog.transform.parent = transform;
            m_eliteWorldMapDialog.transform.localScale = Vector3.one;
            m_eliteWorldMapDialog.transform.localPosition = Vector3.zero;
            m_eliteWorldMapDialog.WorldMapCategoryType = WorldMapCategorySelector.NowShowType.MapDisplayType;
        }
        return m_eliteWorldMapDialog;
    }

    public WorldMapChoiceDialog CreateWorldMapChoiceDialog(int type, int level, System.Action<int> shopLink, System.Action<int> linkWorldMapAction)
    {
        if (m_worldMapChoiceDialog == null)
        {
            m_worldMapChoiceDialog = Instantiate(_worldMapChoiceDialog) as WorldMapChoiceDialog;
            m_worldMapChoiceDialog.transform.parent = transform;
            m_worldMapChoiceDialog.transform.localScale = Vector3.one;
            m_worldMapChoiceDialog.transform.localPosition = Vector3.zero;
            // These links are wired only when the dialog is created, so shopLink and
            // linkWorldMapAction from later calls are ignored while it exists.
            m_worldMapChoiceDialog.ShowShop += shopLink;
            m_worldMapChoiceDialog.CreateWorldMap = linkWorldMapAction;
        }
        // Remaps the incoming level before SetData: 0 becomes 1 and 1 becomes 2. Any other value,
        // such as 2 or 5, passes through unchanged, so 0 and 1 never reach SetData.
        if (level == 0)
        {
            level = 1;
        }
        else if (level == 1)
        {
            level = 2;
        }
        m_worldMapChoiceDialog.SetData(type, level);
        return m_worldMapChoiceDialog;
    }

    public void DestroyWorldMapChoiceDialog()
    {
        if (m_worldMapChoiceDialog != null)
        {
            m_worldMapChoiceDialog.DisposeDialog();
        }
    }

    public WorldMapRewardDialog CreateWorldMapRewardDialog(MapInfoKey worldMapCategory)
    {
        if (m_worldMapRewardDialog == null)
        {
            m_worldMapRewardDialog = Instantiate(_worldMapRewardDialog) as WorldMapRewardDialog;
            // Parented to this component's parent rather than to this component, which makes the
            // reward dialog its sibling. The pass, ticket and inventory dialogs below are placed
            // the same way.
            m_worldMapRewardDialog.transform.parent = base.transform.parent;
            m_worldMapRewardDialog.transform.localScale = Vector3.one;
            m_worldMapRewardDialog.transform.localPosition = Vector3.zero;
        }

        // The category is set on every call, also for an existing dialog.
        m_worldMapRewardDialog.worldMapCategory = worldMapCategory;
        return m_worldMapRewardDialog;
    }


    public void CreatePassRewardDialog(int ticketCount, ExtinctStageConfirmPacket[] datas, System.Action onCheckBetterEquipItem)
    {
        if (m_passRewardDialog == null)
        {
            m_passRewardDialog = Instantiate(_PassRewardDialog) as PassRewardDialog;
            m_passRewardDialog.transform.parent = base.transform.parent;
            m_passRewardDialog.transform.localPosition = Vector3.zero;
            m_passRewardDialog.transform.localScale = Vector3.one;
        }

        m_passRewardDialog.SetData(ticketCount, datas, onCheckBetterEquipItem);
    }

    public void CreatePassTicketNoticeDialog(System.Action onConfirm, bool type, bool isStorageMove = false)
    {
        if (m_passTicketNoticeDialog == null)
        {
            m_passTicketNoticeDialog = Instantiate(_PassTicketNoticeDialog) as PassTicketNoticeDialog;
            m_passTicketNoticeDialog.transform.parent = base.transform.parent;
            m_passTicketNoticeDialog.transform.localPosition = Vector3.zero;
            m_passTicketNoticeDialog.transform.localScale = Vector3.one;
        }

        // A storage move takes its own setup path and ignores type; otherwise type chooses the
        // notice content.
        if (isStorageMove)
        {
            m_passTicketNoticeDialog.SetStorageMoveData();
        }
        else
        {
            m_passTicketNoticeDialog.SetData(type);
        }


        // The confirm handler is set after the content and replaces the previous one rather than
        // adding to it.
        m_passTicketNoticeDialog.OnConfirm = onConfirm;
    }

    public void CreatePassTicketBuyDialog(int nowMaxCount, System.Action<int> onConfirm)
    {
        if (m_passTicketBuyDialog == null)
        {
            m_passTicketBuyDialog = Instantiate(_passTicketBuyDialog) as PassTicketBuyDialog;
            m_passTicketBuyDialog.transform.parent = base.transform.parent;
            m_passTicketBuyDialog.transform.localPosition = Vector3.zero;
            m_passTicketBuyDialog.transform.localScale = Vector3.one;
        }

        m_passTicketBuyDialog.SetData(nowMaxCount, onConfirm);
    }

    public void CreateExpandInventoryDialog(int needCount, System.Action onInventoryWindow)
    {
        if (m_expandInventoryDialog == null)
        {
            m_expandInventoryDialog = Instantiate(_expandInventoryDialog) as ExpandInventoryDialog;
            m_expandInventoryDialog.transform.parent = base.transform.parent;
            m_expandInventoryDialog.transform.localPosition = Vector3.zero;
            m_expandInventoryDialog.transform.localScale = Vector3.one;
        }

        m_expandInventoryDialog.SetData(needCount, onInventoryWindow);
    }

    public void CreateMakingDialog(int selectedTabIndex = 0, int selectedProducedID = -1)
    {
        if (m_makingDialog == null)
        {
            m_makingDialog = Instantiate(_MakingDialog) as MakingDialog;
            // The crafting dialog is placed under this component itself, not under its parent.
            m_makingDialog.transform.parent = base.transform;
            m_makingDialog.transform.localPosition = Vector3.zero;
            m_makingDialog.transform.localScale = Vector3.one;
        }

        // With no arguments, tab index 0 and produced id -1 are passed on as given.
        m_makingDialog.SetData(selectedTabIndex, selectedProducedID);
    }

    public void CreateMakingMaterialInfoDialog(StackItemTableID stackItemTableId)
    {
        if (m_makingMaterialInfoDialog == null)
        {
            m_makingMaterialInfoDialog = Instantiate(_MakingMaterialInfoDialog) as MakingMaterialInfoDialog;
            // The material info dialog sits under the parent object, beside this component.
            m_makingMaterialInfoDialog.transform.parent = base.transform.parent;
            m_makingMaterialInfoDialog.transform.localPosition = Vector3.zero;
            m_makingMaterialInfoDialog.transform.localScale = Vector3.one;
        }

        // Passes the current crafting dialog reference, which is null if CreateMakingDialog has
        // not built one or it has been destroyed.
        m_makingMaterialInfoDialog.SetData(stackItemTableId, m_makingDialog);
    }

}
