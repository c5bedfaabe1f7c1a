/*
 * Unity component holding a raw network id (invalid by default), exposed wrapped as a NetID.
 */
using ServerLibrary.Packets;
using UnityEngine;

namespace Assets.Script.Engine
{
	public class NetIDScript : MonoBehaviour
	{
		public int m_netID = NetID.Invalid.RawValue;

		public NetID NetID
		{
			get
			{
				return new NetID( m_netID );
			}
		}
	}
}
