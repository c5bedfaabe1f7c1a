/*
 * Opens, reuses and closes the dialogs and popups that this partial AttachComponent manages for
 * crafting, exploration, party, guild, pet, item and web-view screens. It uses two mechanisms.
 * Prefab fields are instantiated once into matching m_ fields, placed at the local origin with
 * unit scale, and reused on later calls. Bundle-backed dialogs are requested from m_bundleLoader,
 * with a callback that fills them in once loaded. Most Create methods refresh data on every call,
 * but a few set data only at creation or return early when an instance already exists.
 * DestroyExplorationChoiceDialog, ForceDestroyAuction and the Close methods clear their cached
 * field, so the next Create call builds a fresh instance.
 */
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;

using Assets.Script.Common;

public partial class AttachComponent : MonoBehaviour
{
    /// <summary>
    /// The popup is created once, parented to this component's parent as a sibling rather than a
    /// child, and kept in m_makingLegendItemResultPopup. SetData runs on every call, so a second
    /// call overwrites the first call's produced info, selected options and confirm handler on the
    /// same instance.
    /// </summary>
    public void CreateMakingLegendItemResultPopup(ItemProducedInfo producedInfo, int[] selectedOptionIDs, System.Action<int> onConfirm)
    {
        if (this.m_makingLegendItemResultPopup == null)
        {
            // The generic Instantiate clones the prefab field and returns the component of that
            // type, so its transform can be set up directly.
            this.m_makingLegendItemResultPopup = Object.Instantiate <MakingLegendItemResultPopup>(this._MakingLegendItemResultPopup);
            this.m_makingLegendItemResultPopup.transform.parent = base.transform.parent;
            this.m_makingLegendItemResultPopup.transform.localPosition = Vector3.zero;
            this.m_makingLegendItemResultPopup.transform.localScale = Vector3.one;
        }
        this.m_makingLegendItemResultPopup.SetData(producedInfo, selectedOptionIDs, onConfirm);
    }

    /// <summary>
    /// If an effect dialog already exists, the call returns before SetData, so that call's
    /// onFinished is never attached. Only the handler passed when the dialog was created is used.
    /// </summary>
    public void CreateMakingResultEffectDialog(System.Action onFinished)
    {
        if (this.m_makingResultEffectDialog != null)
        {
            return;
        }
        this.m_makingResultEffectDialog = Object.Instantiate <MakingResultEffectDialog>(this._makingResultEffectDialog);
        this.m_makingResultEffectDialog.transform.parent = base.transform.parent;
        this.m_makingResultEffectDialog.transform.localPosition = Vector3.zero;
        this.m_makingResultEffectDialog.transform.localScale = Vector3.one;
        this.m_makingResultEffectDialog.SetData(onFinished);
    }

    /// <summary>
    /// Unlike the making dialogs, this dialog is parented under this component's own transform. A
    /// call made while one already exists does nothing.
    /// </summary>
    public void CreateExplorationChoiceDialog()
    {
        if (this.m_explorationChoiceDialog != null)
        {
            return;
        }
        this.m_explorationChoiceDialog = Object.Instantiate <ExplorationChoiceDialog>(this._explorationChoiceDialog);
        this.m_explorationChoiceDialog.transform.parent = base.transform;
        this.m_explorationChoiceDialog.transform.localScale = Vector3.one;
        this.m_explorationChoiceDialog.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// fadeOutEffect is called with a zero argument, and the field is cleared straight away. The
    /// next CreateExplorationChoiceDialog call therefore instantiates a new dialog, even while the
    /// old one may still be fading.
    /// </summary>
    public void DestroyExplorationChoiceDialog()
    {
        if (this.m_explorationChoiceDialog != null)
        {
            this.m_explorationChoiceDialog.fadeOutEffect(0f);
            this.m_explorationChoiceDialog = null;
        }
    }

    /// <summary>
    /// Returns the cached exploration dialog, building it on the first call, so callers can
    /// configure it themselves. Repeated calls return the same instance.
    /// </summary>
    public ExplorationDialog CreateExplorationDialog()
    {
        if (this.m_explorationDialog == null)
        {
            this.m_explorationDialog = Object.Instantiate <ExplorationDialog>(this._explorationDialog);
            this.m_explorationDialog.transform.parent = base.transform;
            this.m_explorationDialog.transform.localScale = Vector3.one;
            this.m_explorationDialog.transform.localPosition = Vector3.zero;
        }
        return this.m_explorationDialog;
    }

    /// <summary>
    /// Same lazy pattern as CreateExplorationDialog: the first call instantiates the popup under
    /// this transform, and every call returns that instance for the caller to fill in.
    /// </summary>
    public ExplorationDifficultChoicePopup CreateExplorationDifficultChoicePopup()
    {
        if (this.m_explorationDifficultChoicePopup == null)
        {
            this.m_explorationDifficultChoicePopup = Object.Instantiate <ExplorationDifficultChoicePopup>(this._explorationDifficultChoicePopup);
            this.m_explorationDifficultChoicePopup.transform.parent = base.transform;
            this.m_explorationDifficultChoicePopup.transform.localScale = Vector3.one;
            this.m_explorationDifficultChoicePopup.transform.localPosition = Vector3.zero;
        }
        return this.m_explorationDifficultChoicePopup;
    }

    /// <summary>
    /// The loader callback is empty, so the dialog is only loaded or fetched from the loader.
    /// Nothing is configured afterwards. The same holds for the member list and menu bar dialogs
    /// below.
    /// </summary>
    public void CreatePartyCreateDialog()
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <PartyCreateDialog>(UIBundleType.PartyCreateDialog, delegate (PartyCreateDialog dialog) {
        });
    }

    public void CreatePartyMemberListDialog()
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <PartyMemberListDialog>(UIBundleType.PartyMemberListDialog, delegate (PartyMemberListDialog dialog) {
        });
    }

    public void CreatePartyMenuBarDialog()
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <PartyMenuBarDialog>(UIBundleType.PartyMenuBarDialog, delegate (PartyMenuBarDialog dialog) {
        });
    }

    public void CreatePartyOptionDialog(string partyName, PartyOption option)
    {
    }

    public void CreatePartyOptionMemberDialog(string partyName, PartyOption option)
    {
    }

    public void CreatePartyEntraceNoticeDialog(MapID mapId, int roomId)
    {
    }

    public void CreatePartyEntraceNoticeDialog(MapID mapId, Gem requireGem)
    {
    }

    /// <summary>
    /// Nothing happens if MapTable has no entry for mapID; in that case neither callback is ever
    /// attached, so neither can run. Defence and GuildWarFare maps get the mini notice bundle, and
    /// every other combat type gets the full notice. Both bundles are read through the same
    /// PartyEntraceNoticeDialog component. For example, a map whose CombatType is Defence loads
    /// PartyEntraceNoticeMiniDialog.
    /// </summary>
    public void CreatePartyEntranceNoticeDialog(string invitorName, MapID mapID, int territoryId, System.Action<CombatTicketType, bool[]> confirmCallback, System.Action deniedCallback)
    {
        MapTable.MapInfo mapInfo = MapTable.Get(mapID);
        if (mapInfo != null)
        {
            UIBundleType bundleType = (mapInfo.CombatType != CombatType.Defence) && (mapInfo.CombatType != CombatType.GuildWarFare) ? UIBundleType.PartyEntraceNoticeDialog : UIBundleType.PartyEntraceNoticeMiniDialog;
            this.m_bundleLoader.OnLoadFromAssetBundle <PartyEntraceNoticeDialog>(bundleType, delegate (PartyEntraceNoticeDialog dialog) {
                // SetData runs before the handlers are attached, so both the invitor name and
                // territory come from this call.
                dialog.SetData(mapInfo, invitorName, territoryId);
                // += appends to whatever is already attached. If the loader hands
                // back a cached dialog, handlers from earlier invites stay attached and run as
                // well.
                dialog.OnConfirmCallback += confirmCallback;
                dialog.OnDeniedCallback += deniedCallback;
            });
        }
    }

    /// <summary>
    /// Every argument is forwarded unchanged inside the load callback. With the defaults, the popup
    /// has no refuse text, no callbacks, two buttons and no progress bar, and delayTime is 10.
    /// </summary>
    public void CreatePartyPopupDialog(string title, string message, string confirm, string refuse = "", PartyOption partyOption = PartyOption.PARTY_OPTION_MEMBER_PAY_ONLY, System.Action confirmCallBack = null, System.Action refuseCallBack = null, bool isOneButton = false, bool showProgressBar = false, float delayTime = 10)
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <PartyPopupDialog>(UIBundleType.PartyPopupDialog, delegate (PartyPopupDialog dialog) {
            dialog.SetData(title, message, confirm, refuse, partyOption, confirmCallBack, refuseCallBack, isOneButton, showProgressBar, delayTime);
        });
    }

    public void CreateGuildBuffBuyDialog(GuildAgitTable.GuildAgitTableInfo guildAgitTableInfo, System.Action onConfirm)
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <GuildBuffBuyDialog>(UIBundleType.GuildBuffBuyDialog, delegate (GuildBuffBuyDialog dialog) {
            dialog.SetData(guildAgitTableInfo, onConfirm);
        });
    }

    /// <summary>
    /// Returns false when the loader has no cached party popup. When it has one, the popup counts
    /// as open while its ProcessedQueue flag is false, and as closed once that flag is true.
    /// </summary>
    public bool IsOpenPartyPopup()
    {
        PartyPopupDialog cashedDialog = null;
        if (!this.m_bundleLoader.GetCashedDialog <PartyPopupDialog>(UIBundleType.PartyPopupDialog, out cashedDialog))
        {
            return false;
        }
        return !cashedDialog.ProcessedQueue;
    }

    public void CreatePartySearchDialog()
    {
        // The search list component is loaded from the PartyListDialog bundle type, and the
        // starter dialog below from PartyMenuDialog. The bundle type and the component name differ
        // in both cases.
        this.m_bundleLoader.OnLoadFromAssetBundle <PartySearchListDialog>(UIBundleType.PartyListDialog, delegate (PartySearchListDialog dialog) {
        });
    }

    public void CreatePartyStarterDialog()
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <PartyStarterDialog>(UIBundleType.PartyMenuDialog, delegate (PartyStarterDialog dialog) {
        });
    }

    /// <summary>
    /// The same ElementalUpgradeDialog component serves two bundles. This one opens it through
    /// OpenElementalDialog with a false third argument, and CreateCharacterElementalInfoDialog uses
    /// OpenElementalCharacterDialog. A classID of 0 and a null callback are passed through when
    /// omitted.
    /// </summary>
    public void CreateElementalDialog(int classID = 0, System.Action<int> callBack = null)
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <ElementalUpgradeDialog>(UIBundleType.ElementalUpgradeDialog, delegate (ElementalUpgradeDialog dialog) {
            dialog.OpenElementalDialog(classID, callBack, false);
        });
    }

    public void CreateCharacterElementalInfoDialog(int classId = 0, System.Action<int> callBack = null)
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <ElementalUpgradeDialog>(UIBundleType.CharacterElementalInfoDialog, delegate (ElementalUpgradeDialog dialog) {
            dialog.OpenElementalCharacterDialog(classId, callBack);
        });
    }

    public void CreateElementalInfoPopupDilaog()
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <ElementalInfoPopUpDialog>(UIBundleType.ElementalInfoPopUpDialog, delegate (ElementalInfoPopUpDialog dialog) {
        });
    }

    /// <summary>
    /// SetData runs on every call, so reopening for another item replaces the item and the confirm
    /// handler on the shared instance.
    /// </summary>
    public void CreateSelectOptionDialog(InventoryItem item, System.Action<DynamicOptionPrefixType> onConfirm)
    {
        if (this.m_selectOptionDialog == null)
        {
            this.m_selectOptionDialog = Object.Instantiate <SelectOptionDialog>(this._selectOptionDialog);
            this.m_selectOptionDialog.transform.parent = base.transform.parent;
            this.m_selectOptionDialog.transform.localPosition = Vector3.zero;
            this.m_selectOptionDialog.transform.localScale = Vector3.one;
        }
        this.m_selectOptionDialog.SetData(item, onConfirm);
    }

    public void CreateGuildFlagDialog()
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <GuildFlagDialog>(UIBundleType.GuildFlagDialog, delegate (GuildFlagDialog dialog) {
            // Only the z of the loaded dialog's local position is replaced, with 400, and its x
            // and y are kept. This runs every time the loader calls back, including for a cached
            // dialog.
            dialog.transform.localPosition = new Vector3(dialog.transform.localPosition.x, dialog.transform.localPosition.y, 400f);
        });
    }

    public void CreateAccrueTimeEventDialog()
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <AccrueTimeEventDialog>(UIBundleType.AccrueTimeEventDialog, delegate (AccrueTimeEventDialog dialog) {
            dialog.OpenAccrueTimeEventDialog();
        });
    }

    /// <summary>
    /// eventID is captured by the callback, so the dialog receives it whenever the load completes.
    /// </summary>
    public void CreateMarbleEventDialog(int eventID)
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <MarbleEventDialog>(UIBundleType.MarbleEventDialog, delegate (MarbleEventDialog dialog) {
            dialog.SetData(eventID);
        });
    }

    /// <summary>
    /// The type select dialog is reused and given new group IDs and a new click handler on each
    /// call.
    /// </summary>
    public void CreateMakingTypeSelectDialog(int[] groupIDs, System.Action<int> onClickRenderer)
    {
        if (this.m_makingTypeSelectDialog == null)
        {
            this.m_makingTypeSelectDialog = Object.Instantiate <MakingTypeSelectDialog>(this._makingTypeSelectDialog);
            this.m_makingTypeSelectDialog.transform.parent = base.transform.parent;
            this.m_makingTypeSelectDialog.transform.localPosition = Vector3.zero;
            this.m_makingTypeSelectDialog.transform.localScale = Vector3.one;
        }
        this.m_makingTypeSelectDialog.SetData(groupIDs, onClickRenderer);
    }

    /// <summary>
    /// The auction dialog is created once and given the auction key on every call. AuctionIsOpen
    /// and ForceDestroyAuction read this same field.
    /// </summary>
    public void CreateAuctionDialog(long auctionKey)
    {
        if (this.m_auctionDialog == null)
        {
            this.m_auctionDialog = Object.Instantiate <AuctionDialog>(this._auctionDialogPrefab);
            this.m_auctionDialog.transform.parent = base.transform.parent;
            this.m_auctionDialog.transform.localPosition = Vector3.zero;
            this.m_auctionDialog.transform.localScale = Vector3.one;
        }
        this.m_auctionDialog.SetData(auctionKey);
    }

    /// <summary>
    /// Reading this property has a side effect: the first read instantiates the in-game guild
    /// battle dialog beside this component. Later reads return the cached instance.
    /// </summary>
    public GuildBattleInGameDialog GuildBattleInGameDialog
    {
        get
        {
            if (this.m_guildBattleInGameDialog == null)
            {
                this.m_guildBattleInGameDialog = Object.Instantiate <GuildBattleInGameDialog>(this._guildBattleInGameDialog);
                this.m_guildBattleInGameDialog.transform.parent = base.transform.parent;
                this.m_guildBattleInGameDialog.transform.localPosition = Vector3.zero;
                this.m_guildBattleInGameDialog.transform.localScale = Vector3.one;
            }
            return this.m_guildBattleInGameDialog;
        }
    }

    /// <summary>
    /// Lazily built like GuildBattleInGameDialog, but parented under this component's own transform
    /// rather than its parent.
    /// </summary>
    public GuildWarfareInGameDialog GuildBattleWarfareDialog
    {
        get
        {
            if (this.m_guildWarfareInGameDialog == null)
            {
                this.m_guildWarfareInGameDialog = Object.Instantiate <GuildWarfareInGameDialog>(this._guildWarfareInGameDialog);
                this.m_guildWarfareInGameDialog.transform.parent = base.transform;
                this.m_guildWarfareInGameDialog.transform.localPosition = Vector3.zero;
                this.m_guildWarfareInGameDialog.transform.localScale = Vector3.one;
            }
            return this.m_guildWarfareInGameDialog;
        }
    }

    /// <summary>
    /// All texts and the three handlers are replaced by SetData on each call. The returned instance
    /// is shared with every other caller of this method.
    /// </summary>
    public NormalTwoButtonDialog CreateNormalTwoButtonDialog(string titleStr, string infoStr, string buttonStr1, string buttonStr2, System.Action onButton1, System.Action onButton2, System.Action onCancel = null)
    {
        if (this.m_normalTwoButtonDialog == null)
        {
            this.m_normalTwoButtonDialog = Object.Instantiate <NormalTwoButtonDialog>(this._normalTwoButtonDialog);
            this.m_normalTwoButtonDialog.transform.parent = base.transform.parent;
            this.m_normalTwoButtonDialog.transform.localPosition = Vector3.zero;
            this.m_normalTwoButtonDialog.transform.localScale = Vector3.one;
        }
        this.m_normalTwoButtonDialog.SetData(titleStr, infoStr, buttonStr1, buttonStr2, onButton1, onButton2, onCancel);
        return this.m_normalTwoButtonDialog;
    }

    /// <summary>
    /// setData always receives 0, -1f and true alongside the caller's texts. The handlers are added
    /// with +=, so on a reused dialog each call adds to the handlers from earlier calls instead of
    /// replacing them. A null callback adds nothing.
    /// </summary>
    public NormalDialog CreateNormalConfirmDialog(string title, string confirmButton, string info, string subInfo, System.Action confirmCallback = null, System.Action cancelCallback = null)
    {
        if (this.m_normalConfirmDialog == null)
        {
            this.m_normalConfirmDialog = Object.Instantiate <NormalDialog>(this.m_normalConfirmDialogPrefab);
            this.m_normalConfirmDialog.transform.parent = base.transform.parent;
            this.m_normalConfirmDialog.transform.localPosition = Vector3.zero;
            this.m_normalConfirmDialog.transform.localScale = Vector3.one;
        }
        this.m_normalConfirmDialog.setData(0, title, confirmButton, info, subInfo, -1f, true);
        this.m_normalConfirmDialog.OnConfirm += confirmCallback;
        this.m_normalConfirmDialog.OnCancel += cancelCallback;
        return this.m_normalConfirmDialog;
    }

    /// <summary>
    /// SetData runs only inside the creation branch. If m_itemListDialog already exists, including
    /// one built by the ItemTableID overload, this call shows nothing new.
    /// </summary>
    public void CreateItemListDialog(CostumeRewardInfo data)
    {
        if (this.m_itemListDialog == null)
        {
            this.m_itemListDialog = Object.Instantiate <ItemListDialog>(this._itemListDialog);
            this.m_itemListDialog.transform.parent = base.transform.parent;
            this.m_itemListDialog.transform.localPosition = Vector3.zero;
            this.m_itemListDialog.transform.localScale = Vector3.one;
            this.m_itemListDialog.SetData(data);
        }
    }

    /// <summary>
    /// Uses a separate prefab and field from CreateItemListDialog, with the same rule: the data is
    /// set only when the dialog is first created.
    /// </summary>
    public void CreateItemListVerticalDialog(CostumeRewardInfo data)
    {
        if (this.m_itemListVerticalScrollDialog == null)
        {
            this.m_itemListVerticalScrollDialog = Object.Instantiate <ItemListDialog>(this._itemListVerticalScrollDialog);
            this.m_itemListVerticalScrollDialog.transform.parent = base.transform.parent;
            this.m_itemListVerticalScrollDialog.transform.localPosition = Vector3.zero;
            this.m_itemListVerticalScrollDialog.transform.localScale = Vector3.one;
            this.m_itemListVerticalScrollDialog.SetData(data);
        }
    }

    /// <summary>
    /// Shares m_itemListDialog with the CostumeRewardInfo overload, but SetData runs on every call,
    /// and the instance is returned for further setup.
    /// </summary>
    public ItemListDialog CreateItemListDialog(ItemTableID[] itemList, StackItemTableID[] stackItemList)
    {
        if (this.m_itemListDialog == null)
        {
            this.m_itemListDialog = Object.Instantiate <ItemListDialog>(this._itemListDialog);
            this.m_itemListDialog.transform.parent = base.transform.parent;
            this.m_itemListDialog.transform.localPosition = Vector3.zero;
            this.m_itemListDialog.transform.localScale = Vector3.one;
        }
        this.m_itemListDialog.SetData(itemList, stackItemList);
        return this.m_itemListDialog;
    }

    public void CreateGuildShop(int tabIndex, System.Action closeEvent = null)
    {
    }

    /// <summary>
    /// zoneID is assigned as a field on every call rather than through a SetData call, so the popup
    /// reads the latest zone set here.
    /// </summary>
    public void CreateExplorationRaidPopupDialog(int zoneID)
    {
        if (this.m_explorationRaidPopupDialog == null)
        {
            this.m_explorationRaidPopupDialog = Object.Instantiate <ExplorationRaidPopupDialog>(this._explorationRaidPopupDialog);
            this.m_explorationRaidPopupDialog.transform.parent = base.transform;
            this.m_explorationRaidPopupDialog.transform.localPosition = Vector3.zero;
            this.m_explorationRaidPopupDialog.transform.localScale = Vector3.one;
        }
        this.m_explorationRaidPopupDialog.zoneID = zoneID;
    }

    /// <summary>
    /// Returns null without creating anything when the engine has no CombatHUDScene. The minimap is
    /// parented to that HUD scene rather than to this component, rotated 55 degrees about z and
    /// placed at a fixed offset. The parent, rotation and position are set only at creation, so
    /// later calls reuse the instance where it is.
    /// </summary>
    public ExplorationMiniMapDialog CreateExplorationMiniMapDialog(string textureName)
    {
        if (Assets.Script.Engine.Engine.Instance.UIContainer.CombatHUDScene == null)
        {
            return null;
        }
        if (this.m_explorationMiniMapDialog == null)
        {
            this.m_explorationMiniMapDialog = Object.Instantiate <ExplorationMiniMapDialog>(this._explorationMiniMapDialog);
            this.m_explorationMiniMapDialog.transform.parent = Assets.Script.Engine.Engine.Instance.UIContainer.CombatHUDScene.transform;
            this.m_explorationMiniMapDialog.transform.localRotation = Quaternion.Euler(0f, 0f, 55f);
            this.m_explorationMiniMapDialog.transform.localPosition = new Vector3(292f, -383f, 0f);
            this.m_explorationMiniMapDialog.transform.localScale = Vector3.one;
        }
        // The texture name is applied on every call, including when the dialog already existed.
        this.m_explorationMiniMapDialog.SetMapTextureName(textureName);
        return this.m_explorationMiniMapDialog;
    }

    /// <summary>
    /// Reused map dialog under this transform, with the texture name refreshed on each call before
    /// it is returned.
    /// </summary>
    public ExplorationMapDialog CreateExplorationMapDialog(string mapTextureName)
    {
        if (this.m_explorationMapDialog == null)
        {
            this.m_explorationMapDialog = Object.Instantiate <ExplorationMapDialog>(this._explorationMapDialog);
            this.m_explorationMapDialog.transform.parent = base.transform;
            this.m_explorationMapDialog.transform.localPosition = Vector3.zero;
            this.m_explorationMapDialog.transform.localScale = Vector3.one;
        }
        this.m_explorationMapDialog.SetMapTextureName(mapTextureName);
        return this.m_explorationMapDialog;
    }

    public ExplorationRewardDialog CreateExplorationRewardDialog()
    {
        if (this.m_explorationRewardDialog == null)
        {
            this.m_explorationRewardDialog = Object.Instantiate <ExplorationRewardDialog>(this._explorationRewardDialog);
            this.m_explorationRewardDialog.transform.parent = base.transform;
            this.m_explorationRewardDialog.transform.localPosition = Vector3.zero;
            this.m_explorationRewardDialog.transform.localScale = Vector3.one;
        }
        return this.m_explorationRewardDialog;
    }

    /// <summary>
    /// The guild warfare minimap is created from m_guildWarFareMiniMapDialogPrefab under this
    /// transform, unlike the exploration minimap, which is parented to the HUD. The texture name is
    /// refreshed on each call.
    /// </summary>
    public GuildWarFareMiniMapDialog CreateGuildWarFareMiniMapDialog(string mapTextureName)
    {
        if (this.m_guildWarFareMiniMapDialog == null)
        {
            this.m_guildWarFareMiniMapDialog = Object.Instantiate <GuildWarFareMiniMapDialog>(this.m_guildWarFareMiniMapDialogPrefab);
            this.m_guildWarFareMiniMapDialog.transform.parent = base.transform;
            this.m_guildWarFareMiniMapDialog.transform.localScale = Vector3.one;
            this.m_guildWarFareMiniMapDialog.transform.localPosition = Vector3.zero;
        }
        this.m_guildWarFareMiniMapDialog.SetMapTextureName(mapTextureName);
        return this.m_guildWarFareMiniMapDialog;
    }

    /// <summary>
    /// base.gameObject.transform is the same transform as base.transform, so this dialog is a child
    /// of this component. SetData always receives false as its second argument.
    /// </summary>
    public void CreateMagicChangeDialog(InventoryItem item)
    {
        if (this.m_magicChagneDialog == null)
        {
            this.m_magicChagneDialog = Object.Instantiate <MagicChangeDialog>(this._magicChangeDialog);
            this.m_magicChagneDialog.transform.parent = base.gameObject.transform;
            this.m_magicChagneDialog.transform.localScale = Vector3.one;
            this.m_magicChagneDialog.transform.localPosition = Vector3.zero;
        }
        this.m_magicChagneDialog.SetData(item, false);
    }

    /// <summary>
    /// IgnoreESCEvent is set only when the dialog is instantiated. The same object is reused
    /// afterwards, so the setting stays in force for later calls. Combat type, both revival
    /// handlers and the attacker text are refreshed every call.
    /// </summary>
    public RespawnDialog CreateRespawnDialog(CombatType combatType, System.Action confirmRevival, System.Action cancelRevival, string attackerinfo = null)
    {
        if (this.m_respawnDialog == null)
        {
            this.m_respawnDialog = Object.Instantiate <RespawnDialog>(this._respawnDialog);
            this.m_respawnDialog.transform.parent = base.transform;
            this.m_respawnDialog.transform.localScale = Vector3.one;
            this.m_respawnDialog.transform.localPosition = Vector3.zero;
            this.m_respawnDialog.IgnoreESCEvent = true;
        }
        this.m_respawnDialog.SetData(combatType, confirmRevival, cancelRevival, attackerinfo);
        return this.m_respawnDialog;
    }

    /// <summary>
    /// ForceDestroy is called on the cached dialog, but m_respawnDialog itself is not reassigned
    /// here.
    /// </summary>
    public void DestroyRespawnDialog()
    {
        if (this.m_respawnDialog != null)
        {
            this.m_respawnDialog.ForceDestroy();
        }
    }

    /// <summary>
    /// Relies on Unity's overloaded null comparison, so this also reads false after the auction
    /// object has been destroyed, not only after the field is cleared.
    /// </summary>
    public bool AuctionIsOpen
    {
        get
        {
            return this.m_auctionDialog != null;
        }
    }

    public void ForceDestroyAuction()
    {
        if (this.m_auctionDialog != null)
        {
            this.m_auctionDialog.ForceDestroy();
            this.m_auctionDialog = null;
        }
    }

    /// <summary>
    /// Swaps panel depths only when sour is below dest, which leaves sour with the higher depth of
    /// the two. For example, sour 10 and dest 20 become sour 20 and dest 10, while sour 30 and dest
    /// 20, or equal depths, are left unchanged. Either argument being null makes this a no-op.
    /// </summary>
    private void SwapModalDepth(ModalComponent sour, ModalComponent dest)
    {
        if ((sour == null) || (dest == null))
        {
            return;
        }
        int sourDepth = sour.Depth;
        int destDepth = dest.Depth;
        if (sourDepth < destDepth)
        {
            sour.SetDepthPanel(destDepth);
            dest.SetDepthPanel(sourDepth);
        }
    }

    public void CloseEventPopUp()
    {
        if (this.m_eventPopUp != null)
        {
            // Object.Destroy takes effect at the end of the frame, but the field is cleared now,
            // so a Create call in the same frame cannot pick up the dying popup.
            Object.Destroy(this.m_eventPopUp);
            this.m_eventPopUp = null;
        }
    }

    public void CloseEventNoticePopUp()
    {
        if (this.m_eventNoticePopUp != null)
        {
            Object.Destroy(this.m_eventNoticePopUp);
            this.m_eventNoticePopUp = null;
        }
    }

    /// <summary>
    /// Any withdrawal web view already open is closed first, so at most one is held in m_webView.
    /// OnCloseWebView is handed to CreateEventPopUp as its Action&lt;bool&gt;, so whenever the
    /// popup invokes it, the web view is closed too.
    /// </summary>
    public void ShowWithdrawalWebView()
    {
        this.OnCloseWebView(false);
        this.m_webView = Util.CreateWebView(Assets.Script.Engine.Engine.Instance.UIRoot, this.m_withrawalURL, Vector2.zero, new Vector2(0, 96), null);
        this.CreateEventPopUp(null, 96, new System.Action<bool>(this.OnCloseWebView), true, string.Empty);
    }

    /// <summary>
    /// The check argument is ignored. Returning early when m_webView is null makes repeated closes
    /// harmless, for example from the popup callback after ShowWithdrawalWebView has already closed
    /// the view.
    /// </summary>
    private void OnCloseWebView(bool check)
    {
        if (this.m_webView == null)
        {
            return;
        }
        this.m_webView.Close();
        this.m_webView = null;
    }

    public void ShowGachaInfoWebView()
    {
        // The URL is read from LocalFormulaTable on every call rather than cached, so a changed
        // table entry is picked up the next time the view opens.
        this.m_gachaInfoURL = LocalFormulaTable.Get(LocalFormulaDataTitle.ItemProbabilityInfoUrl).Described;
        this.OnCloseGachaInfoWebView(false);
        this.m_gachaInfoWebView = Util.CreateWebView(Assets.Script.Engine.Engine.Instance.UIRoot, this.m_gachaInfoURL, Vector2.zero, new Vector2(0, 96), null);
        this.CreateEventPopUp(null, 96, new System.Action<bool>(this.OnCloseGachaInfoWebView), true, string.Empty);
    }

    /// <summary>
    /// Same guard as OnCloseWebView, for the gacha info view. Clearing the field keeps a second
    /// call from closing the view twice.
    /// </summary>
    private void OnCloseGachaInfoWebView(bool check)
    {
        if (this.m_gachaInfoWebView == null)
        {
            return;
        }
        this.m_gachaInfoWebView.Close();
        this.m_gachaInfoWebView = null;
    }

    /// <summary>
    /// Returns whether the loader has a cached dialog for bundleType. For GuildMainDialog it also
    /// calls InitGuildAgitButton on the cached object, so this check refreshes that button. The
    /// cashedDialog test uses Unity's bool conversion, so a destroyed object skips the refresh but
    /// still returns true.
    /// </summary>
    public bool IsLoaded(UIBundleType bundleType)
    {
        GameObject cashedDialog = null;
        if (!this.m_bundleLoader.GetCashedDialog(bundleType, out cashedDialog))
        {
            return false;
        }
        if (cashedDialog && (bundleType == UIBundleType.GuildMainDialog))
        {
            cashedDialog.GetComponent <GuildMainDialog>().InitGuildAgitButton();
        }
        return true;
    }

    /// <summary>
    /// Returns null when the loader has nothing cached for bundleType. The T: Component constraint
    /// lets null stand in for default(T).
    /// </summary>
    public T GetLoadedDialog <T>(UIBundleType bundleType) where T: Component
    {
        T cashedDialog = default(T);
        if (!this.m_bundleLoader.GetCashedDialog <T>(bundleType, out cashedDialog))
        {
            return null;
        }
        return cashedDialog;
    }

    public void CreateInventoryDialog(System.Action <bool> onShow, System.Action onDispose)
    {
        // The handlers are assigned with =, so each call replaces the previous onShow and
        // onDispose rather than adding to them.
        this.m_bundleLoader.OnLoadFromAssetBundle <InventoryDialog>(UIBundleType.InventoryDialog, delegate (InventoryDialog dialog) {
            dialog.dialogShow = onShow;
            dialog.OnDispose = onDispose;
        });
    }

    public void CreatePetInventoryDialog(System.Action onDispose)
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <PetInventoryDialog>(UIBundleType.PetInventoryDialog, delegate (PetInventoryDialog dialog) {
            dialog.OnDispose = onDispose;
        });
    }

    public void CreatePetEvolveDialog(InventoryItem item)
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <PetEvolveDialog>(UIBundleType.PetEvolveDialog, delegate (PetEvolveDialog dialog) {
            dialog.SetData(item);
        });
    }

    public void CreatePetBuyResultDialog(InventoryItem item, int shopID, int price, System.Action<int> retryCallback)
    {
        // SetData runs before SetRetryPurchase, so the item is in place when the retry shop ID,
        // price and callback are set.
        this.m_bundleLoader.OnLoadFromAssetBundle <PetBuyResultDialog>(UIBundleType.PetBuyResultDialog, delegate (PetBuyResultDialog dialog) {
            dialog.SetData(item);
            dialog.SetRetryPurchase(shopID, price, retryCallback);
        });
    }

    public void CreatePetEvolveResultDialog(InventoryItem prevItem, InventoryItem item)
    {
        this.m_bundleLoader.OnLoadFromAssetBundle <PetEvolveResultDialog>(UIBundleType.PetEvolveResultDialog, delegate (PetEvolveResultDialog dialog) {
            dialog.SetData(prevItem, item);
        });
    }

    public void CreateItemUpgradeDialog(InventoryItem itemData, System.Action OnUpgrade = null)
    {
        // The bundle is loaded as a generic DialogComponent and the upgrade component is looked up
        // on the same object. If that component is missing, the target slot is skipped and no
        // error is raised.
        this.m_bundleLoader.OnLoadFromAssetBundle <DialogComponent>(UIBundleType.ItemUpgradeDialog, delegate (DialogComponent dialog) {
            ItemUpgradeDialog upgradeDialog = dialog.GetComponent <ItemUpgradeDialog>();
            if (upgradeDialog != null)
            {
                upgradeDialog.SetTargetSlot(itemData, OnUpgrade);
            }
        });
    }

    public void CreateItemUpgradeSuccessDialog(InventoryItem oldItem, InventoryItem newItem, System.Action upGrade)
    {
        // SetData runs before OnUpgrade is replaced with upGrade. Assignment with = discards any
        // handler from an earlier call.
        this.m_bundleLoader.OnLoadFromAssetBundle <ItemUpgradeSuccessDialog>(UIBundleType.ItemUpgradeSuccessDialog, delegate (ItemUpgradeSuccessDialog dialog) {
            dialog.SetData(oldItem, newItem);
            dialog.OnUpgrade = upGrade;
        });
    }

    public void CreateItemSocketDialog(InventoryItem item, bool bRefresh = false)
    {
        // Same lookup pattern as CreateItemUpgradeDialog. bRefresh defaults to false and is passed
        // straight to SetData along with the item.
        this.m_bundleLoader.OnLoadFromAssetBundle <DialogComponent>(UIBundleType.ItemSocketDialog, delegate (DialogComponent dialog) {
            ItemSocketDialog socketDialog = dialog.GetComponent <ItemSocketDialog>();
            if (socketDialog != null)
            {
                socketDialog.SetData(item, bRefresh);
            }
        });
    }
}
