/*
 * Displays an obtained item or reward in a completion dialog that loads its icon texture from an
 * asset bundle. The SetData overloads cover gacha results, package items and reward entries; each
 * one sets the title, name, count and icon and records the callbacks. OnButtonClick later runs
 * those callbacks and fades the dialog out. Package names come straight from the package table,
 * and guild contribution boxes draw their icon and name from the guild reward table.
 */
using UnityEngine;
using System;
using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Common;

public class ItemRewardCompleteTextureDialog : DialogComponent
{
	public UILabel		m_titleLabel;
	public UILabel		m_confirmButtonLabel;
	public UILabel		m_itemRewardLabel;
	public UILabel		m_valueLabel;
	public UITextureLoaderFromAssetBundle		m_normalSprite;
	public UIButton		m_confirmButton;

	public InventoryRenderer	m_inventoryRendererPrefeb;

	/// <summary>
	/// Built once by CreateRenderer and reused by later gacha results.
	/// </summary>
	private InventoryRenderer	m_inventoryRenderer;
	private Action<GachaResult>	m_onComplete;
	private GachaResult			m_gachaResult;
	private Action				m_onConfirm;

	protected override void Start()
	{
		base.Start();

		m_confirmButtonLabel.text	= UIStringDatas.GetStringData( UIStringDatas.StringData.Confirm );
	}

	public void SetData( GetItemCause type, GachaResult item, Action<GachaResult> onComplete )
	{
		// A Buy cause gets the "UI_Click" sound and every other cause gets "UI_Shop_Button".
		m_confirmButton.gameObject.GetComponent<FactorialUIPlaySound>().m_audioID = ( ( int )type == ( int )GetItemCause.Buy ) ? "UI_Click" : "UI_Shop_Button";

		//Titleラベルの設定
		string title = GetItemCauseToTitle( type );
		if( m_titleLabel != null )
		{
			m_titleLabel.text = title;
		}

		//内部に各情報画像を入れるので
		CreateRenderer();

		GachaData rendererData = UIUnitConverter.ItemInfoToGachaRendererData( item );
		// Converted gacha data is used for every draw type except Stack_Item, which is rendered
		// below from a StackInventoryItem.
		if( item.GachaType != GachaType.Stack_Item )
		{
			m_inventoryRenderer.setData( rendererData );
		}

		m_gachaResult = item;
		m_onComplete = onComplete;

		//獲得数の設定
		if( item.StackCount != 0 )
		{
			// For example, 2000 becomes "2,000" followed by the localized count suffix; a zero
			// count leaves the label untouched.
			m_valueLabel.text = item.StackCount.ToString("##,###") + UIStringDatas.GetStringData( UIStringDatas.StringData.ItemGetCount );
		}

		//ガチャ結果取得アイテム名
		if (item.GachaType == GachaType.Stack_Item)
		{
			StackInventoryItem data = new StackInventoryItem();
			// The stack item table ID comes from item.Value, and the count comes from StackCount.
			data.StackItemTableID = new StackItemTableID( item.Value );
			data.Count = item.StackCount;

			m_inventoryRenderer.setData( data, null );
		}

		// The name is looked up in the stack item table by item.Value only for stack draws; other
		// draw types leave the name empty.
		m_itemRewardLabel.text = ( item.GachaType == GachaType.Stack_Item || item.GachaType == GachaType.Stack_Guaranteed_Item )
			? StackItemTable.GetInfo(new StackItemTableID( item.Value )).Name
			: string.Empty;
		// Clears any confirm callback stored by a previous SetData call.
		m_onConfirm = null;
	}

	public void SetData( GetItemCause type, int packageItemID )
	{
		//Titleラベルの設定
		string title = GetItemCauseToTitle( type );
		if( m_titleLabel != null )
		{
			m_titleLabel.text = title;
		}

		PackageItemInfo itemInfo = PackageItemTable.Get( packageItemID );

		// Uses the plain table name with the acquire notice appended. The icon object is not
		// activated here, so its visibility depends on its existing state.
		m_itemRewardLabel.text = itemInfo.Name + UIStringDatas.GetStringData( UIStringDatas.StringData.AcquireItemNotice );

		m_normalSprite.SetTextureName( itemInfo.IconURL );

		m_onConfirm = null;
	}

	public void SetData( GetItemCause type, int packageItemID, Action onConfirm )
	{
		//Titleラベルの設定
		string title = GetItemCauseToTitle( type );
		if( m_titleLabel != null )
		{
			m_titleLabel.text = title;
		}

		PackageItemInfo itemInfo = PackageItemTable.Get( packageItemID );

		m_itemRewardLabel.text = itemInfo.Name + UIStringDatas.GetStringData( UIStringDatas.StringData.AcquireItemNotice );

		m_normalSprite.SetTextureName( itemInfo.IconURL );

		// OnButtonClick invokes this callback after any completion callback.
		m_onConfirm = onConfirm;
	}

	private string GetItemCauseToTitle( GetItemCause type )
	{
		string title = string.Empty;

		// DissassemblePet and any other cause not listed here fall to the default case and get an
		// empty title.
		switch( type )
		{
		case GetItemCause.Buy:
			title = UIStringDatas.GetStringData( UIStringDatas.StringData.BuyItemFinished );
			break;
		case GetItemCause.Dissassemble:
			title = UIStringDatas.GetStringData( UIStringDatas.StringData.SuccessDissassemble );
			break;
		case GetItemCause.UpgradeSuccess:
			title = UIStringDatas.GetStringData( UIStringDatas.StringData.UpgradeSuccess );
			break;
		case GetItemCause.Reward:
			title = UIStringDatas.GetStringData( UIStringDatas.StringData.CompletedAllStarRewards );
			break;
		case GetItemCause.RuneUpgrade:
			title = UIStringDatas.GetStringData( UIStringDatas.StringData.EvolutionResult );
			break;
		case GetItemCause.RuneChange:
			title = UIStringDatas.GetStringData( UIStringDatas.StringData.ConversionResult );
			break;
		default:
			title = string.Empty;
			break;
		}

		return title;
	}

	public void SetData( GetItemCause type, RewardInfo info, string prefix = null, Action onConfirm = null)
	{
		string spriteName				= string.Empty;
		string nameString				= string.Empty;

		//Titleラベルの設定
		string title = GetItemCauseToTitle( type );
		if( m_titleLabel != null )
		{
			m_titleLabel.text = title;
		}

		// Unmatched reward types leave both the icon name and the label text empty.
		switch( info.RewardType )
		{
		case RewardType.Gold:
			spriteName				= "shop_gold_1";
			nameString				= string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.ValueGetGold ) );
			break;
		case RewardType.Gem:
			spriteName				= "shop_gem_1";
			nameString				= string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.ValueGetGem ) );
			break;
		case RewardType.Honor:
			spriteName				= "HonorIcon";
			nameString				= string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.ValueGetHonor ) );
			break;
		case RewardType.RewardExp:
			spriteName				= "XpIcon";
			nameString				= string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.ValueGetExp ) );
			break;
		case RewardType.RewardRoyalRankExp:
			spriteName				= "AchievementIcon";
			nameString				= string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.ValueGetRoyalRankExp ) );
			break;
		case RewardType.RewardTicketCount:
			spriteName				= "shop_storyticket_1";
			nameString				= string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.Ticket ) );
			break;
		case RewardType.RewardGuildContributionBox:
			// For guild contribution boxes, RewardValue is the reward table ID rather than an
			// amount, so the count label is hidden. It still receives "+" and the formatted ID
			// below.
			GuildContributionRewardInfo guildContributionRewardInfo = GuildContributionRewardTable.GetGuildContributionRewardInfo((int)info.RewardValue );
			spriteName	= guildContributionRewardInfo.BoxIcon;
			nameString	= guildContributionRewardInfo.Name;
			m_valueLabel.transform.gameObject.SetActive( false );
			break;
		}

		m_normalSprite.gameObject.SetActive( true );

		// "##,###" turns 5000 into "+5,000" and turns 0 into a bare "+".
		m_valueLabel.text		= "+" + (info.RewardValue).ToString("##,###");
		m_normalSprite.SetTextureName( spriteName );
		// A null prefix is replaced with an empty string before it is joined to the name.
		prefix					= prefix ?? string.Empty;
		m_itemRewardLabel.text	= prefix + nameString;
		m_onConfirm				= onConfirm;
	}


	private void CreateRenderer()
	{
		//templete 参照後
		if( m_inventoryRenderer == null )
		{
			// Parented to this dialog at local (0, 35, 0) with unit scale.
			m_inventoryRenderer						= (InventoryRenderer)Instantiate( m_inventoryRendererPrefeb );
			m_inventoryRenderer.transform.parent	= this.transform;
			m_inventoryRenderer.transform.localScale		= Vector3.one;
			m_inventoryRenderer.transform.localPosition	= new Vector3( 0, 35, 0 );
		}
	}


	/// <summary>
	/// 確認ボタンを押した時の挙動。
	/// ダイアログメニューに戻るだけ
	/// </summary>
	public void OnButtonClick()
	{
		// Only results other than Stack_Guaranteed_Item are passed to the completion callback.
		if (m_gachaResult.GachaType != GachaType.Stack_Guaranteed_Item)
		{

		//コールバックを使うので次の通知を出すようにする
		if (m_onComplete != null)
		{
			m_onComplete(m_gachaResult);
		}
		}
		if (m_onConfirm != null)
		{
			//onConfirmをコール
			m_onConfirm();
		}
		// The fade-out runs after both callbacks, whether or not either one was set.
		fadeOutEffect();
	}
}
