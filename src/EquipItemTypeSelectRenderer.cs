/*
 * Shows one selectable equipment slot as an icon and localized name, and reports its item type
 * through a callback when clicked.
 */
using UnityEngine;
using ServerLibrary;
using Assets.Script.Common;
using Assets.Script.Engine;

public class EquipItemTypeSelectRenderer : MonoBehaviour {

	[SerializeField] private UITextureLoaderFromAssetBundle	m_itemTexture;
	[SerializeField] private UILabel m_itemName;

	private System.Action<ItemType> m_clickEvent;
	private ItemType m_itemIndex;
	private GradeType m_gradeType;

	/// <summary>
	/// Icon names are built as one of these prefixes, then the grade text, then m_number.
	/// </summary>
	public string m_weapon	=	"shop_weapon_";
	public string m_helmet	=	"shop_head_";
	public string m_armor	=	"shop_body_";
	public string m_glove	=	"shop_glove_";
	public string m_boots	=	"shop_boots_";
	public string m_number	=	"_1";

	public void SetData(ItemType index, GradeType gradeType, System.Action<ItemType> clickEvent)
	{
		m_itemIndex	=	index;
		m_clickEvent	=	clickEvent;
		// The grade has to be stored before SetItemInfo runs, because the texture name reads
		// m_gradeType.
		m_gradeType	=	gradeType;
		SetItemInfo(index);
	}

	private void SetItemInfo(ItemType useIndex)
	{
		switch(useIndex)
		{
		case ItemType.Helmet	:
			SetItemTexture(m_helmet + GradeToString(m_gradeType) + m_number);
			SetItemName(	UIStringDatas.GetStringData(UIStringDatas.StringData.Helmet)	);
			break;		
		case ItemType.Armor		:
			SetItemTexture(m_armor + GradeToString(m_gradeType) + m_number);
			SetItemName(	UIStringDatas.GetStringData(UIStringDatas.StringData.Armor)	);
			break;
		case ItemType.Glove		:
			SetItemTexture(m_glove + GradeToString(m_gradeType) + m_number);
			SetItemName(	UIStringDatas.GetStringData(UIStringDatas.StringData.Glove)	);
			break;
		case ItemType.Boots		:
			SetItemTexture(m_boots + GradeToString(m_gradeType) + m_number);
			SetItemName(	UIStringDatas.GetStringData(UIStringDatas.StringData.Boots)	);
			break;
		case ItemType.Weapon	:
			SetItemTexture(m_weapon + GradeToString(m_gradeType) + m_number);
			SetItemName(	UIStringDatas.GetStringData(UIStringDatas.StringData.Weapon)	);
			break;
		// Other item types set neither texture nor name, so the previous ones remain.
		default					: break;
		}
	}
	                
	private void SetItemTexture( string textureName )
	{
		m_itemTexture.SetTextureName( textureName );
	}

	private void SetItemName( string itemName )
	{
		m_itemName.text	 = itemName;
	}

	private string GradeToString( GradeType grade)
	{
		// Every grade maps to "x", so a helmet always loads "shop_head_x_1" whatever m_gradeType
		// holds.
		return "x";
	}

	public void OnButtonClick( GameObject gameObject )
	{
		// Sends the type stored by SetData; before SetData, or with a null callback, nothing
		// happens.
		if( m_clickEvent != null )
		{
			m_clickEvent(m_itemIndex);
		}
	}
}
