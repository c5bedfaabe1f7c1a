/*
 * Shows a completion dialog for an obtained item, filled by one of several SetData overloads: a
 * gacha result, a package item ID with or without a confirm callback, or a reward entry. Each
 * overload sets the title through GetItemCauseToTitle, then the name, count and icon, and stores
 * the callbacks that OnButtonClick fires before the dialog fades out. SetData must be called
 * before the button is pressed, since OnButtonClick only reads what SetData stored.
 */
using UnityEngine;
using System;
using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Common;

public class ItemRewardCompleteDialog : DialogComponent
{
	public UILabel		m_titleLabel;
	public UILabel		m_confirmButtonLabel;
	public UILabel		m_itemRewardLabel;
	public UILabel		m_valueLabel;
	public UITextureLoaderFromAssetBundle		m_normalSprite;
	public UIButton		m_confirmButton;

	public InventoryRenderer	m_inventoryRendererPrefeb;

	/// <summary>
	/// Created on demand by CreateRenderer and kept for the dialog's lifetime.
	/// </summary>
	private InventoryRenderer	m_inventoryRenderer;
	/// <summary>
	/// Receives the gacha result on confirm; only the GachaResult overload sets it.
	/// </summary>
	private Action<GachaResult>	m_onComplete;
	private GachaResult			m_gachaResult;
	private Action				m_onConfirm;

	protected override void Start()
	{
		base.Start();

		m_confirmButtonLabel.text = UIStringDatas.GetStringData( UIStringDatas.StringData.Confirm );
	}

	public void SetData( GetItemCause type, GachaResult item, Action<GachaResult> onComplete )
	{
		// Purchases play "UI_Click" on the confirm button and every other cause plays
		// "UI_Shop_Button".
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
		// Stack items skip the gacha renderer data and are drawn from a StackInventoryItem below;
		// all other draw types, including Stack_Guaranteed_Item, use the converted gacha data.
		if( item.GachaType != GachaType.Stack_Item )
		{
			m_inventoryRenderer.setData( rendererData );
		}

		m_gachaResult = item;
		m_onComplete = onComplete;

		//獲得数の設定
		if( item.StackCount != 0 )
		{
			// "##,###" groups digits, so a count of 1500 shows as "1,500". A zero count leaves the
			// label with whatever text it already had.
			m_valueLabel.text = item.StackCount.ToString("##,###") + UIStringDatas.GetStringData( UIStringDatas.StringData.ItemGetCount );
		}

		//ガチャ結果取得アイテム名
		if (item.GachaType == GachaType.Stack_Item)
		{
			StackInventoryItem data = new StackInventoryItem();
			// item.Value serves as the stack item table ID.
			data.StackItemTableID = new StackItemTableID( item.Value );
			data.Count = item.StackCount;

			m_inventoryRenderer.setData( data, null );
		}

		// The name is looked up in the stack item table by item.Value only for stack item draws;
		// other draw types leave the name empty.
		if( item.GachaType == GachaType.Stack_Item || item.GachaType == GachaType.Stack_Guaranteed_Item )
		{
			m_itemRewardLabel.text = StackItemTable.GetInfo(new StackItemTableID( item.Value )).Name;
		}
		else
		{
			m_itemRewardLabel.text = string.Empty;
		}
		// Cleared so a confirm callback from an earlier SetData call does not fire for this
		// result.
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

		// The display name includes grade, name, count and level, and the acquire notice is
		// appended to it.
		string name = UIUnitConverter.ProductTypeToString( ProductType.PackageItem, packageItemID ).MakeString( UIUnitConverter.PackageItemNameDiplayType.GradeNameCountLevel );
			
		m_itemRewardLabel.text = name + UIStringDatas.GetStringData( UIStringDatas.StringData.AcquireItemNotice );

		m_normalSprite.gameObject.SetActive( true );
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

		string name = UIUnitConverter.ProductTypeToString( ProductType.PackageItem, packageItemID ).MakeString( UIUnitConverter.PackageItemNameDiplayType.GradeNameCountLevel );

		m_itemRewardLabel.text = name + UIStringDatas.GetStringData( UIStringDatas.StringData.AcquireItemNotice );
		
		m_normalSprite.gameObject.SetActive( true );
		m_normalSprite.SetTextureName( itemInfo.IconURL );

		// Unlike the two-argument overload, this stores a callback that OnButtonClick will invoke.
		m_onConfirm = onConfirm;
	}

	private string GetItemCauseToTitle( GetItemCause type )
	{
		string title = string.Empty;

		// Causes without a case, such as RuneChange's neighbours outside this list, yield an empty
		// title.
		switch( type )
		{
		case GetItemCause.Buy:
			title = UIStringDatas.GetString( UIStringDatas.StringData.BuyComplete );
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
		case GetItemCause.DissassemblePet:
			title = UIStringDatas.GetStringData( UIStringDatas.StringData.ChangePetMaterial );
			break;
		default:
			title = string.Empty;
			break;
		}

		return title;
	}

	public void SetData( GetItemCause type, RewardInfo info, string prefix = null, Action onConfirm = null)
	{
		string spriteName  = string.Empty;
		string nameString  = string.Empty;

		//Titleラベルの設定
		string title = GetItemCauseToTitle( type );
		if( m_titleLabel != null )
		{
			m_titleLabel.text = title;
		}

		// Each known reward type picks a fixed icon name and a localized label; any other type
		// leaves both empty, so the icon is set to an empty name and the label shows only the
		// prefix.
		switch( info.RewardType )
		{
		case RewardType.Gold:
			spriteName  = "shop_gold_1";
			nameString  = string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.ValueGetGold ) );
			break;
		case RewardType.Gem:
			spriteName  = "shop_gem_1";
			nameString  = string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.ValueGetGem ) );
			break;
		case RewardType.Honor:
			spriteName  = "HonorIcon";
			nameString  = string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.ValueGetHonor ) );
			break;
		case RewardType.RewardExp:
			spriteName  = "XpIcon";
			nameString  = string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.ValueGetExp ) );
			break;
		case RewardType.RewardRoyalRankExp:
			spriteName  = "AchievementIcon";
			nameString = string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.ValueGetRoyalRankExp ) );
			break;
		case RewardType.RewardTicketCount:
			spriteName  = "shop_storyticket_1";
			nameString  = string.Format( UIStringDatas.GetStringData( UIStringDatas.StringData.Ticket ) );
			break;
		}

		m_normalSprite.gameObject.SetActive( true );

		// A reward value of 12345 shows "+12,345"; a value of 0 formats to an empty string and
		// shows just "+".
		m_valueLabel.text		= "+" + (info.RewardValue).ToString("##,###");
		m_normalSprite.SetTextureName( spriteName );
		// A null prefix becomes empty so the name is not preceded by anything.
		prefix					= prefix ?? string.Empty;
		m_itemRewardLabel.text	= prefix + nameString;
		m_onConfirm				= onConfirm;
	}


	private void CreateRenderer()
	{
		//templete 参照後
		if( m_inventoryRenderer == null )
		{
			// Placed at local (0, 35, 0) under this dialog.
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
		// Stack_Guaranteed_Item results skip the completion callback; any other result passes
		// itself to it.
		if (m_gachaResult.GachaType != GachaType.Stack_Guaranteed_Item)
		{
			//コールバックを使うので次の通知を出すようにする
			if (m_onComplete != null)
			{
				m_onComplete(m_gachaResult);
			}
		}
		// When both callbacks are set, the completion callback runs first, then this one, and the
		// fade-out comes last.
		if (m_onConfirm != null)
		{
			//onConfirmをコール
			m_onConfirm();
		}
		fadeOutEffect();
	}
}
