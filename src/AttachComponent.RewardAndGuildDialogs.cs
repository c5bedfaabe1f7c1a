/*
 * Builds and reuses the UI dialogs this component hosts: item and purchase results, rewards,
 * tooltips, skip and story prompts, invites, storage moves, event pop-ups and the guild screens.
 * Most prefab-backed dialogs follow one pattern. If the cached field is null, the method clones
 * the prefab, parents it under this object, resets its local scale and then passes the caller's
 * data to SetData. UnityEngine.Object's overloaded null check treats a destroyed dialog as null,
 * so a closed dialog is rebuilt on the next call. A few methods always make a fresh instance
 * instead. The guild methods go through m_bundleLoader and set up each dialog inside the callback
 * that receives the loaded instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using ServerLibrary;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using Assets.Script;
using UnityEngine;
using Assets.Script.Common;
using Assets.Script.Engine;

using Time = UnityEngine.Time;
using Vector3 = UnityEngine.Vector3;
using Quaternion = UnityEngine.Quaternion;
using Color = UnityEngine.Color;

using Assets.Script.Common;
using Assets.Script.Engine;

public partial class AttachComponent : MonoBehaviour
{
    #region ItemChangeResultDialog
    /// <summary>
    /// One result dialog is reused across calls. SetData runs on every call, so a second change
    /// result replaces the first one's content instead of adding another dialog.
    /// </summary>
    public void CreateItemChangeResultDialog(int type, ServerLibrary.Packets.InventoryItem oldItem, ServerLibrary.Packets.InventoryItem newItem)
    {
        if (m_itemChangeResultDialog == null)
        {
            m_itemChangeResultDialog = UnityEngine.Object.Instantiate(_itemChangeResultDialog) as ItemChangeResultDialog;
            // Setting transform.parent keeps the world scale, which changes localScale under a
            // scaled parent. The next line resets it to one so the prefab keeps its authored size;
            // the same pair of lines recurs in the methods below.
            m_itemChangeResultDialog.transform.parent = transform;
            m_itemChangeResultDialog.transform.localScale = Vector3.one;
        }
        m_itemChangeResultDialog.SetData(type, oldItem, newItem);        
    }
    #endregion

    #region GoodsRewardDialog
    /// <summary>
    /// Fills the new dialog from the one argument that matches type: the chest list for
    /// TYPE_BOXREWARD, costumeInfo for TYPE_COSTUME and rewardInfo for TYPE_GUILDRANKINGPOINT. Any
    /// other type returns the dialog without calling SetData. Arguments that don't match the type
    /// are ignored, so a TYPE_COSTUME call that also passes a chest list shows no chests.
    /// </summary>
    public GoodsRewardDialog CreateGoodsRewardTextureCompleteDialogDialog(GoodsRewardDialog.GoodsRewardType type, List<RewardInfo> treasureChestList = null, InventoryRenderer costumeInfo = null, RewardInfo rewardInfo = null, Action onConfirm = null)
    {
        GoodsRewardDialog goodsRewardDialog = InstantiateGoodsRewardTextureCompleteDialogDialog();
        if (type == GoodsRewardDialog.GoodsRewardType.TYPE_BOXREWARD)
            goodsRewardDialog.SetData(type, treasureChestList, onConfirm);
        else if (type == GoodsRewardDialog.GoodsRewardType.TYPE_COSTUME)
            goodsRewardDialog.SetData(type, costumeInfo, onConfirm);
        else if (type == GoodsRewardDialog.GoodsRewardType.TYPE_GUILDRANKINGPOINT)
            goodsRewardDialog.SetData(type, rewardInfo, onConfirm);

        return goodsRewardDialog;
    }

    /// <summary>
    /// Does not check the cached field, so each call clones the prefab and m_goodsRewardDialog then
    /// points at the newest copy. Earlier copies are not destroyed here.
    /// </summary>
    private GoodsRewardDialog InstantiateGoodsRewardTextureCompleteDialogDialog()
    {
        m_goodsRewardDialog = UnityEngine.Object.Instantiate(_goodsRewardDialog) as GoodsRewardDialog;
        m_goodsRewardDialog.transform.parent = gameObject.transform;
        m_goodsRewardDialog.transform.localScale = Vector3.one;

        return m_goodsRewardDialog;
    }
    #endregion

    #region TooltipRenderer
    /// <summary>
    /// Returns the one shared tooltip. Its local position is zeroed only when it is first made,
    /// while xPos, yPos and the other settings go to SetData on every call.
    /// </summary>
    public TooltipRenderer CreateTooltipRenderer(string data,int xPos, int yPos, bool showArrow, bool modalEnabled = false, float interpoationTime = 0)
    {
        if (m_tooltipRenderer == null)
        {
            m_tooltipRenderer = UnityEngine.Object.Instantiate(_tooltipRenderer) as TooltipRenderer;
            m_tooltipRenderer.transform.parent = transform;
            m_tooltipRenderer.transform.localScale = Vector3.one;
            m_tooltipRenderer.transform.localPosition = Vector3.zero;
        }
        m_tooltipRenderer.SetData(data, xPos, yPos, showArrow, modalEnabled, interpoationTime);

        return m_tooltipRenderer;
    }
    #endregion

    #region SkipButtonDialog & StorytellingDialog
    /// <summary>
    /// Waits the given seconds, then runs action if it is not null. WaitForSeconds counts scaled
    /// time, so while Time.timeScale is zero the action stays pending. If this component's object
    /// is destroyed or deactivated, the coroutine stops and the action never runs.
    /// </summary>
    private IEnumerator DoSomethingWithDelay(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);

        if (action != null)
        {
            action();
        }
    }

    /// <summary>
    /// When the engine's SkipCutScene flag is set, no button is shown and onClick is scheduled to
    /// fire by itself after delay. Otherwise the button dialog is shown and receives onClick and
    /// delay.
    /// </summary>
    public void CreateSkipButtonDialog(Action onClick, float delay, bool type= false)
    {
        if (Assets.Script.Engine.Engine.Instance.SkipCutScene)
        {
            StartCoroutine(DoSomethingWithDelay(onClick, delay));
        }
        else
        {
            if (m_skipButtonDialog == null)
            {
                // type picks between the cut-scene prefab and the regular one, but only when the
                // dialog is first made. While a dialog exists, later calls reuse it whatever type
                // they pass.
                m_skipButtonDialog = UnityEngine.Object.Instantiate( (type)? _cutSceneSkipButtonDialog : _skipButtonDialog ) as SkipButtonDialog;
                m_skipButtonDialog.transform.parent = transform;
                m_skipButtonDialog.transform.localScale = Vector3.one;
            }
            m_skipButtonDialog.SetData(onClick, delay);
        }
    }
    /// <summary>
    /// Only forwards to the dialog's own Destroy; m_skipButtonDialog is not cleared here.
    /// CreateSkipButtonDialog relies on its null check to decide whether to build a new one.
    /// </summary>
    public void DestroySkipButtonDialog()
    {
        if (m_skipButtonDialog != null)
        {
            m_skipButtonDialog.Destroy();
        }
    }
    /// <summary>
    /// SetData is called only when a new dialog is made. A call made while a storytelling dialog
    /// already exists is ignored entirely, including its text and targets.
    /// </summary>
    public void CreateStorytellingDialog(string data , float interpolationTime, float delay, float buttonShowtime = 0, string infoStr = "", EventReceiveSocket[] targets = null)
    {
        if ((m_storyTellingDialog == null))
        {
            m_storyTellingDialog = UnityEngine.Object.Instantiate(_storyTellingDialog) as StorytellingDialog;
            m_storyTellingDialog.transform.parent = transform;
            m_storyTellingDialog.transform.localScale = Vector3.one;
            m_storyTellingDialog.SetData(data, interpolationTime, delay, buttonShowtime, infoStr, targets);
        }
    }    
    #endregion
       
    #region ItemBuyResultDialog
    /// <summary>
    /// Routes by item grade. GradeType.X items go to the RewardImmortalItemDialog with the retry
    /// action, shop ID, purchase type and cost. Every other grade goes to the shared buy result
    /// dialog, which receives only the item and the receive type. shopID and cost default to -1
    /// when not given.
    /// </summary>
    public void CreateItemBuyResultDialog(ServerLibrary.Packets.InventoryItem data, UIDefines.ItemRecieveType recieveType, Action<int> retryAction, int shopID = -1, PurchaseType type = PurchaseType.None, int cost = -1, int nDepth = 0)
    {
        if (data.Info.Grade == GradeType.X)
        {
            if (m_rewardImmortalItemDialog == null)
            {
                m_rewardImmortalItemDialog = UnityEngine.Object.Instantiate(_rewardImmortalItemDialog) as RewardImmortalItemDialog;
                m_rewardImmortalItemDialog.transform.parent = transform;
                m_rewardImmortalItemDialog.transform.localPosition = Vector3.zero;
                m_rewardImmortalItemDialog.transform.localScale = Vector3.one;
            }
            m_rewardImmortalItemDialog.SetData(data, recieveType, retryAction, shopID, type, cost);
        }
        else
        {
            if (m_itemBuyResultDialog == null)
                MakeItemBuyDialog();
            m_itemBuyResultDialog.SetData(data, recieveType);
        }

        // nDepth 0 leaves panel depths as they are. A non-zero depth is applied to each of the two
        // dialogs that currently exists, so a dialog left from an earlier call gets the depth too,
        // not just the one filled above.
        if (nDepth == 0)
            return;

        if (m_itemBuyResultDialog != null)
            m_itemBuyResultDialog.SetDepthPanel(nDepth);

        if (m_rewardImmortalItemDialog != null)
            m_rewardImmortalItemDialog.SetDepthPanel(nDepth);
    }

    /// <summary>
    /// Stack items have no grade branch and always use the shared buy result dialog. Depth handling
    /// follows the InventoryItem overload but touches only this dialog.
    /// </summary>
    public void CreateItemBuyResultDialog(ServerLibrary.Packets.StackInventoryItem data, UIDefines.ItemRecieveType recieveType, int nDepth = 0)
    {
        if (m_itemBuyResultDialog == null)
            MakeItemBuyDialog();
        m_itemBuyResultDialog.SetData(data, recieveType);

        if (nDepth == 0)
            return;
        m_itemBuyResultDialog.SetDepthPanel(nDepth);
    }

    /// <summary>
    /// Shared by both CreateItemBuyResultDialog overloads. Callers check the field for null first,
    /// so one instance is reused while it exists.
    /// </summary>
    private void MakeItemBuyDialog()
    {
        m_itemBuyResultDialog = UnityEngine.Object.Instantiate(_itemBuyResultDialog) as ItemBuyResultDialog;
        m_itemBuyResultDialog.transform.parent = transform;
        m_itemBuyResultDialog.transform.localScale = Vector3.one;
    }
    #endregion

    #region ItemMultiBuyResultDialog
    /// <summary>
    /// Both overloads feed the same lazily made dialog, picking the SetData overload by array type.
    /// The retry action, purchase type, cost and shop ID are passed on unchanged.
    /// </summary>
    public void CreateItemMultiBuyResultDialog(ServerLibrary.Packets.InventoryItem[] data, Action<int> retryAction, PurchaseType type, int cost, int buyShopID)
    {
        if (m_itemMultiButResultDialog == null)
            MakeItemMultiBuyDialog();

        m_itemMultiButResultDialog.SetData(data, retryAction, type, cost, buyShopID);
    }

    public void CreateItemMultiBuyResultDialog(ServerLibrary.Packets.StackInventoryItem[] data, Action<int> retryAction, PurchaseType type, int cost, int buyShopID)
    {
        if (m_itemMultiButResultDialog == null)
            MakeItemMultiBuyDialog();

        m_itemMultiButResultDialog.SetData(data, retryAction, type, cost, buyShopID);
    }

    private void MakeItemMultiBuyDialog()
    {
        m_itemMultiButResultDialog = UnityEngine.Object.Instantiate(_itemMultiButResultDialog) as ItemMultiBuyResultDialog;
        m_itemMultiButResultDialog.transform.parent = transform;
        m_itemMultiButResultDialog.transform.localScale = Vector3.one;
    }
    #endregion

    #region QuestionDialog
    /// <summary>
    /// Title and description are set only when the dialog is created. Calling again while it exists
    /// leaves the earlier text showing.
    /// </summary>
    public void CreateQuestionDialog(string title, string desc)
    {
        if (m_questionDialog == null)
        {
            m_questionDialog = UnityEngine.Object.Instantiate(_questionDialog) as QuestionDialog;
            m_questionDialog.transform.parent = transform;
            m_questionDialog.transform.localPosition = Vector3.zero;
            m_questionDialog.transform.localScale = Vector3.one;
            m_questionDialog.SetData(title, desc);
        }
    }
    #endregion

    #region FriendDialog
    /// <summary>
    /// parent chooses where the dialog is attached and falls back to this object. Like friendInfos,
    /// it takes effect only on creation.
    /// </summary>
    public void CreateFriendInviteDialog(Assets.Script.WarppedFriendInfo[] friendInfos, Transform parent = null)
    {
        if (m_friendInviteDialog == null)
        {
            m_friendInviteDialog = UnityEngine.Object.Instantiate(_friendInviteDialog) as FriendInviteDialog;
            m_friendInviteDialog.transform.parent = parent ?? transform;
            m_friendInviteDialog.transform.localPosition = Vector3.zero;
            m_friendInviteDialog.transform.localScale = Vector3.one;
            m_friendInviteDialog.SetData(friendInfos);
        }
    }

    /// <summary>
    /// In this combat-invite variant, join receives a CombatTicketType from the dialog. The 10f
    /// passed to SetData is fixed here and not taken from the caller.
    /// </summary>
    public void CreateInviteNoticeDialog(string playerName, MapID mapid, Action<CombatTicketType> join, Action reject)
    {
        if (m_inviteNoticeDialog == null)
        {
            m_inviteNoticeDialog = UnityEngine.Object.Instantiate(_inviteNoticeDialog) as InviteNoticeDialog;
            m_inviteNoticeDialog.transform.parent = transform;
            m_inviteNoticeDialog.transform.localPosition = Vector3.zero;
            m_inviteNoticeDialog.transform.localScale = Vector3.one;
            m_inviteNoticeDialog.SetData(playerName, mapid, join, reject, 10f);
        }
        
    }
    
    /// <summary>
    /// Shares m_inviteNoticeDialog with the map-based overload. While an invite of either kind is
    /// open, a new invite of either kind is dropped.
    /// </summary>
    public void CreateInviteNoticeDialog(string playerName, string rootName, Action accept, Action reject)
    {
        if (m_inviteNoticeDialog == null)
        {
            m_inviteNoticeDialog = UnityEngine.Object.Instantiate(_inviteNoticeDialog) as InviteNoticeDialog;
            m_inviteNoticeDialog.transform.parent = transform;
            m_inviteNoticeDialog.transform.localPosition = Vector3.zero;
            m_inviteNoticeDialog.transform.localScale = Vector3.one;
            m_inviteNoticeDialog.SetData(playerName, rootName, accept, reject, 10f);
        }
    }
    #endregion

    #region BlockUserDialog
    /// <summary>
    /// NGUITools.AddChild clones the prefab's GameObject under this object and resets its local
    /// transform. The component is then looked up on the clone, and no data is passed to it.
    /// </summary>
    public void CreateBlockUserDialog()
    {
        if (m_blockUserDialog == null)
        {
            m_blockUserDialog = NGUITools.AddChild(gameObject, _blockUserDialog.gameObject).GetComponent<BlockUserDialog>();
        }
    }

    #endregion

    #region StorageItemMoveDialog
    /// <summary>
    /// dummy and dummy2 are forwarded to SetData as given. The depth is applied before SetData and
    /// only when nDepth is non-zero. The final true argument is fixed for this path.
    /// </summary>
    public void CreateStorageStackItemMoveDialog(ServerLibrary.Packets.StackInventoryItem stackItem, int nDepth, bool type, StorageItemMoveDialog.E_ALIGN align, int dummy, int dummy2)
    {
        if (m_storageItemMoveDialog == null)
        {
            // Both storage overloads share this instance, so whichever runs first creates it.
            m_storageItemMoveDialog = NGUITools.AddChild(gameObject, _storageItemMoveDialog.gameObject).GetComponent<StorageItemMoveDialog>();
            m_storageItemMoveDialog.transform.parent = transform;
            m_storageItemMoveDialog.transform.localPosition = Vector3.zero;
            m_storageItemMoveDialog.transform.localScale = Vector3.one;
        }

        if (nDepth != 0)
        {
            m_storageItemMoveDialog.SetDepthPanel(nDepth);
        }

        m_storageItemMoveDialog.SetData(stackItem, type, align, dummy, dummy2, true);
    }
    /// <summary>
    /// confirmAction and buttonStr are applied only when the dialog is first created. If the stack
    /// overload or an earlier call already made it, the earlier MoveItem action and button text
    /// stay in force. An empty buttonStr keeps the prefab's own label.
    /// </summary>
    public void CreateStorageItemMoveDialog(ServerLibrary.Packets.InventoryItem item, string buttonStr = "", System.Action confirmAction = null, bool showArrowAndButton = false, int nDepth = 0, bool isAccessoriSelect = false)
    {
        if (m_storageItemMoveDialog == null)
        {
            m_storageItemMoveDialog = NGUITools.AddChild(gameObject, _storageItemMoveDialog.gameObject).GetComponent<StorageItemMoveDialog>();
            m_storageItemMoveDialog.transform.parent = transform;
            m_storageItemMoveDialog.transform.localPosition = Vector3.zero;
            m_storageItemMoveDialog.transform.localScale = Vector3.one;
            m_storageItemMoveDialog.MoveItem = confirmAction;

            if ( buttonStr != string.Empty )
            {
                m_storageItemMoveDialog.SetButtonString = buttonStr;
            }
        }      
          
        if ( nDepth != 0 )
        {
            m_storageItemMoveDialog.SetDepthPanel( nDepth );
        }

        // Always centres the dialog and passes true as the second argument. In the stack overload
        // the caller chooses both of these.
        m_storageItemMoveDialog.SetData(item, true, showArrowAndButton, StorageItemMoveDialog.E_ALIGN.Center, isAccessoriSelect);
    } 

    #endregion

    #region CommonMenuBar
    /// <summary>
    /// parent is used only on first creation. Later calls return the existing bar where it already
    /// sits, even if a different parent is passed.
    /// </summary>
    public CommonMenuBar CreateCommonMenuBar(Transform parent)
    {
        if( m_commonMenuBar == null )
        {
            m_commonMenuBar = UnityEngine.Object.Instantiate( _commonMenuBar ) as CommonMenuBar;
            m_commonMenuBar.transform.parent = parent;
            m_commonMenuBar.transform.localPosition = Vector3.zero;
            m_commonMenuBar.transform.localScale = Vector3.one;
        }

        return m_commonMenuBar;
    }
    #endregion

    #region KnightageDialog
    /// <summary>
    /// Only spawns the creation dialog and passes it no data.
    /// </summary>
    public void CreateKnightageDialog()
    {
        if (m_knightageCreateDialog == null)
        {
            m_knightageCreateDialog = UnityEngine.Object.Instantiate(_knightageCreateDialog) as KnightageCreateDialog;
            m_knightageCreateDialog.transform.parent = transform;
            m_knightageCreateDialog.transform.localPosition = Vector3.zero;
            m_knightageCreateDialog.transform.localScale = Vector3.one;
        }
    }
    #endregion

    #region SkillPointBuyDialog
    /// <summary>
    /// SetData runs on every call, so each call refreshes the default skill points and replaces the
    /// buy callback.
    /// </summary>
    public void CreateSkillBuyDialog(int defaultSp, System.Action<int> OnClickBuyButton)
    {
        if (m_skillPointBuyDialog == null)
        {
            m_skillPointBuyDialog = NGUITools.AddChild(gameObject, _skillPointBuyDialog.gameObject).GetComponent<SkillPointBuyDialog>();
        }

        m_skillPointBuyDialog.SetData(defaultSp, OnClickBuyButton);
    }
    #endregion //SkillBuyDialog
    #region DontShowToggle
    /// <summary>
    /// Calls CloseEventPopUp first and then always clones a fresh pop-up rather than reusing one,
    /// so every setting comes from this call. DontShowToggle is applied before SetData.
    /// </summary>
    public void CreateEventPopUp(System.Action webViewEvent, int clickAreaPos, System.Action<bool> closeButtonEvent, bool dontShowToggle = false, string title = "")
    {
        CloseEventPopUp();

        m_eventPopUp = UnityEngine.Object.Instantiate(m_eventPopUpPrefab) as EventPopUp;
        m_eventPopUp.transform.parent = transform;
        m_eventPopUp.transform.localScale = Vector3.one;
        m_eventPopUp.transform.localPosition = Vector3.zero;

        if (dontShowToggle)
        {
            m_eventPopUp.DontShowToggle();
        }

        m_eventPopUp.SetData(webViewEvent, clickAreaPos, closeButtonEvent);
    }
    #region EventNoticeDialog

    /// <summary>
    /// Follows the same close-then-recreate order as CreateEventPopUp; backEvent may be null and is
    /// passed on as given. The new dialog is returned so the caller can keep working with it.
    /// </summary>
    public EventNoticeDialog CreateEventNoticePopUp(string title, System.Action webViewEvent, System.Action closeButtonEvent, System.Action backEvent = null)
    {
        CloseEventNoticePopUp();

        m_eventNoticePopUp = UnityEngine.Object.Instantiate(m_eventNoticePopUpPrefab) as EventNoticeDialog;
        m_eventNoticePopUp.transform.parent = transform;
        m_eventNoticePopUp.transform.localScale = Vector3.one;
        m_eventNoticePopUp.transform.localPosition = Vector3.zero;

        m_eventNoticePopUp.SetData(title, webViewEvent, closeButtonEvent, backEvent);

        return m_eventNoticePopUp;
    }

    #endregion
    #endregion //DontShowToggle
    #region ItemRewardCompleteDialog
        /// <summary>
        /// SetData runs only when the dialog is first made, so a call while one exists is ignored.
        /// The two overloads differ only in whether an onConfirm callback is passed.
        /// </summary>
        public void CreateQuestRewardCompleteDialog(GetItemCause getType, int packageItemId)
    {
        if(m_QuestRewardCompleteDialog == null )
        {
            m_QuestRewardCompleteDialog = UnityEngine.Object.Instantiate(_QuestRewardCompleteDialog) as ItemRewardCompleteDialog;
            m_QuestRewardCompleteDialog.transform.parent = gameObject.transform;
            m_QuestRewardCompleteDialog.transform.localScale = Vector3.one;

            m_QuestRewardCompleteDialog.SetData(getType, packageItemId);
        }
    }
    /// <summary>
    /// Hands onConfirm to SetData. The callback is dropped too if a reward dialog already exists.
    /// </summary>
    public void CreateQuestRewardCompleteDialog(GetItemCause getType, int packageItemId, System.Action onConfirm)
    {
        if (m_QuestRewardCompleteDialog == null)
        {
            m_QuestRewardCompleteDialog = UnityEngine.Object.Instantiate(_QuestRewardCompleteDialog) as ItemRewardCompleteDialog;
            m_QuestRewardCompleteDialog.transform.parent = gameObject.transform;
            m_QuestRewardCompleteDialog.transform.localScale = Vector3.one;

            m_QuestRewardCompleteDialog.SetData(getType, packageItemId, onConfirm);
        }
    }

    #endregion

    #region RewardsListDialog
    /// <summary>
    /// Reused across calls. Each call fills it again for the given combat type.
    /// </summary>
    public void CreateRewardsListDialog(CombatType combatType)
    {
        if (m_RewardsListDialog == null)
        {
            m_RewardsListDialog = NGUITools.AddChild(gameObject, _RewardsListDialog.gameObject).GetComponent<RewardsListDialog>();
        }

        m_RewardsListDialog.SetData(combatType);
    }
    #endregion

    #region CountEventDialog
    /// <summary>
    /// Returns without doing anything if no prefab is assigned. Otherwise it always clones a new
    /// dialog and subscribes callBack to that instance's OnCountEvent.
    /// </summary>
    public void CreateCountEventDialog(bool isOnInventory, StackInventoryItem item, string title, System.Action<int> callBack)
    {
        if (_countEventDialog == null)
        {
            return;
        }

        m_countEventDialog = UnityEngine.Object.Instantiate(_countEventDialog) as CountEventDialog;
        m_countEventDialog.transform.parent = transform;
        m_countEventDialog.transform.localScale = Vector3.one;

        m_countEventDialog.SetData(isOnInventory, item, title, title);
        m_countEventDialog.OnCountEvent += callBack;
    }
    #endregion

    #region ShopMiniDialog
    /// <summary>
    /// Parent and position are set only on creation. The link type, title and close callback are
    /// refreshed on each call.
    /// </summary>
    public void CreateShopMiniDialog(LinkShopInfo.ShopLinkType linkType, string title, System.Action closeButtonEvent = null)
    {
        if (m_shopMiniDialog == null)
        {
            m_shopMiniDialog = UnityEngine.Object.Instantiate(_ShopMiniDialog) as ShopMiniDialog;
            m_shopMiniDialog.transform.parent = transform;
            m_shopMiniDialog.transform.localScale = Vector3.one;
            m_shopMiniDialog.transform.localPosition = Vector3.zero;            
        }

        m_shopMiniDialog.SetData(linkType, title, closeButtonEvent);
    }
    #endregion

    #region HelpDialog
    /// <summary>
    /// parent overrides the attachment point only when the dialog is first made. SetData runs on
    /// every call.
    /// </summary>
    public void CreateHelpDialog(HelpType type, SubHelpType subType, Transform parent = null, bool isShopDialog = true)
    {
        if (m_helpDialog == null)
        {
            m_helpDialog = UnityEngine.Object.Instantiate(_HelpDialog) as HelpDialog;
            m_helpDialog.transform.parent = parent ?? transform;
            m_helpDialog.transform.localScale = Vector3.one;
            m_helpDialog.transform.localPosition = Vector3.zero;
        }
        m_helpDialog.SetData(type, subType, isShopDialog);
    }
    #endregion

    #region Guild
    /// <summary>
    /// Guild dialogs come from m_bundleLoader rather than from prefab fields. All setup happens
    /// inside the lambda because that is where the dialog instance is available. Here shop requests
    /// are routed to CreateShopDialog before the dialog is opened.
    /// </summary>
    public void CreateGuildMainDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildMainDialog>(UIBundleType.GuildMainDialog, (dialog) =>
        {
            dialog.m_showShopDialog += CreateShopDialog;
            dialog.OpenGuildMainDialog();
        });
    }

    public void CreateGuildInfoDialog(GuildID guildId, int initTabIndex = 0, bool forceOpen = false, Action closeEvent = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildInfoDialog>(UIBundleType.GuildInfoDialog, (dialog) =>
        {
            // Only the z of the local position changes, to 400. x and y keep the values the loaded
            // dialog already has.
            dialog.transform.localPosition = new Vector3(dialog.transform.localPosition.x, dialog.transform.localPosition.y, 400.0f);
            // closeEvent may be null, and adding a null delegate to an event leaves the event
            // unchanged.
            dialog.m_dialogDisposeEvent += closeEvent;
            dialog.ShowShopDialog += CreateShopDialog;
            dialog.SetTargetGuildId(guildId, initTabIndex);
        });
    }

    /// <summary>
    /// Acts only on a GuildInfoDialog that m_bundleLoader already holds. If none is cached, nothing
    /// is loaded and the call does nothing.
    /// </summary>
    public void RefreshGuildInfoDialog(GuildID guildId, int initTabIndex = 0)
    {
        GuildInfoDialog dialog;
        if (m_bundleLoader.GetCashedDialog<GuildInfoDialog>(UIBundleType.GuildInfoDialog, out dialog))
        {
            // Subscribes CreateShopDialog only when no handler is attached, so repeated refreshes
            // don't add it twice.
            if (dialog.ShowShopDialog == null)
            {
                dialog.ShowShopDialog += CreateShopDialog;
            }
            if (initTabIndex == (int)GuildInfoDialog.GUILD_TAB_TYPE.GUILD_LIST)   // tabDialog 만 refresh해준다. 
            {
                dialog.RefreshTabDialog(guildId, initTabIndex);
            }
            else
            {
                // Any other tab index resets the whole dialog to the given guild and tab.
                dialog.SetTargetGuildId(guildId, initTabIndex);
            }
        }
    }

    /// <summary>
    /// backGuildID, callBackOpener and openerParam are handed to the popup along with the target
    /// guild. callBackOpener defaults to DialogOpenerType.GuildVersusDialog.
    /// </summary>
    public void CreateGuildInfoPopupDialog(GuildID guildID, GuildID backGuildID, int initTabIndex = 0, bool forceOpen = false, DialogOpener.DialogOpenerType callBackOpener = DialogOpener.DialogOpenerType.GuildVersusDialog, int openerParam = 0)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildInfoPopupDialog>(UIBundleType.GuildInfoPopupDialog, (dialog) =>
        {
            dialog.SetTargetGuildId(guildID, backGuildID, callBackOpener, openerParam);
        });
    }

    public void CreateGuildListDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildListDialog>(UIBundleType.GuildListDialog, (dialog) =>
        {
            dialog.ShowShopDialog += CreateShopDialog;
        });
    }

    /// <summary>
    /// The callback is empty, so the dialog is only loaded with no setup.
    /// </summary>
    public void CreateGuildCreateGuildDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildCreateGuildDialog>(UIBundleType.GuildCreateDialog, (dialog) =>
        {

        });
    }

    /// <summary>
    /// The member is shown first, and then the grade-change handler is subscribed with += each time
    /// the callback runs.
    /// </summary>
    public void CreateGuildChangeMemberGradeDialog(GuildMemberInfo member, System.Action<UserID, GuildMemberGrade> OnChangeMemberPosition)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildChangeMemberGradeDialog>(UIBundleType.GuildChangeMemberGradeDialog, (dialog) =>
        {
            dialog.SetData(member);
            dialog.ChangeMemberPosition += OnChangeMemberPosition;
        });
    }

    /// <summary>
    /// Unlike the other guild dialogs, this one comes from a prefab field and is reused. On each
    /// call SetData fills the title, default text and confirm label from UIStringDatas. The input
    /// value is set after SetData, so the caller's text is what ends up in the field, and a null
    /// notification becomes an empty string.
    /// </summary>
    public NormalInputDialog CreateGuildChangeNotificationDialog(string notification)
    {
        if (m_guildChangeNotificationDialog == null)
        {
            m_guildChangeNotificationDialog = NGUITools.AddChild(gameObject, _GuildChangeNotificationDialog.gameObject).GetComponent<NormalInputDialog>();
        }

        m_guildChangeNotificationDialog.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChangeGuildNotificationAlertTitle),
            null,
            null,
            UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChangeGuildNotificationAlertDefaultText),
            270,
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm));

        m_guildChangeNotificationDialog.input.value = notification ?? string.Empty;
        return m_guildChangeNotificationDialog;
    }

    public void CreateGuildMapDialog()
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildMapDialog>(UIBundleType.GuildMapDialog, (dialog) =>
        {
            // The map dialog is placed at z 800, with x and y unchanged.
            dialog.transform.localPosition = new Vector3(dialog.transform.localPosition.x, dialog.transform.localPosition.y, 800.0f);
            dialog.m_showShopDialog += CreateShopDialog;
            dialog.OpenGuildMapDialog();
        });
    }

    /// <summary>
    /// Forwards the flag only if the map dialog is already cached; otherwise the call does nothing.
    /// </summary>
    public void SetGuildMapGuildFlag(bool isActive)
    {
        GuildMapDialog dialog;
        if( m_bundleLoader.GetCashedDialog<GuildMapDialog>( UIBundleType.GuildMapDialog, out dialog))
        {
            dialog.SetGuildMapGuildFlag(isActive);
        }
    }

    /// <summary>
    /// Refreshes guild info only on a cached main dialog; nothing is loaded here.
    /// </summary>
    public void UpdateGuildMainGuildInfo()
    {
        GuildMainDialog dialog;
        if (m_bundleLoader.GetCashedDialog<GuildMainDialog>(UIBundleType.GuildMainDialog, out dialog))
        {
            dialog.SetGuildMainGuildInfo();
        }
    }

    /// <summary>
    /// Closes the map dialog through its own method, and only if it is cached.
    /// </summary>
    public void CloseGuildMapDialog()
    {
        GuildMapDialog dialog;
        if (m_bundleLoader.GetCashedDialog<GuildMapDialog>(UIBundleType.GuildMapDialog, out dialog))
        {
            dialog.CloseGuildMapDialog();
        }
    }

    /// <summary>
    /// Goes through the main dialog's exit button handler, so closing behaves as if the user
    /// pressed exit.
    /// </summary>
    public void CloseGuildMainDialog()
    {
        GuildMainDialog dialog;
        if (m_bundleLoader.GetCashedDialog<GuildMainDialog>(UIBundleType.GuildMainDialog, out dialog))
        {
            dialog.OnExitButtonClick();
        }
    }

    /// <summary>
    /// Clears six bundle types. The main, list, info popup, create, member grade and warfare apply
    /// dialogs are not in the list and are left as they are.
    /// </summary>
    public void CloseALLGuildDialog()
    {
        m_bundleLoader.Clear(UIBundleType.GuildInfoDialog);
        m_bundleLoader.Clear(UIBundleType.GuildRankingDialog);
        m_bundleLoader.Clear(UIBundleType.GuildMissionDialog);
        m_bundleLoader.Clear(UIBundleType.GuildVersusDialog);
        m_bundleLoader.Clear(UIBundleType.GuildBoardDialog);
        m_bundleLoader.Clear(UIBundleType.GuildMapDialog);
    }

    /// <summary>
    /// Ranking, mission, versus and board dialogs share one setup: chain closeEvent onto disposal,
    /// route shop requests to CreateShopDialog, then call OpenDialog.
    /// </summary>
    public void CreateGuildRankingDialog(Action closeEvent = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildRankingDialog>(UIBundleType.GuildRankingDialog, (dialog) =>
        {
            dialog.m_dialogDisposeEvent += closeEvent;
            dialog.m_showShopDialog += CreateShopDialog;
            dialog.OpenDialog();
        });
    }

    public void CreateGuildMissionDialog(Action closeEvent = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildMissionDialog>(UIBundleType.GuildMissionDialog, (dialog) =>
        {
            dialog.m_dialogDisposeEvent += closeEvent;
            dialog.m_showShopDialog += CreateShopDialog;
            dialog.OpenDialog();
        });
    }

    public void CreateGuildVersusDialog(Action closeEvent = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildVersusDialog>(UIBundleType.GuildVersusDialog, (dialog) =>
        {
            // The versus dialog is pushed to z 400, like the info dialog, before it opens.
            dialog.transform.localPosition = new Vector3(dialog.transform.localPosition.x, dialog.transform.localPosition.y, 400.0f);
            dialog.m_dialogDisposeEvent += closeEvent;
            dialog.m_showShopDialog += CreateShopDialog;
            dialog.OpenDialog();
        });
    }

    public void CreateGuildBoardDialog(Action closeEvent = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildBoardDialog>(UIBundleType.GuildBoardDialog, (dialog) =>
        {
            dialog.m_dialogDisposeEvent += closeEvent;
            dialog.m_showShopDialog += CreateShopDialog;
            dialog.OpenDialog();
        });
    }

    /// <summary>
    /// index is passed to OpenGuildWarFareApplyDialog, and no shop handler is attached here.
    /// </summary>
    public void CreateGuildWarFareApplyDialog(int index, Action closeEvent = null)
    {
        m_bundleLoader.OnLoadFromAssetBundle<GuildWarFareApplyDialog>(UIBundleType.GuildWarFareApplyDialog, (dialog) =>
        {
            dialog.transform.localPosition = new Vector3(dialog.transform.localPosition.x, dialog.transform.localPosition.y, 400.0f);
            dialog.m_dialogDisposeEvent += closeEvent;
            dialog.OpenGuildWarFareApplyDialog(index);
        });
    }
    #endregion

}
