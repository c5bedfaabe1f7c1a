/*
 * A single scene object that parses strength changes received as strings and forwards the capped
 * value to one registered callback. Instance finds the object by the name "NetworkStateReceiver"
 * or creates it under that name. ActivateReceiver stores the callback and turns the native
 * receiver on, and destroying the object turns it off.
 */
using System;
using UnityEngine;

namespace Assets.Script.Service.NetworkState {
    public class NetworkStateReceiver : MonoBehaviour {

        private static NetworkStateReceiver m_instance = null;
        public static NetworkStateReceiver Instance
        {
            get{
                if (m_instance == null)
                {
                    GameObject go = GameObject.Find("NetworkStateReceiver");
                    if (go == null)
                    {
                        go = new GameObject("NetworkStateReceiver");
                        go.AddComponent<NetworkStateReceiver>();
                    }
                    m_instance = go.GetComponent<NetworkStateReceiver>();
                }
                return m_instance;
            }
        }

        void OnDestroy()
        {
            NetworkStateInfo.SetActivateReceiver(false);

            this.m_networkStateChangeCallback = null;
            m_instance = null;
        }

        Action<int> m_networkStateChangeCallback;

        public void ActivateReceiver( Action<int> _callback )
        {
            this.m_networkStateChangeCallback = _callback;
            NetworkStateInfo.SetActivateReceiver(true);
        }

        public void DeactivateReceiver()
        {
            // Destruction is delayed by 0.2 seconds. OnDestroy then disables the receiver and
            // clears the cached instance, so the next Instance call builds a fresh object.
            Destroy(this.gameObject, 0.2f );
        }

        
        public void OnNetworkStrengthChange( string _strength )
        {
            int strength;
            // Strings that do not parse as an integer are ignored, as are changes that arrive
            // before a callback is set.
            if( int.TryParse( _strength, out strength ) )
            {
                if( this.m_networkStateChangeCallback != null )
                {
                    this.m_networkStateChangeCallback( Math.Min( strength, NetworkStateInfo.MAX_NETWORK_STRENGTH ) );
                }
            }
        }
    }
}
