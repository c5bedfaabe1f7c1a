/*
 * Shows the device's network type and signal strength in the combat HUD. Either the cellular or
 * the wifi indicator is shown, or a disconnect marker when neither applies. Start registers for
 * updates and applies the current strength at once.
 */
using UnityEngine;
using Assets.Script.Service.NetworkState;


public class CombatHUDSceneNetworkArea : MonoBehaviour
{
	#region Enhancement Inspector

	[SerializeField]
	private NetworkStateShowComponent m_cellularStateShowComponent;
	[SerializeField]
	private NetworkStateShowComponent m_wifiStateShowComponent;
	[SerializeField]
	private GameObject m_disconnectShow;
	#endregion
	#region UnityFunction
	void Start () 
	{
		// The direct call below shows the current state without waiting for the first callback.
		NetworkStateReceiver.Instance.ActivateReceiver( OnNetworkStateReceiveCallBack );

		OnNetworkStateReceiveCallBack( NetworkStateInfo.GetNetworkStrength() );
	}
	#endregion
	private void OnNetworkStateReceiveCallBack( int nStrangth )
	{

		NetworkStateShowComponent antena = null;
		if( !ActiveNetworkAntena( NetworkStateInfo.GetCurrentNetworkType(),out antena ) )
		{
			return;
		}
		// Strength is a percentage turned into a fraction; for example, 75 gives 0.75.
		float fPer = nStrangth/ 100f;
		antena.SetData( fPer );
	}
	private bool ActiveNetworkAntena( NetworkStateInfo.NetworkType type,out NetworkStateShowComponent antena )
	{
		// Unknown is treated as cellular. Any type other than these and wifi shows only the
		// disconnect marker and returns false.
		if( type == NetworkStateInfo.NetworkType.Cellular || type == NetworkStateInfo.NetworkType.Unknown)
		{
			antena = m_cellularStateShowComponent;
			m_wifiStateShowComponent.gameObject.SetActive( false );
			m_cellularStateShowComponent.gameObject.SetActive( true );
			m_disconnectShow.SetActive( false );
			return true;
		}

		if( type == NetworkStateInfo.NetworkType.Wifi )
		{
			antena = m_wifiStateShowComponent;
			m_wifiStateShowComponent.gameObject.SetActive( true );
			m_cellularStateShowComponent.gameObject.SetActive( false );
			m_disconnectShow.SetActive( false );
			return true;
		}

		antena = null;
		m_disconnectShow.SetActive( true );
		m_wifiStateShowComponent.gameObject.SetActive( false );
		m_cellularStateShowComponent.gameObject.SetActive( false );
		return false;
	}
}
