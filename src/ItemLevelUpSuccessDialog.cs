/*
 * Shows the result of an item level-up. SetData fills the level and bonus labels and a lazily
 * created item slot, and records whether the item can level further; CloseDialog uses that flag to
 * reopen the level-up dialog for the same item, so SetData must run first.
 */
using UnityEngine;
using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class ItemLevelUpSuccessDialog : DialogComponent
{
	public UILabel		m_titleLabel;
	public UILabel		m_infoTitleLabel;
	public UILabel		m_confirmButtonLabel;
	public UILabel		m_oldLevelLabel;
	public UILabel		m_newLevelLabel;
	public UILabel		m_valueKindLabel;
	public UILabel		m_oldValueLabel;
	public UILabel		m_newValueLabel;
	public UILabel		m_oldLevelValueLabel;
	public UILabel		m_newLevelValueLabel;
	public InventoryRenderer	m_inventoryRendererPrefeb;
	public UIButton 	m_confirmButton;

	//runtime
	private InventoryRenderer	m_itemSlot;
	private InventoryItem		m_targetItem;
	/// <summary>
	/// Set in SetData when the grade's maximum level is above the item's current level.
	/// </summary>
	private bool					m_levelUpPossible = false;

	protected override void Start()
	{
		base.Start();

		m_titleLabel.text			= UIStringDatas.GetStringData( UIStringDatas.StringData.LevelUpSuccess );
		m_infoTitleLabel.text		= UIStringDatas.GetStringData( UIStringDatas.StringData.UpgradeLevel );
		m_confirmButtonLabel.text	= UIStringDatas.GetStringData( UIStringDatas.StringData.Confirm );
	}

	public void SetData(InventoryItem item, int prevLevel)
	{
		// The slot is created once, parented to this dialog at local (0, 40, 0), and reused by
		// later SetData calls.
		if( m_itemSlot == null )
		{
			//templete 参照後
			m_itemSlot						= (InventoryRenderer)Instantiate( m_inventoryRendererPrefeb );
			m_itemSlot.transform.parent		= this.transform;
			m_itemSlot.transform.localScale			= Vector3.one;
			m_itemSlot.transform.localPosition	= new Vector3( 0, 40, 0 );
		}

		m_levelUpPossible = ItemMaxLevelHelper.GetMaxItemLevel( item.Info.Grade ) > item.Level;

		m_targetItem = item;
		m_itemSlot.setData( item, null );

		m_oldLevelLabel.text				= prevLevel.ToString();
		// With prevLevel 3 and item.Level 4 this shows "+4"; if the grade's maximum is 4 it shows
		// "+4(Max)", and CloseDialog will not reopen the level-up dialog.
		m_newLevelLabel.text				= "+" + item.Level.ToString() +  ( m_levelUpPossible ? string.Empty : "(Max)" );
		m_valueKindLabel.text				= item.ValueTypeString;
		// Old and new value both show the current GetValue(); only the bracketed level bonus
		// differs.
		m_oldValueLabel.text				= item.GetValue().ToString();
		m_oldLevelValueLabel.text			= "(+" + item.GetLevelValue( (byte)prevLevel ) + ")";
		m_newValueLabel.text				= item.GetValue().ToString();
		m_newLevelValueLabel.text			= "[9edb1e]" + "(+" + item.LevelValue + ")";
	}

	public void CloseDialog()
	{
		if( m_targetItem != null && m_levelUpPossible )
		{
			Engine.Instance.UIContainer.CreateItemLevelupDialog( m_targetItem, true );
		}

		fadeOutEffect();
	}
}
