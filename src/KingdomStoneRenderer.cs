/*
 * Draws one kingdom stone tile and forwards its clicks. SetData compares the player's level with
 * RequireLevel and looks the stone up among the player's owned stones. Those two results decide
 * the icon tint, the lock overlay, the owned marker and whether a level prefix appears.
 * SetSimpleData sets only the icon and a given level. OnButtonClick hands the stored table info to
 * the callback from SetData.
 */
using UnityEngine;

using ServerLibrary.Packets;
using Assets.Script.Engine;

public class KingdomStoneRenderer : MonoBehaviour
{
	public UILabel m_lockSpriteLabel;
	public UILabel m_levelNameLabel;
	
	public UISprite m_lockSprite;
	
	public UITextureLoaderFromAssetBundle m_iconTextureIcon;
	public UISprite m_titleBackSprite;
	
	public UISprite m_ownedItemSprite;
	
	System.Action <KingdomStoneTableInfo> OnClick;
	KingdomStoneTableInfo m_selectedTableInfo;

	public void SetData (KingdomStoneTableInfo tableInfo, System.Action<KingdomStoneTableInfo> returnAction)
	{
		// Access holds when the player level is at least RequireLevel. For example, level 30
		// against a requirement of 30 is accessible.
		bool canAccess = Engine.Instance.PlayerInfo.Level.RawValue >= tableInfo.RequireLevel;
		
		KingdomStoneInfo info = GetKingdomStoneInfo(tableInfo.KingdomStoneID);
		
		m_iconTextureIcon.SetTextureName(tableInfo.IconURL);
		// Accessible stones keep a white tint. Locked ones get a blue-green tint.
		m_iconTextureIcon.GetTexture().color = canAccess ? new Color(1,1,1) : new Color(0,0.823f,1);
		
		m_selectedTableInfo = tableInfo;
		
		m_lockSpriteLabel.text = RequireLevelToCheck(tableInfo.RequireLevel);
		
		// The stone counts as not owned when it is missing from the list or its level raw value is
		// -1. Only owned stones get the "Lv. n" line above the name.
		bool noStone = info == null || info.ItemLevel.RawValue == -1;
		
		m_ownedItemSprite.gameObject.SetActive (!noStone);
		
		if (noStone) {
			m_levelNameLabel.text = tableInfo.Name;
		} else {
			m_levelNameLabel.text = "Lv. " + info.ItemLevel.RawValue + "\n" + tableInfo.Name;
		}
		
		m_lockSprite.gameObject.SetActive (!canAccess);
		
		OnClick = returnAction;
	}
	
	/// <summary>
	/// Leaves the tint, the lock and owned sprites, and OnClick untouched. Clicks therefore do
	/// nothing unless SetData ran earlier.
	/// </summary>
	public void SetSimpleData (KingdomStoneTableInfo tableInfo, int lv)
	{		
		m_iconTextureIcon.SetTextureName(tableInfo.IconURL);		
		m_selectedTableInfo = tableInfo;
		m_levelNameLabel.text = "Lv. " + lv + "\n" + tableInfo.Name;
	}
	
	/// <summary>
	/// Finds the player's owned kingdom stone with the given id.
	/// </summary>
	/// <returns>
	/// The kingdom stone info.
	/// </returns>
	/// <param name='id'>
	/// Identifier.
	/// </param>
	KingdomStoneInfo GetKingdomStoneInfo (int id)
	{	
		KingdomStoneInfo[] owned = Engine.Instance.PlayerHaveKingdomStone;
		
		if (owned == null)
			return null;
		
		// Returns the first entry with a matching id, or null when nothing matches.
		for (int i=0; i<owned.Length; i++) {
			if (owned[i].KingdomStoneID == id)
				return owned[i];
		}
		
		return null;
	}
	
	string RequireLevelToCheck (int requireLevel)
	{
		return Util.MakeReadableLevel(requireLevel) + " " + UIStringDatas.GetStringData(UIStringDatas.StringData.AttainOpen);
	}
	
	public void OnButtonClick ()
	{
		if (OnClick != null)
			OnClick(m_selectedTableInfo);
	}
	
	public void Dispose ()
	{
		// Destroys the whole tile GameObject, not just this component.
		Destroy(gameObject);
	}
}
