/*
 * Shows one sealed book's sockets and the player's seal stone materials, and lets the owner equip,
 * remove or change socket stones through server requests. One SetData overload opens the player's
 * own book by table ID and builds the material list. The other shows a given SealedBookInfo with
 * inactive socket buttons. Clicking a material selects it and marks empty sockets as equip
 * targets, and clicking such a socket asks for confirmation and then sends an append request. Each
 * successful server reply goes through UpdateAllDatas, which applies the update packet, reloads
 * the book, rebuilds materials and sockets, clears the selection and calls the owner's callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;
using Option = Assets.Script.Engine.Option;
using Assets.Script.Common;

public class SealedBookSocketDialog : MaterialScrollView
{
	/// <summary>
	/// Cloned once per socket slot by CreateSocketRenderer; the clones are kept in m_socketList and
	/// reused on later refreshes.
	/// </summary>
	public SealedBookSocketRenderer	m_socketRendererPrefab;
	public UITextureLoaderFromAssetBundle m_sealedBookTexture;

	public UILabel m_titleLabel;
	public UILabel m_sealedBookNameLabel;
	public UILabel m_selaedBookInfoLabel;
	public UILabel m_materialListTitle;
	public UILabel m_emptyMaterialListLabel;

	public UILabel m_removeAllStonesLabel;
	public UIButton m_removeAllButton;
	public UILabel m_removeAllButtonLabel;

	public UIButton m_helpButton;
	public UIButton m_closeButton;

	public UIGrid	m_socketListGrid;


	SealedBookTableInfo m_sealedBookTableInfo = null;
	/// <summary>
	/// The shown player's copy of the book; when null, sockets fall back to the table's socket
	/// types and are drawn empty.
	/// </summary>
	SealedBookInfo m_playerSealedBookInfo = null;
	
	/// <summary>
	/// Entry i draws socket i; the list only grows, because refreshes reuse existing renderers.
	/// </summary>
	List<SealedBookSocketRenderer> m_socketList = new List<SealedBookSocketRenderer>();

	/// <summary>
	/// Supplied by the own-book SetData and called after every successful server update.
	/// </summary>
	System.Action m_onUpdateState = null;

	/// <summary>
	/// True only in the own-book path; each socket renderer receives it and enables its equip
	/// button and shows its remove/change button only when it is true.
	/// </summary>
	bool m_isMine = false;

	/// <summary>
	/// The material chosen for equipping, or Invalid for none; OnClickMaterialRenderer toggles it
	/// and UpdateAllDatas resets it.
	/// </summary>
	StackItemTableID m_selectedStackItemTableID = StackItemTableID.Invalid;

	/// <summary>
	/// Opens the player's own book. The labels are set before the table lookup, so they are filled
	/// even when the lookup fails and the method returns early. The player's entry is found before
	/// the materials and sockets are built, because both read it.
	/// </summary>
	public void SetData(int sealedBookTableID, System.Action onUpdateState)
	{
		m_isMine = true;

		m_onUpdateState = onUpdateState;

		SetLabels();

		m_sealedBookTableInfo = MissionTable.GetSealedBookTableInfo(sealedBookTableID);
		if (m_sealedBookTableInfo == null)
			return;

		SetPlayerSealedBookInfo();

		SetMaterialList();
		RefreshAllDatas();
	}

	/// <summary>
	/// Shows a given book with socket buttons inactive. Only the title label is set, and no
	/// material list is built. sealedBookInfo is dereferenced directly, so it must not be null.
	/// </summary>
	public void SetData(SealedBookInfo sealedBookInfo)
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookTitle);
		
		m_isMine = false;

		m_playerSealedBookInfo = sealedBookInfo;

		m_sealedBookTableInfo = MissionTable.GetSealedBookTableInfo(sealedBookInfo.SealedBookID);
		
		if (m_sealedBookTableInfo == null)
			return;

		RefreshAllDatas();
	}

	void SetLabels()
	{
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookTitle);
		m_removeAllStonesLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookRemoveAllStone);
		m_removeAllButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookRemoveAllStoneButton);
		m_materialListTitle.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookUnsealed) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.SelectNeededMaterial);
		m_emptyMaterialListLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookEmptyStoneList);
	}

	/// <summary>
	/// Shared by both SetData paths and by UpdateAllDatas: the effect label and texture first, then
	/// the sockets.
	/// </summary>
	void RefreshAllDatas()
	{
		SetSealedBookEffectLabel();
		SetSocketList();
	}

	/// <summary>
	/// Scans every book the player owns for the shown ID; if several match, the last one wins, and
	/// if none match the field keeps its previous value.
	/// </summary>
	void SetPlayerSealedBookInfo()
	{
		SealedBookInfo[] playerSealedBookInfos = Engine.Instance.PlayerInfo.SealedBookInfos;
		for(int i =0; i < playerSealedBookInfos.Length; ++i)
		{
			if(playerSealedBookInfos[i].SealedBookID == m_sealedBookTableInfo.ID)
				m_playerSealedBookInfo = playerSealedBookInfos[i];
		}
	}

	/// <summary>
	/// Writes the name, then the filled-socket count against the table's socket count and the
	/// unseal option text into the info label. It then picks the texture: the unseal image when
	/// unsealed, otherwise the equip image if at least one socket is filled, otherwise the normal
	/// image. If no option is found for UnsealUniqueID, it stops after the name and leaves the info
	/// label and texture unchanged.
	/// </summary>
	void SetSealedBookEffectLabel()
	{
		m_sealedBookNameLabel.text = m_sealedBookTableInfo.Name;

		int socketCount = m_sealedBookTableInfo.SocketCount;
		int currentSocketCount = (m_playerSealedBookInfo!=null) ? SealedBookDialog.GetEquipedSocketCount(m_playerSealedBookInfo) : 0;

		Option.OptionTableInfo unSealeOptionInfo = Option.OptionTable.GetInfo(new Option.OptionTableID( Option.OptionTableID.OptionCat.Item, m_sealedBookTableInfo.UnsealUniqueID));

		if(unSealeOptionInfo == null)
			return;

		bool isUnsealed = false;

		if(m_playerSealedBookInfo != null)
			isUnsealed = SealedBookDialog.IsUnsealed(m_playerSealedBookInfo);

		bool isEquiped = false;

		if(m_playerSealedBookInfo != null)
			isEquiped = (SealedBookDialog.GetEquipedSocketCount(m_playerSealedBookInfo) > 0);

		// NGUI colour markup: when unsealed, "[-]" closes the colour opened at the start of the
		// label and the next tag switches the option text to another colour; otherwise the text
		// keeps the label's leading colour.
		string unbsealOptionValue = isUnsealed ? "[-][FFA012FF]" : string.Empty;

		// GetDesc and GetValue take 1-based indexes, hence i+1. Entries are joined with ", " and
		// nothing follows the last one; for example, three values give "d1v1, d2v2, d3v3".
		for(int i =0; i < unSealeOptionInfo.OptionValues.Length; ++i)
		{
			unbsealOptionValue += unSealeOptionInfo.GetDesc(i+1, false) + unSealeOptionInfo.GetValue(i+1, false);

			if(i+1 < unSealeOptionInfo.OptionValues.Length)
				unbsealOptionValue += ", ";
		}

		m_selaedBookInfoLabel.text = "[617399FF]" + UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookInfoFormat,  currentSocketCount, socketCount, unbsealOptionValue);
		
		if(isUnsealed)
		{
			m_sealedBookTexture.SetTextureName(m_sealedBookTableInfo.Image_Unseal);
		}
		else
		{
			m_sealedBookTexture.SetTextureName( isEquiped ? 
			                                   m_sealedBookTableInfo.Image_Equip :
			                                   m_sealedBookTableInfo.Image_Normal );
		}
	}
	
	/// <summary>
	/// Renderers are reused by index and created only when i reaches the list's size, so the pool
	/// grows to SocketCount. With no player info, every socket shows its table type and no stone.
	/// Otherwise the player's socket type and stone are used, and the animation-finished hook is
	/// wired to re-lay out the grid.
	/// </summary>
	void SetSocketList()
	{
		bool isEquipedStone = false;

		for(int i = 0; i < m_sealedBookTableInfo.SocketCount; ++i)
		{
			SealedBookSocketRenderer socketRenderer = (i < m_socketList.Count) ? m_socketList[i] : CreateSocketRenderer(i) ;
			
			if(m_playerSealedBookInfo == null)
			{
				socketRenderer.SetData(i,
				                       m_sealedBookTableInfo.SocketTypes[i],
				                       StackItemTableID.Invalid,
				                       m_isMine,
				                       OnClickChangeSocketButton,
				                       OnClickEquipStoneButton, 
				                       OnClickRemoveSocketButton);
			}
			else
			{
				int socketType = m_playerSealedBookInfo.SealedBookSocketType[i];
				
				socketRenderer.SetData(i,
				                       socketType,
				                       m_playerSealedBookInfo.SealedBookStones[i],
				                       m_isMine,
				                       OnClickChangeSocketButton,
				                       OnClickEquipStoneButton, 
				                       OnClickRemoveSocketButton);
				
				socketRenderer.m_onFinishedAnimationEvent = OnRepositionGrid;

				if(m_playerSealedBookInfo.SealedBookStones[i] != StackItemTableID.Invalid)
					isEquipedStone = true;
			}
		}

		// Runs after every renderer is set, so newly created children are laid out too.
		OnRepositionGrid();

		// The remove-all button is enabled only when at least one socket holds a stone.
		if(m_removeAllButton != null)
			m_removeAllButton.isEnabled = isEquipedStone;
	}

	void OnRepositionGrid()
	{	
		m_socketListGrid.Reposition();
	}

	/// <summary>
	/// Parents the clone under the grid and resets its local position and scale, so the grid's
	/// Reposition decides where it sits. It is only called when index equals the list count, so the
	/// Add keeps list index and socket index aligned.
	/// </summary>
	SealedBookSocketRenderer CreateSocketRenderer(int index)
	{
		SealedBookSocketRenderer renderer = GameObject.Instantiate(this.m_socketRendererPrefab) as SealedBookSocketRenderer;
		renderer.transform.parent = m_socketListGrid.transform;
		renderer.transform.localPosition = Vector3.zero;
		renderer.transform.localScale = Vector3.one;
		renderer.name = "Socket" + index;
		m_socketList.Add(renderer);
		return renderer;
	}

	/// <summary>
	/// Switches only Empty and EquipPossibility into each other; sockets in Equip stay as they are,
	/// so a selected material marks just the empty sockets.
	/// </summary>
	void SetPossibleSocketSlot(bool isActive)
	{	
		for(int i =0; i < m_socketList.Count; ++i)
		{
			if(isActive)
			{
				if(m_socketList[i].CurrentState == SealedBookSocketRenderer.State.Empty)
					m_socketList[i].SetRendererState( SealedBookSocketRenderer.State.EquipPossibility );
			}
			else
			{
				if(m_socketList[i].CurrentState == SealedBookSocketRenderer.State.EquipPossibility)
					m_socketList[i].SetRendererState( SealedBookSocketRenderer.State.Empty );
			}
		}
	}

	/// <summary>
	/// Compares the stone's item type with the type mapped from the socket type. The player's
	/// socket type is used when the player has the book, and the table's type otherwise. An unknown
	/// stone ID gives false. The result only chooses which notice the equip confirmation shows.
	/// </summary>
	bool IsSameSocketTypeWithInfo(int socketIndex, StackItemTableID selectedStackItemId)
	{
		StackItemInfo targetInfo = StackItemTable.GetInfo(selectedStackItemId);
		
		if(targetInfo == null)
			return false;
		
		int socketType = m_playerSealedBookInfo == null ? m_sealedBookTableInfo.SocketTypes[socketIndex] :  m_playerSealedBookInfo.SealedBookSocketType[socketIndex];
		StackItemType stackItemType = UIUnitConverter.GetStackItemTypeBySocketIndex(socketType);
		return (targetInfo.StackItemType == stackItemType);
	}


	#region Click Events
	
	/// <summary>
	/// The gem price comes from FormulaTable. The balance is checked only when the player confirms;
	/// on a shortfall the not-enough-gems dialog opens and no request is sent.
	/// </summary>
	void OnClickChangeSocketButton(int socketIndex)
	{
		int needGem = FormulaTable.Get(FormulaDataTitle.SealStoneSocket_Change_Gem).Value;

		Engine.Instance.UIContainer.CreateGoodsDialog(
			0,
			UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookChangeSocket), 
			UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
			UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookChangeSocketNotice),
			Util.GetCurrencyFormat(needGem, false),
			PurchaseType.Gem,
			delegate()
		{	
				if(needGem > Engine.Instance.InventoryManager.CurrentGem.RawValue)
				{
					Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gem, needGem);
					return;
				}

				RequestChangeSocketType(socketIndex);


			},
			null
			);
	}
	
	/// <summary>
	/// On success, the player model takes the socket type returned by the server and all data is
	/// refreshed. The change animation is started after UpdateAllDatas, so it plays on a renderer
	/// already set to the new type. A failed reply changes nothing here.
	/// </summary>
	void RequestChangeSocketType(int socketIdx)
	{
		SealedBookSocketChangeRequestPacket requestPacket = new SealedBookSocketChangeRequestPacket();
		requestPacket.TargetBookID = m_sealedBookTableInfo.ID;
		requestPacket.TargetPos = (byte)socketIdx;
		
		PacketBoomerangForGameServer<SealedBookSocketChangeRequestPacket, SealedBookSocketChangeConfirmPacket> packetBoomerang =new PacketBoomerangForGameServer<SealedBookSocketChangeRequestPacket, SealedBookSocketChangeConfirmPacket>(requestPacket);
		
		StartCoroutine (packetBoomerang.Go (this, 
		                                    delegate(SealedBookSocketChangeConfirmPacket p) {
			
			if (p.IsSuccess) 
			{
				Engine.Instance.Player.SealedBookSocketTypeChange(m_sealedBookTableInfo.ID, socketIdx, p.ResultSocketType);
				UpdateAllDatas(p._ClientUpdater);
				m_socketList[socketIdx].SetChangeAnimation();
			}
			        }, 
		                                    true, 
		                                    null, 
		                                    false
		                                    ));
		
	}

	
	/// <summary>
	/// Called from a socket's equip button, which only fires in EquipPossibility. With no selection
	/// it just clears the markers. Otherwise both branches confirm and send the same request and
	/// differ only in the notice text. Cancelling passes the current selection to
	/// OnClickMaterialRenderer, which, because the ID is equal, deselects it and clears the
	/// markers.
	/// </summary>
	void OnClickEquipStoneButton(int socketIndex)
	{
		if(m_selectedStackItemTableID == StackItemTableID.Invalid)
		{
			SetPossibleSocketSlot(false);
			return;
		}

		if(IsSameSocketTypeWithInfo(socketIndex, m_selectedStackItemTableID))
		{			
			Engine.Instance.UIContainer.CreateDialog(0, 
			                                         UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
			                                         UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
			                                         UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookEquipSocketNotice2),
			                                         delegate(){
															RequestEquipSocketPacket(socketIndex);
													   }, 
			                                         delegate(){
															OnClickMaterialRenderer(m_selectedStackItemTableID);
													   });
		}
		else
		{
			Engine.Instance.UIContainer.CreateDialog(0, 
			                                         UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
			                                         UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
			                                         UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookEquipSocketNotice),
			                                         delegate(){
															RequestEquipSocketPacket(socketIndex);
													   }, 
			                                         delegate(){
															OnClickMaterialRenderer(m_selectedStackItemTableID);
													   });
		}
	}
	
	
	void RequestEquipSocketPacket(int socketIdx)
	{		
		// The stone sent is whatever is selected at this moment; the reply handler reads the same
		// field again.
		SealedBookStoneAppendRequestPacket requestPacket = new SealedBookStoneAppendRequestPacket();
		requestPacket.TargetBookID = m_sealedBookTableInfo.ID;
		requestPacket.AppendPos = (byte)socketIdx;
		requestPacket.StackItemTableID = m_selectedStackItemTableID;

		PacketBoomerangForGameServer<SealedBookStoneAppendRequestPacket, SealedBookStoneAppendConfirmPacket> packetBoomerang = new PacketBoomerangForGameServer<SealedBookStoneAppendRequestPacket, SealedBookStoneAppendConfirmPacket>(requestPacket);
		
		StartCoroutine (packetBoomerang.Go (this, delegate(SealedBookStoneAppendConfirmPacket p) {
			
			if (p.IsSuccess) 
			{
				// Runs before UpdateAllDatas, which resets m_selectedStackItemTableID, so these
				// lines still see the equipped stone.
				Engine.Instance.Player.SealedBookStoneAppend(m_sealedBookTableInfo.ID, socketIdx, m_selectedStackItemTableID);

				int count = 0;

				StackInventoryItem targetItem = Engine.Instance.InventoryManager.GetStackInventoryItem(m_selectedStackItemTableID);
				if(targetItem != null)
				{
					// New stack size after one stone is used: 5 in inventory gives 4; if the item
					// is not found, the size is set to 0.
					count = targetItem.Count - 1;
				}

				Engine.Instance.InventoryManager.RefreshStackItem(m_selectedStackItemTableID, count, 0, false);
				
				UpdateAllDatas(p._ClientUpdater);
				
				// The selection is already Invalid here, so OnClickMaterialRenderer(Invalid)
				// matches it and runs the deselect branch.
				OnClickMaterialRenderer(m_selectedStackItemTableID);
				m_socketList[socketIdx].SetEquipAnimation();
			}
			        }, true, null, false));	
	}	
	
	/// <summary>
	/// If the book is unsealed, an extra warning comes first; both paths pass a one-element
	/// position array to RemoveStone.
	/// </summary>
	void OnClickRemoveSocketButton(int socketIndex)
	{
		if(SealedBookDialog.IsUnsealed(m_playerSealedBookInfo))
		{
			Engine.Instance.UIContainer.CreateDialog(0, 
			                                         UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
			                                         UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
			                                         UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookUnsealRemoveNoti),
			                                         delegate(){ 
				                                    		RemoveStone(new byte[1]{(byte)socketIndex} ); 
				                                    },
			                                         null);
		}
		else
		{
			RemoveStone(new byte[1]{(byte)socketIndex} );
		}
	}

	/// <summary>
	/// Collects every filled position: stones in sockets 0 and 2 give {0, 2}. An empty result still
	/// opens the cost dialog with a price of 0.
	/// </summary>
	void RemoveAllStones()
	{	
		List<byte> targetSockets = new List<byte>();

		for(int i =0; i < m_playerSealedBookInfo.SealedBookStones.Length; ++i)
		{
			if(m_playerSealedBookInfo.SealedBookStones[i] != StackItemTableID.Invalid)
				targetSockets.Add( (byte)i );
		}

		RemoveStone(targetSockets.ToArray());
	}
	
	/// <summary>
	/// The gold price is the sum of RemoveGold for each stone at the given positions: stones
	/// costing 100 and 250 give 350. Gold is checked only when the player confirms.
	/// </summary>
	void RemoveStone(byte[] targetPoss)
	{
		int needCost = 0;

		for(int i =0; i < targetPoss.Length; ++i)
		{
			byte targtPos = targetPoss[i];
			needCost += StackItemTable.GetInfo(m_playerSealedBookInfo.SealedBookStones[targtPos]).RemoveGold;
		}

		Engine.Instance.UIContainer.CreateGoodsDialog(
			0,
			UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookRemoveStone), 
			UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
			UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookRemoveNoti),
			Util.GetCurrencyFormat(needCost, false),
			PurchaseType.Gold,
			delegate()
		{	
			if(needCost > Engine.Instance.InventoryManager.CurrentGold.RawValue)
			{
				Engine.Instance.UIContainer.CreateNotEnoughGoodsDialog(0, PurchaseType.Gold, needCost);
				return;
			}
			
			RequestRemovePacket(targetPoss);
			
			
		},
			null
			);
	}

	/// <summary>
	/// On success, each removed stone is returned to inventory. An existing stack grows by one and
	/// keeps its remaining seconds; a missing stack is set to 1 with 0 seconds. The stone IDs are
	/// read from m_playerSealedBookInfo before the player model is told about the removal and
	/// before UpdateAllDatas reloads that info.
	/// </summary>
	void RequestRemovePacket(byte[] targetPoss)
	{
		SealedBookStoneRemoveRequestPacket requestPacket = new SealedBookStoneRemoveRequestPacket()
		{ 
			TargetBookID = m_sealedBookTableInfo.ID,
			RemovePoss = targetPoss
		};

		PacketBoomerangForGameServer<SealedBookStoneRemoveRequestPacket, SealedBookStoneRemoveConfirmPacket> packetBoomerang = new PacketBoomerangForGameServer<SealedBookStoneRemoveRequestPacket, SealedBookStoneRemoveConfirmPacket>(requestPacket);
		
		StartCoroutine (packetBoomerang.Go (this, delegate(SealedBookStoneRemoveConfirmPacket p) {
			
			if (p.IsSuccess) 
			{
				List<int> removedSocketList = new List<int>();

				for(int i =0; i < targetPoss.Length; ++i)
				{
					byte targetPos = targetPoss[i];
					StackItemTableID targetStackItem = m_playerSealedBookInfo.SealedBookStones[targetPos];

					int count = 1; int remainSec = 0;

					StackInventoryItem targetItem = Engine.Instance.InventoryManager.GetStackInventoryItem(targetStackItem);
					if(targetItem != null)
					{
						count = targetItem.Count + 1;
						remainSec = targetItem.RemainSec;
					}

					Engine.Instance.InventoryManager.RefreshStackItem(targetStackItem, count, remainSec, false);

					removedSocketList.Add((int)targetPos);
				}

				Engine.Instance.Player.SealedBookStoneRemove(m_sealedBookTableInfo.ID, removedSocketList.ToArray());

				UpdateAllDatas(p._ClientUpdater);
			}
			        }, true, null, false));	
	}
	
	#endregion
	
	/// <summary>
	/// The server packet is applied first, so the player info and inventory reloaded next reflect
	/// the reply. Materials and sockets are then rebuilt, the markers and selection are cleared,
	/// and the owner's callback runs last.
	/// </summary>
	void UpdateAllDatas(ClientUpdaterNotifyPacket packet)
	{
		ClientDataUpdater.ClientDataUpdate(packet);
		SetPlayerSealedBookInfo();
		SetMaterialList();
		RefreshAllDatas();
		SetPossibleSocketSlot(false);
		m_selectedStackItemTableID = StackItemTableID.Invalid;
		
		if(m_onUpdateState != null)
			m_onUpdateState();
	}
	
	void SetMaterialList()
	{
		// The material list is taken from the inventory's seal-stone category.
		List<StackInventoryItem> sealStoneList = Engine.Instance.InventoryManager.ExtractStackItems(StackItemCategory.SealStone, true);
		setInventoryData(sealStoneList.ToArray());
		// The empty-list label shows when the extraction returns no items.
		m_emptyMaterialListLabel.gameObject.SetActive( sealStoneList.Count <= 0 );
	}
	
	/// <summary>
	/// Destroys the old renderers and detaches the grid's children before rebuilding. One renderer
	/// is made for each item that has not expired, and its click goes to OnClickMaterialRenderer.
	/// The renderers are sorted afterwards.
	/// </summary>
	public override void setInventoryData (StackInventoryItem [] _arguments)
	{
		DestroyRenderer ();
		
		_scrollViewGrid.transform.DetachChildren ();	
		
		for (int idx = 0; idx < _arguments.Length; idx++) 
		{
			if(_arguments[idx].IsExpired())
				continue;
			
			MaterialItemRenderer itemRenderer = RendererInstantiate (idx);
			
			itemRenderer.setData(_arguments[idx], OnClickMaterialRenderer, true, true);
		}
		
		OnSortRenderer ();
	}

	#region Material Click Event

	/// <summary>
	/// Clicking the selected material again deselects it and clears the markers. Clicking a
	/// different one selects it and marks the empty sockets. Only the clicked material's renderer
	/// has its selected look updated.
	/// </summary>
	void OnClickMaterialRenderer(StackItemTableID tableID)
	{
		if(m_selectedStackItemTableID == tableID)
		{
			m_selectedStackItemTableID = StackItemTableID.Invalid;
			SetPossibleSocketSlot(false);
			SetMaterialClickState(false, tableID);
		}
		else
		{
			m_selectedStackItemTableID = tableID;
			SetPossibleSocketSlot(true);
			SetMaterialClickState(true, tableID);
		}
	}

	/// <summary>
	/// Does nothing when no renderer shows the given ID.
	/// </summary>
	void SetMaterialClickState(bool isActive, StackItemTableID tableId)
	{
		MaterialItemRenderer targetRenderer = FindInventoryMaterialItemRenderer(tableId);
		
		if(targetRenderer == null)
			return;

		targetRenderer.SetSelected(isActive);
	}
	#endregion

	#region Common UI Event

	/// <summary>
	/// Dispatches on the clicked object. Remove-all warns first when the book is unsealed, the same
	/// way a single removal does.
	/// </summary>
	public void OnClickButton(GameObject target)
	{
		if(target == this.m_closeButton.gameObject)
		{
			FadeOutEffect();
		}		
		else if(target == this.m_helpButton.gameObject)
		{
			Engine.Instance.UIContainer.CreateHelpDialog(HelpType.Help_SealedBook, SubHelpType.Help_SealedBook_2);
		}
		else if(target == this.m_removeAllButton.gameObject)
		{
			if(SealedBookDialog.IsUnsealed(m_playerSealedBookInfo))
			{
				Engine.Instance.UIContainer.CreateDialog(0, 
				                                         UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
				                                         UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
				                                         UIStringDatas.GetStringData(UIStringDatas.StringData.SealedBookUnsealRemoveNoti),
				                                         delegate(){ 
					RemoveAllStones(); 
				},
				                                         null);

			}
			else
			{
				RemoveAllStones();
			}
		}
	}

	/// <summary>
	/// Fades alpha to 0 over 0.05 seconds; when the tween finishes it calls Dispose by name on this
	/// object, so the string must match that method's name.
	/// </summary>
	void FadeOutEffect()
	{
		TweenAlpha tween = TweenAlpha.Begin(this.gameObject, 0.05f, 0f);	
		
		tween.eventReceiver = this.gameObject;
		tween.callWhenFinished = "Dispose";
		tween.method = UITweener.Method.EaseOut;
	}

	void Dispose()
	{	
		GameObject.Destroy(this.gameObject);
	}
	#endregion
}
