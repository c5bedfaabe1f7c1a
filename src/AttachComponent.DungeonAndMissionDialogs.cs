/*
 * Opens game dialogs from asset bundles and wires each one to its caller's data and callbacks.
 * Each Create method passes a bundle type and a lambda to m_bundleLoader.OnLoadFromAssetBundle,
 * and all setup of the loaded component (SetData calls, event subscriptions, reparenting) happens
 * inside that lambda, not on return from the Create call. Several methods pass CreateShopDialog as
 * the dialog's shop callback, so dialogs can open the shop without knowing about this class. A few
 * methods read or write shared state: cached InventoryDialog and ShopDialog instances held by the
 * loader, and Engine.Instance.SeleteLevelChoice. A static helper at the end stores purchase
 * attendance data on Engine and refreshes the village HUD button.
 */
using Assets.Script;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using UnityEngine;


public partial class AttachComponent : MonoBehaviour
{
    /// <summary>
    /// Data bundle for one narrative display: portrait URL, speaker name, text, skip-button and
    /// interface-hide flags, and two timing values. Nothing in this file constructs or reads it.
    /// </summary>
    public class NarrativeContents
    {
        public string narratorImgUrl;
        public string npcName;
        public string narrativeStr;
        public bool skipButtonEnabled;
        public bool interfaceHide;
        public float lifeTime;
        public float buttonActiveTime;
        /// <summary>
        /// The constructor never sets this, so it stays false unless assigned after construction.
        /// </summary>
        public bool pause;
        /// <summary>
        /// Stored exactly as passed; the constructor does not check for null.
        /// </summary>
        public Action onEnd;
        /// <summary>
        /// The constructor copies every parameter straight into its matching field, with no
        /// defaults and no validation.
        /// </summary>
        public NarrativeContents(string _narratorImgUrl, string _npcName, string _narrativeStr, bool _skipButtonEnabled, bool _intefaceHide, float _lifeTime, float _buttonActiveTime, Action _onEnd)
        {
            this.narratorImgUrl = _narratorImgUrl;
            this.npcName = _npcName;
            this.narrativeStr = _narrativeStr;
            this.skipButtonEnabled = _skipButtonEnabled;
            this.interfaceHide = _intefaceHide;
            this.lifeTime = _lifeTime;
            this.buttonActiveTime = _buttonActiveTime;
            this.onEnd = _onEnd;
        }
    }

    /// <summary>
    /// Loads the prefab as a plain DialogComponent, then looks up the StackItemChangeDialog
    /// component on it.
    /// </summary>
    public void CreateStackItemChangeDialog(bool isUpgrade, StackInventoryItem selectedItem)
    {
        m_bundleLoader.OnLoadFromAssetBundle<DialogComponent>(UIBundleType.StackItemChangeDialog, (dialog) =>
        {
            StackItemChangeDialog stackItemChangedialog = dialog.GetComponent<StackItemChangeDialog>();
            // If the loaded prefab has no StackItemChangeDialog component, SetData is skipped and
            // the dialog opens without data.
            if (stackItemChangedialog != null)
            {
                stackItemChangedialog.SetData(isUpgrade, selectedItem);
            }
        });
    }

    public void CreateValueChangeDialog(InventoryItem item)
    {
        m_bundleLoader.OnLoadFromAssetBundle<ValueChangeDialog>(UIBundleType.ValueChangeDialog, (dialog) =>
        {
            dialog.SetData(item);
        });
    }

    public void CreateUpdateGuideDialog(Action<bool> onClose)
    {
        m_bundleLoader.OnLoadFromAssetBundle<UpdateGuideDialog>(UIBundleType.UpdateGuideDialog, (dialog) =>
        {
            dialog.SetData(onClose);
        });
    }

    public void CreateAbyssDungeonPopupDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<AbyssDungeonPopupDialog>(UIBundleType.AbyssDungeonPopupDialog, (dialog) =>
        {
            dialog.SetData();
        });
    }

    /// <summary>
    /// The cached InventoryDialog is looked up when this method is called, before the load starts.
    /// When it exists, fadeOutEffect(0) is called on it, so an open inventory is dealt with before
    /// the character info arrives.
    /// </summary>
    public void CreateCharacterInfoDialog(CreatureInfo info, CreatureRankingInfo rankingInfo, string guildName, Action<bool> showCharacterInfoEvent = null)
    {
        InventoryDialog cashedInventoryDialog = null;
        if (m_bundleLoader.GetCashedDialog(UIBundleType.InventoryDialog, out cashedInventoryDialog))
        {
            cashedInventoryDialog.fadeOutEffect(0);
        }
        m_bundleLoader.OnLoadFromAssetBundle<CharacterInfoDialog>(UIBundleType.CharacterInfoDialog, (dialog) =>
        {
            // Reparents the dialog to this object's parent, so it sits beside AttachComponent in
            // the hierarchy rather than under it.
            dialog.transform.parent = gameObject.transform.parent;
            dialog.SetData(info, rankingInfo, guildName);
            // The showCharacterInfoEvent callback is assigned after SetData, so it is not yet
            // attached while SetData runs.
            dialog.showCharacterInfoEvent = showCharacterInfoEvent;
        });
    }

    public void CreateSyntheticDialog(InventoryItem itemID)
    {
        m_bundleLoader.OnLoadFromAssetBundle<SyntheticDialog>(UIBundleType.SyntheticDialog, (dialog) =>
        {
            dialog.SetData(itemID);
        });
    }

    #region Attend
    /// <summary>
    /// Each attendance dialog adds onDispose with +=. Combining a null delegate is a no-op in C#,
    /// so the null default adds no handler.
    /// </summary>
    public void CreateAttendEventDialog(AuthorizeConfirmPacket.AttendInfo info, Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<AttendEventDialog>(UIBundleType.AttendEventDialog, (dialog) =>
        {
            dialog.SetData(info);
            dialog.OnDispose += onDispose;
        });
    }

    public void CreateAttendPurchaseDialog(AuthorizeConfirmPacket.AttendInfo info, bool firstTime = false, Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<AttendPurchaseDialog>(UIBundleType.AttendPurchaseDialog, (dialog) =>
        {
            // Only the reward table id and the attendance count from info reach this dialog,
            // together with the firstTime flag.
            dialog.SetData(info.EventRewardTableID, info.AttendCount, firstTime);
            dialog.OnDispose += onDispose;
        });
    }

    public void CreateAttendNewUserEventDialog(AuthorizeConfirmPacket.AttendInfo info, Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<AttendNewUserEventDialog>(UIBundleType.AttendNewUserEventDialog, (dialog) =>
        {
            dialog.SetData(info);
            dialog.OnDispose += onDispose;
        });
    }

    /// <summary>
    /// isFirst goes to SetFirstTime; onDispose is added to the dialog's own OnDispose handlers, not
    /// substituted for them.
    /// </summary>
    public void CreateAttenDialog(bool isFirst, Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<AttendDialog>(UIBundleType.AttendDialog, (dialog) =>
        {
            dialog.SetFirstTime(isFirst);
            dialog.OnDispose += onDispose;
        });
    }
    #endregion

    #region EventMission
    /// <summary>
    /// The dialog is opened with OpenDialog() and no arguments; the caller's dispose callback is
    /// added afterwards.
    /// </summary>
    public void CreateEventMissionDialog(bool isFirst, Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<EventMissionDialog>(UIBundleType.EventMissionDialog, (dialog) =>
        {
            dialog.OpenDialog();
            dialog.OnDispose += onDispose;
        });
    }

    /// <summary>
    /// The mission list goes straight to OpenDialog.
    /// </summary>
    public void CreateEventMissionRewardPopUpDialog(List<MissionTimeLimitInfo> list, bool isFirst, Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<EventMissionRewardPopUpDialog>(UIBundleType.EventMissionRewardPopUpDialog, (dialog) =>
        {
            dialog.OpenDialog(list);
            dialog.OnDispose += onDispose;
        });
    }
    #endregion

    #region Dispatch
    /// <summary>
    /// No data is pushed into the dispatch dialog; the only wiring is the dispose callback.
    /// </summary>
    public void CreateDispatchDialog(Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<DispatchDialog>(UIBundleType.DispatchDialog, (dialog) =>
        {
            dialog.OnDispose += onDispose;
        });
    }

    /// <summary>
    /// The dispose handler is attached before the start animation begins, so it is already in place
    /// for anything the animation raises.
    /// </summary>
    public void DispatchStartDialog(List<int> dispatchInfo, Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<DispatchStartDialog>(UIBundleType.DispatchStartDialog, (dialog) =>
        {
            dialog.OnDispose += onDispose;
            dialog.StartAnimationData(dispatchInfo);
        });
    }

    /// <summary>
    /// As with the start dialog, the dispose handler is subscribed first, then the reward list and
    /// map info start the animation.
    /// </summary>
    public void DispatchFinishDialog(List<RewardInfo> infoList, DispatchMapInfo dispatchInfo, Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<DispatchFinishDialog>(UIBundleType.DispatchFinishDialog, (dialog) =>
        {
            dialog.OnDispose += onDispose;
            dialog.StartAnimationData(infoList, dispatchInfo);
        });
    }
    #endregion

    /// <summary>
    /// onStart is both subscribed to OnStartActionEvent and passed to SetData, so the dialog
    /// receives it twice by different routes. The chosen map id is also written to the engine-wide
    /// SeleteLevelChoice, which CreateInfinityTowerDialog also writes.
    /// </summary>
    public void CreateAbyssDungeonDialog(MapID id, int strategyPoint, byte strategyRewardCount, CreateRoomDialog.StartAction onStart, Action<int> onShopCreate)
    {
        m_bundleLoader.OnLoadFromAssetBundle<AbyssDungeonDialog>(UIBundleType.AbyssDungeonDialog, (dialog) =>
        {
            dialog.OnStartActionEvent += onStart;
            dialog.SetData(id, strategyPoint, strategyRewardCount, onStart, onShopCreate);
            Engine.Instance.SeleteLevelChoice = id;
        });
    }

    /// <summary>
    /// Plain assignment replaces any OnShopCreate or OnLevelChoice handler already on the dialog
    /// instead of adding to it.
    /// </summary>
    public void CreateAbyssDungeonChoiceDialog(Action<int> onShopCreate, Action<MapID> id)
    {
        m_bundleLoader.OnLoadFromAssetBundle<AbyssDungeonChoiceDialog>(UIBundleType.AbyssDungeonChoiceDialog, (dialog) =>
        {
            dialog.OnShopCreate = onShopCreate;
            dialog.OnLevelChoice = id;
        });
    }

    /// <summary>
    /// The shop opener handed to the PVP dialog is always this class's CreateShopDialog; callers
    /// cannot supply their own.
    /// </summary>
    public void CreatePVPDialog(RankingLeagueInfo info, Action<CombatTicketType> onStart, VillageUI villageUI)
    {
        m_bundleLoader.OnLoadFromAssetBundle<AsyncPVPDialog>(UIBundleType.AsyncPVPDialog, (dialog) =>
        {
            dialog.SetData(info, onStart, villageUI, CreateShopDialog);
        });
    }

    public void CreateWeekdayDungeonDialog(CreateRoomDialog.StartAction onStart, Action<int> onShopCreate, WeekdayType dayType, int level, int ticketCount)
    {
        m_bundleLoader.OnLoadFromAssetBundle<DayDungeonDialog>(UIBundleType.DayDungeonDialog, (dialog) =>
        {
            dialog.SetData(onStart, onShopCreate, dayType, level, ticketCount);
        });
    }

    /// <summary>
    /// openType goes into SetData, but the shop callback is assigned as a property afterwards.
    /// </summary>
    public void CreateWeekdayDungeonChoiceDialog(WeekdayDungeonInfo[] weekdayDungeonInfos, Action<WeekdayType, int> onCreateChoiceDialog, Action<int> onShopCreate, int openType)
    {
        m_bundleLoader.OnLoadFromAssetBundle<DayModeSelectDialog>(UIBundleType.DayModeSelectDialog, (dialog) =>
        {
            dialog.SetData(weekdayDungeonInfos, onCreateChoiceDialog, openType);
            dialog.OnShopCreate = onShopCreate;
        });
    }

    /// <summary>
    /// The day-dungeon callback takes three ints worth of selection (day type plus two numbers),
    /// and the dialog receives it together with the ticket count.
    /// </summary>
    public void CreateDayChoiceDialog(Action<WeekdayType, int, int> onDayDungeon, Action<int> onShopCreate, WeekdayType dayType, int ticketCount)
    {
        m_bundleLoader.OnLoadFromAssetBundle<DayChoiceDialog>(UIBundleType.DayChoiceDialog, (dialog) =>
        {
            dialog.SetData(onDayDungeon, onShopCreate, dayType, ticketCount);
        });
    }

    public void CreateDayRewardPopupDialog(WeekdayType weekDayType)
    {
        m_bundleLoader.OnLoadFromAssetBundle<DayRewardPopupDialog>(UIBundleType.DayRewardPopupDialog, (dialog) =>
        {
            dialog.SetData(weekDayType);
        });
    }

    /// <summary>
    /// Start and shop callbacks go through Setdata; the mission-reward callback is assigned
    /// afterwards and replaces any earlier handler.
    /// </summary>
    public void CreateFreeForAllDialog(Action<CombatTicketType> onStart, Action<int> onShopCreate, Action<MissionType, int> OnRecieveMissionReward)
    {
        m_bundleLoader.OnLoadFromAssetBundle<FreeForAllDialog>(UIBundleType.FreeForAllDialog, (dialog) =>
        {
            dialog.Setdata(onStart, onShopCreate);
            dialog.OnRecieveMissionReward = OnRecieveMissionReward;
        });
    }

    /// <summary>
    /// Same parameter shape as CreateWeekdayDungeonDialog, but it loads the gold dungeon prefab.
    /// </summary>
    public void CreateGoldModeDialog(CreateRoomDialog.StartAction onStart, Action<int> onShopCreate, WeekdayType dayType, int level, int ticketCount)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GoldDungeonDialog>(UIBundleType.GoldDungeonDialog, (dialog) =>
        {
            dialog.SetData(onStart, onShopCreate, dayType, level, ticketCount);
        });
    }

    /// <summary>
    /// Score, rank, time and reward state go through setData, while the shop, start and exit
    /// callbacks are assigned with =, replacing earlier handlers. Like the abyss dialog, it records
    /// the map id in Engine.Instance.SeleteLevelChoice.
    /// </summary>
    public void CreateInfinityTowerDialog(MapID id, int _rankStr,
        int level, int stage, int score, int _time, bool isReward, CreateRoomDialog.StartAction onStart, Action onExit, CharacterData[] infos, Action<int> shopDialog)
    {
        m_bundleLoader.OnLoadFromAssetBundle<InfinityTowerDialog>(UIBundleType.InfinityTowerDialog, (dialog) =>
        {
            dialog.setData(id, _rankStr, level, stage, score, _time, isReward, infos);
            dialog.OnCreateShop = shopDialog;
            dialog.OnStartActionEvent = onStart;
            dialog.OnExit = onExit;
            Engine.Instance.SeleteLevelChoice = id;
        });
    }

    public void CreateInfinityTowerChoiceDialog(Action<int> onShopCreate, Action<MapID> id)
    {
        m_bundleLoader.OnLoadFromAssetBundle<InfinityTowerChoiceDialog>(UIBundleType.InfinityTowerChoiceDialog, (dialog) =>
        {
            dialog.OnShopCreate = onShopCreate;
            dialog.OnLevelChoice = id;
        });
    }

    public void CreateRaidChoiceDialog(Action<int> onShopCreate)
    {
        m_bundleLoader.OnLoadFromAssetBundle<RaidChoiceDialog>(UIBundleType.RaidChoiceDialog, (dialog) =>
        {
            dialog.OnShopCreate = onShopCreate;
        });
    }

    /// <summary>
    /// ContributionList defaults to null and is forwarded as is. OnDispose is assigned with =,
    /// unlike the += used by most other dialogs here, so this replaces any existing dispose
    /// handler.
    /// </summary>
    public void CreateRaidRewardDialog(MultiBattleRewardData[] infos, IList<InventoryItem> receivedItems, Action onDispose, int[] ContributionList = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<RaidRewardDialog>(UIBundleType.RaidRewardDialog, (dialog) =>
        {
            dialog.SetData(infos, receivedItems, ContributionList);
            dialog.OnDispose = onDispose;
        });
    }

    /// <summary>
    /// Only the two callbacks are wired; no stage or ticket data is pushed into the elite raid
    /// dialog.
    /// </summary>
    public void CreateEliteRaidDialog(CreateRoomDialog.StartAction onStart, Action<int> onShopCreate)
    {
        m_bundleLoader.OnLoadFromAssetBundle<EliteRaidDialog>(UIBundleType.EliteRaidDialog, (dialog) =>
        {
            dialog.OnStartActionEvent = onStart;
            dialog.OnCreateShop = onShopCreate;
        });
    }

    #region Proof

    /// <summary>
    /// The start handler is subscribed before SetData receives the selected and last cleared stage.
    /// </summary>
    public void CreateProofTowerDialog(int selectStage, int lastClearStage, CreateRoomDialog.StartAction onStart)
    {
        m_bundleLoader.OnLoadFromAssetBundle<ProofTowerDialog>(UIBundleType.ProofTowerDialog, (dialog) =>
        {
            dialog.OnStartActionEvent += onStart;
            dialog.SetData(selectStage, lastClearStage);
        });
    }

    /// <summary>
    /// The bundle type is ProofTowerSubPopUpDialog even though the component is
    /// ProofTowerSubClassSelectDialog. currentType defaults to Hero when the caller omits it.
    /// </summary>
    public void CreateProofTowerSubClassSelectDialog(int nSubClassID, Action<int> onSelectClass, CurrentType currentType = CurrentType.Hero)
    {
        m_bundleLoader.OnLoadFromAssetBundle<ProofTowerSubClassSelectDialog>(UIBundleType.ProofTowerSubPopUpDialog, (dialog) =>
        {
            dialog.SetData(nSubClassID, onSelectClass, currentType);
        });
    }

    /// <summary>
    /// onExit is added with +=, so a null argument adds nothing.
    /// </summary>
    public void CreateProofTowerResultDialog(bool isWin, string playTime, long totalGold, GachaResult[] gachaResults, Action onExit)
    {
        m_bundleLoader.OnLoadFromAssetBundle<ProofTowerResultDialog>(UIBundleType.ProofTowerResultDialog, (dialog) =>
        {
            dialog.SetData(isWin, playTime, totalGold, gachaResults);
            dialog.OnExit += onExit;
        });
    }
    #endregion

    #region Sealed Book

    public void CreateSealedBookDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<SealedBookDialog>(UIBundleType.SealedBookDialog, (dialog) =>
        {
            dialog.SetData();
        });
    }

    /// <summary>
    /// The callback passed to SetData lets the socket dialog report a change in sealed book state
    /// back to the caller.
    /// </summary>
    public void CreateSealedBookSocketDialog(int sealedBookTableId, Action onUpdateSealedBookState)
    {
        m_bundleLoader.OnLoadFromAssetBundle<SealedBookSocketDialog>(UIBundleType.SealedBookSocketDialog, (dialog) =>
        {
            dialog.SetData(sealedBookTableId, onUpdateSealedBookState);
        });
    }

    /// <summary>
    /// Loads the SealedBookInformationDialog bundle, but reads its SealedBookSocketDialog component
    /// and uses the SetData overload that takes a SealedBookInfo. Like the character info dialog,
    /// it is reparented beside this object.
    /// </summary>
    public void CreateSealedBookInfoDialog(SealedBookInfo sealedBookInfo)
    {
        m_bundleLoader.OnLoadFromAssetBundle<SealedBookSocketDialog>(UIBundleType.SealedBookInformationDialog, (dialog) =>
        {
            dialog.transform.parent = gameObject.transform.parent;
            dialog.SetData(sealedBookInfo);
        });
    }
    #endregion

    #region Mission

    /// <summary>
    /// All three handlers are attached before SetTabContainerIndex selects the starting tab, which
    /// defaults to 0. Anything the tab switch raises therefore already reaches them.
    /// </summary>
    public void CreateMissionDiaryDialog(int selectTab = 0, Action onUpdateMission = null, Action onDispose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<MissionDiaryDialog>(UIBundleType.MissionDialogs_MissionDiaryDialog, (dialog) =>
        {
            dialog.ShowShopDialog += CreateShopDialog;
            dialog.OnMissionUpdate += onUpdateMission;
            dialog.OnDispose += onDispose;

            dialog.SetTabContainerIndex(selectTab);
        });
    }

    public void CreateTimeLimitMissionDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<MissionTimeLimitDialog>(UIBundleType.MissionDialogs_MissionTimeLimitDialog, (dialog) =>
        {
            dialog.ShowShopDialog += CreateShopDialog;
        });
    }

    /// <summary>
    /// Two overloads share one prefab. This one shows kingdom stone growth, with experience values
    /// that default to 0.
    /// </summary>
    public void CreateGrownSuccessDialog(KingdomStoneTableInfo tableInfo, int itemLevel, float newLevelExp = 0f, float oldLevelExp = 0f)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GrownSuccessDialog>(UIBundleType.MissionDialogs_GrownSuccessDialog, (dialog) =>
        {
            dialog.SetData(tableInfo, itemLevel, newLevelExp, oldLevelExp);
        });
    }

    /// <summary>
    /// This overload shows a royal rank instead; the confirm callback is added with +=, so null
    /// adds nothing.
    /// </summary>
    public void CreateGrownSuccessDialog(RoyalRankInfo rankInfo, Action onConfirmEvent = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GrownSuccessDialog>(UIBundleType.MissionDialogs_GrownSuccessDialog, (dialog) =>
        {
            dialog.SetData(rankInfo);
            dialog.OnConfirmEvent += onConfirmEvent;
        });
    }

    /// <summary>
    /// Two separate callbacks are wired: DataChange for the stone's own change and OnMissionUpdate
    /// for mission progress.
    /// </summary>
    public void CreateKingdomStoneDialog(KingdomStoneTableInfo tableInfo, Action isChange, Action onUpdateMission)
    {
        m_bundleLoader.OnLoadFromAssetBundle<KingdomStoneCreateDialog>(UIBundleType.MissionDialogs_KingdomStoneCreateDialog, (dialog) =>
        {
            dialog.SetData(tableInfo);
            dialog.DataChange += isChange;
            dialog.OnMissionUpdate += onUpdateMission;
        });
    }

    public void CreateKingdomeStoneCreatePopupDialog(InventoryItem[] items, string targetName, Action confirmEvent)
    {
        m_bundleLoader.OnLoadFromAssetBundle<KingdomStoneCreatePopupDialog>(UIBundleType.MissionDialogs_KingdomStoneCreatePopUpDialog, (dialog) =>
        {
            dialog.SetData(items, targetName, confirmEvent);
        });
    }

    /// <summary>
    /// Opened with no data or callbacks; whatever it shows comes from the prefab or the dialog's
    /// own code.
    /// </summary>
    public void CreateKingdomStoneGuidePopupDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<KingdomStoneGuidPopUpDialog>(UIBundleType.MissionDialogs_KingdomStoneGuidePopUpDialog, (dialog) =>
        {
            //Nothing
        });
    }

    public void CreateQuestCompleteDialog(MissionQuestBookInfo info, Action<MissionQuestBookInfo> onReceive)
    {
        m_bundleLoader.OnLoadFromAssetBundle<QuestCompleteDialog>(UIBundleType.MissionDialogs_QuestCompleteDialog, (dialog) =>
        {
            dialog.SetData(info, onReceive);
        });
    }

    /// <summary>
    /// currentClearId defaults to -1 when the caller has no cleared quest to pass. The link handler
    /// is attached before SetData.
    /// </summary>
    public void CreateQuestDialog(int id, Action<MapID> onGoDungeon, int currentClearId = -1)
    {
        m_bundleLoader.OnLoadFromAssetBundle<QuestDialog>(UIBundleType.MissionDialogs_QuestDialog, (dialog) =>
        {
            dialog.OnClickLinkDungeon += onGoDungeon;
            dialog.SetData(id, currentClearId);
        });
    }

    public void CreateQuestMapDialog()
    {
        // Reads the world map's current display type at call time, not at load time.
        WorldMapDisplayType wtype = WorldMapCategorySelector.NowShowType.MapDisplayType;

        // WorldMapDisplayType.Map picks the first quest map prefab; any other value picks the _1
        // variant.
        var type = wtype == WorldMapDisplayType.Map ? UIBundleType.MissionDialogs_QuestMapDialog : UIBundleType.MissionDialogs_QuestMapDialog_1;

        m_bundleLoader.OnLoadFromAssetBundle<QuestMapDialog>(type, (dialog) => { });
    }

    public void RoyalRankSkillSelectDialog(RoyalRankInfo info, Action<int> type)
    {
        m_bundleLoader.OnLoadFromAssetBundle<RoyalRankSkillSelectDialog>(UIBundleType.MissionDialogs_RoyalRankSkillSelectDialog, (dialog) =>
        {
            dialog.SetData(info, type);
        });
    }
    #endregion

    #region Storage

    /// <summary>
    /// All three callbacks are added with +=, so null arguments, such as the default onClose, add
    /// nothing.
    /// </summary>
    public void CreateStorageDialog(Action<bool> systemDialog, Action<int> shopDialog, Action onClose = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<StorageDialog>(UIBundleType.StorageDialog, dialog =>
        {
            dialog.ShowSystemDialog += systemDialog;
            dialog.ShowShopDialog += shopDialog;
            dialog.OnDispose += onClose;
        });
    }
    #endregion

    #region Friend

    /// <summary>
    /// startTabIndex is assigned before onLoadComplete runs, so the caller receives a dialog that
    /// already knows its starting tab. A null onLoadComplete is skipped.
    /// </summary>
    public void CreateFriendsListDialog(int startTabIndex, Action<FriendsListDialog> onLoadComplete)
    {
        m_bundleLoader.OnLoadFromAssetBundle<FriendsListDialog>(UIBundleType.FriendsListDialog, dialog =>
        {
            dialog.startTabIndex = startTabIndex;
            dialog.ShowShopDialog += CreateShopDialog;
            if (onLoadComplete != null)
            {
                onLoadComplete(dialog);
            }
        });
    }
    #endregion

    #region Skill

    public void CreateSkillDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<SkillDialog>(UIBundleType.SkillDialog, dialog =>
        {
            dialog.ShowShopDialog += CreateShopDialog;
        });
    }
    #endregion

    #region Mailbox

    /// <summary>
    /// The cached ShopDialog is looked up inside the load callback, so it reflects the shop that
    /// exists when the mailbox finishes loading.
    /// </summary>
    public void CreateMailBoxDialog(Action returnFunc = null, Action<int> showShopDialog = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<MailBoxDialog>(UIBundleType.MailBoxDialog, (dialog) =>
        {
            ShopDialog shopDialog = null;
            m_bundleLoader.GetCashedDialog<ShopDialog>(UIBundleType.ShopDialog, out shopDialog);

            // The close handler runs the caller's returnFunc first, then restores the depth of the
            // shop captured at load time, if there was one. A shop opened after the mailbox loaded
            // is not reset here.
            dialog.OnClose = () =>
            {
                if (returnFunc != null)
                {
                    returnFunc();
                }

                if (shopDialog != null)
                {
                    shopDialog.ResetDepth();
                }
            };
            dialog.SetShopDialog(CreateShopDialog);
            // Passes both the mailbox and the possibly null cached shop to SwapModalDepth.
            SwapModalDepth(dialog, shopDialog);
        });
    }

    #endregion

    #region Game_Mode

    /// <summary>
    /// The three extinct-ticket values default to -1 and are forwarded unchanged, along with
    /// CreateShopDialog as the shop opener.
    /// </summary>
    public void CreateRoomDialog(bool onVillage, MapID mapID, Action endActionEvent = null, Action<Action> onInventory = null, WorldMapDialog worldmapDialog = null, int remainExtinctTicket = -1, int maxExtinctTicket = -1, int accumulatedExtinctGemIndex = -1)
    {
        m_bundleLoader.OnLoadFromAssetBundle<CreateRoomDialog>(UIBundleType.CreateRoomDialog, (dialog) =>
        {
            dialog.setData(onVillage, mapID, endActionEvent, CreateShopDialog, onInventory, worldmapDialog, remainExtinctTicket, maxExtinctTicket, accumulatedExtinctGemIndex);
        });
    }

    /// <summary>
    /// When goShop is null, the dialog's shop requests fall back to CreateShopDialog. Otherwise
    /// they go only to the caller's handler.
    /// </summary>
    public void CreateGameModeDialog(Action<int> goShop)
    {
        m_bundleLoader.OnLoadFromAssetBundle<ChallengeDialog>(UIBundleType.ChallengeDialog, (dialog) =>
        {
            if (goShop == null)
            {
                dialog.ShowShopDialog += CreateShopDialog;
            }
            else
            {
                dialog.ShowShopDialog += goShop;
            }
        });
    }
    #endregion

    #region Inviter

    /// <summary>
    /// Uses the InviteMemberDialog component with the bool SetData overload.
    /// </summary>
    public void CreateInviteMemberDialog(bool bJoinGuild = false)
    {
        m_bundleLoader.OnLoadFromAssetBundle<InviteMemberDialog>(UIBundleType.InviteMemberDialog, (dialog) =>
        {
            dialog.SetData(bJoinGuild);
        });
    }

    /// <summary>
    /// Same component as the plain invite dialog, but loaded from the guild bundle and filled
    /// through the string-array SetData overload.
    /// </summary>
    public void CreateInviteGuildMemberDialog(string[] creatureName = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<InviteMemberDialog>(UIBundleType.InviteGuildMemberDialog, (dialog) =>
        {
            dialog.SetData(creatureName);
        });
    }
    #endregion

    #region Trade

    public void CreateTradeDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<TradeDialog>(UIBundleType.TradeDialog, (dialog) =>
        {
            dialog.SetData();
        });
    }

    /// <summary>
    /// The trade entry and the click callback are handed over together in SetData.
    /// </summary>
    public void CreateTradePopupDialog(TradeTable.TradeInfo tradeInfo, Action onClickTrade)
    {
        m_bundleLoader.OnLoadFromAssetBundle<TradePopupDialog>(UIBundleType.TradePopupDialog, (dialog) =>
        {
            dialog.SetData(tradeInfo, onClickTrade);
        });
    }
    #endregion

    #region Survey

    public void CreateSurveyDialog(int index)
    {
        m_bundleLoader.OnLoadFromAssetBundle<SurveyDialog>(UIBundleType.SurveyDialog, (dialog) =>
        {
            dialog.SetData(index);
        });
    }
    #endregion

    /// <summary>
    /// When itemArray is null, SetData is skipped and the dialog opens without items. Items are
    /// always shown as a Reward receive type.
    /// </summary>
    public void CreateItemAllResultDialog(StackInventoryItem[] itemArray)
    {
        m_bundleLoader.OnLoadFromAssetBundle<ItemAllResultDialog>(UIBundleType.ItemAllResultDialog, (dialog) =>
        {
            if (dialog != null && itemArray != null)
            {
                dialog.SetData(itemArray, UIDefines.ItemRecieveType.Reward);
            }
        });
    }

    /// <summary>
    /// A second overload for guardian mission rewards; when info is null it also opens the dialog
    /// without data.
    /// </summary>
    public void CreateItemAllResultDialog(ServerLibrary.Packets.GuardianMissionTableInfo info, MissionInfoKey infoKey)
    {
        m_bundleLoader.OnLoadFromAssetBundle<ItemAllResultDialog>(UIBundleType.ItemAllResultDialog, (dialog) =>
        {
            if (dialog != null && info != null)
            {
                dialog.SetData(info, infoKey);
            }
        });
    }

    /// <summary>
    /// The callback is empty, so the dialog opens with no data or callbacks.
    /// </summary>
    public void CreateCustomerInquiryDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<CustomerInquiryDialog>(UIBundleType.CustomerInquiryDialog, (dialog) =>
        {
        });
    }
}

public static class AttendEventHelper
{
    /// <summary>
    /// The array is stored on Engine before the HUD is touched, so the stored value is already
    /// current when the button is shown.
    /// </summary>
    public static void UpdatePurchaseInfo(AuthorizeConfirmPacket.AttendInfo[] attendInfos)
    {
        Engine.Instance.PurchaseAttendInfos = attendInfos;

        // The as-cast yields null whenever the current HUD scene is not a VillageHUDScene, and in
        // that case no button is shown.
        VillageHUDScene villageHudScene = Engine.Instance.UIContainer.HudScene as VillageHUDScene;
        if (villageHudScene != null)
        {
            villageHudScene.ShowPurchaseAttenButton();
        }
    }
}
