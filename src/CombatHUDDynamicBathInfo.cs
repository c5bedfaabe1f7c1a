/*
 * Shows only the HUD containers that suit the current combat type and lines them up in a row.
 * Awake hides every container; Initialize reads the engine's combat type and gold-drop flag,
 * collects the matching containers in a fixed order, activates them and, outside exploration,
 * places them leftward from a start point using each BoxCollider's width. SetActive later toggles
 * just that collected list.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Engine;

public class CombatHUDDynamicBathInfo : MonoBehaviour 
{
	[SerializeField] private GameObject m_GoldContainer;
	[SerializeField] private GameObject m_BagContainer;
	[SerializeField] private GameObject m_explorationAkkadContanier;
	[SerializeField] private GameObject m_explorationGoldContaqiner;
	[SerializeField] private GameObject m_NetworkContainer;
	[SerializeField] private GameObject m_PuaseButtonContainer;
    /// <summary>
    /// Local position of the first collected button; each later button is placed further left.
    /// </summary>
    [SerializeField] private Vector2 m_StartPosition = new Vector2( 605, -40 );

    /// <summary>
    /// Filled by Initialize; the order of adding sets the order from right to left, and SetActive
    /// touches only these.
    /// </summary>
    private List<GameObject> m_listActiveButtons    = new List<GameObject>();

	private void Awake()
	{
		m_BagContainer.SetActive( false );
		m_GoldContainer.SetActive( false );
		m_explorationAkkadContanier.SetActive( false );
		m_explorationGoldContaqiner.SetActive( false );
		m_NetworkContainer.SetActive( false );
		m_PuaseButtonContainer.SetActive( false );
	}
	
	public void Initialize()
	{
		// Active
		CombatType eType = Engine.Instance.CombatType;

		if ( eType != CombatType.FreeForAll && eType != CombatType.GuildBattle)
			m_listActiveButtons.Add( m_PuaseButtonContainer );

		if( CombatTypeHelper.IsNetworkPlay( eType ) )
			m_listActiveButtons.Add( m_NetworkContainer );

		// Gold shows when the recorder reports a drop outside PvPLeague and FreeForAll, and in
		// InfinityTower always.
		if( ( Engine.Instance.CombatRecorder.IsGoldDrop && 
									eType != CombatType.PvPLeague &&
									eType != CombatType.FreeForAll ) ||
									eType == CombatType.InfinityTower )
			m_listActiveButtons.Add( m_GoldContainer );

		if( Engine.Instance.CombatType == CombatType.Normal )							                																		
			m_listActiveButtons.Add( m_BagContainer );
		
		if( Engine.Instance.CombatType == CombatType.Exploration )						                         																		
		{
			m_listActiveButtons.Add( m_explorationAkkadContanier );
			m_listActiveButtons.Add( m_explorationGoldContaqiner );
		}

		// Arrange Position
		float fOffset = 0;
		for(int i = 0; i < m_listActiveButtons.Count; i++ )
		{
			GameObject go	= m_listActiveButtons[i];
			go.SetActive( true );
			
			// Do not arrange if it is exploration type.
			if ( eType == CombatType.Exploration )
				continue;

			BoxCollider boxCollider = go.GetComponent<BoxCollider>();
			// With widths 80 and 60, the first sits at x 605 and the offset becomes 40; the second
			// adds 30 to reach 70 and sits at 535, edges touching. A button without a BoxCollider
			// adds no width.
			if ( boxCollider != null && i != 0 )
						fOffset += boxCollider.size.x * 0.5f;
						
			go.transform.localPosition = m_StartPosition - new Vector2( fOffset, 0 );
			
			if (boxCollider != null)
				fOffset += boxCollider.size.x * 0.5f;
		}

	}

	public void SetActive( bool bActive )
	{
        for (int i = 0; i < m_listActiveButtons.Count; i++)
        {
            m_listActiveButtons[i].SetActive( bActive );
        }
	}
}
