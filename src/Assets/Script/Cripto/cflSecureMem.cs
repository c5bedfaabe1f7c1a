/*
 * Integrity monitor shared by the secure value types and by registered objects. Static state gives
 * those types a random generator and a 256-entry pool of random words. The singleton holds the
 * enable and detection flags and forwards to cflSecureMem_inner, which stores packed hashes of
 * registered IFLSCustom objects. CheckHack re-verifies auto-checked objects once every
 * RoCheckTickInterval calls. OnHacked records detections and sends an abuse report to the game
 * server at most once every five seconds. Detections stay recorded in the inner object, so later
 * CheckHack calls keep returning them.
 */
namespace Assets.Script.Cripto
{
	using System;
	using System.Collections.Generic;

	using UnityEngine;
	using ServerLibrary.Packets;

	public class cflSecureMem : IObfuscatorInclude
	{
		// Sec special members
		public static FLRandom StaticRandom = new FLRandom( );
		/// <summary>
		/// Filled from StaticRandom when the class is initialized.
		/// </summary>
		private static uint[] randPool = FillRandPool( );

		/// <summary>
		/// Static initializers run in text order, so StaticRandom must stay declared above randPool
		/// or this call would find it null.
		/// </summary>
		private static uint[] FillRandPool( )
		{
			uint[] pool = new uint[ 256 ];
			for( int i = 0 ; i < pool.Length ; ++i )
			{
				pool[ i ] = StaticRandom.Next( );
			}
			return pool;
		}

		/// <summary>
		/// Every byte is a valid index, as the pool has 256 entries.
		/// </summary>
		public static uint PickRandAtPool( byte v ) { return randPool[ (int)v ]; }

		// Sec demo
		private cflSecureMem_inner m_secStack;
		private bool m_enabled = true;

		// Singleton members
		private static cflSecureMem _Instance = null;
		public static cflSecureMem Instance
		{
			get
			{
				if( _Instance == null )
				{
					_Instance = new cflSecureMem( );
				}
				return _Instance;
			}
		}

		// members
		private cflSecureMem( )
		{
			// Init members
			HackDetected = false;
			Notified = false;

			// Init members
			m_rand = new FLRandom( );
			// m_rand is also handed to the inner object, so keys drawn there and here come from
			// one sequence.
			m_rand.Srand( (uint)System.DateTime.Now.Ticks );

			m_roTickInterval = 3600;
			m_curRoTick = 0;

			m_secStack = new cflSecureMem_inner( m_rand );
		}

		public bool Enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public bool HackDetected
		{
			get;
			set;
		}

		public bool Notified
		{
			get;
			set;
		}

		internal FLRandom Random
		{
			get { return m_rand; }
		}

		internal uint KeyNew
		{
			// Each read advances m_rand.
			get { return m_rand.Next( ); }
		}

		private FLRandom m_rand;
		private int m_roTickInterval;
		private int m_curRoTick;

		public int RoCheckTickInterval
		{
			get
			{
				return m_roTickInterval;
			}

			set
			{
				m_roTickInterval = value;
			}
		}

		public void Clear( )
		{
			m_secStack.Dispose( );
		}

		public int CheckHack( )
		{
			if( false == m_enabled ) return 0;

			// With the default interval of 3600, calls 1 to 3599 pass false, and call 3600 passes
			// true and resets the counter.
			bool ro = ( ( m_curRoTick += 1 ) >= m_roTickInterval );
			if( ro )
				m_curRoTick = 0;

			int detectHack = m_secStack.CheckHack( ro );

			return detectHack;
		}

		public void IfHackAppQuit( )
		{
			if( CheckHack( ) != 0 )
			{
				HackDetected = true;

				// Skips the load when that scene is already active, so repeated calls do not
				// reload it.
				if ( !Application.loadedLevelName.Equals("IllegalPlayScene"))
				{
				    Application.LoadLevel("IllegalPlayScene");
				}
			}
		}

		private int GetAbusingType( EHackType ht )
		{
			switch( ht )
			{
				case EHackType.MEMORY_RW:
				case EHackType.MEMORY_RO:
					// Only a result of 0 leads to a report in OnHacked.
					return 0;
				default:
					return -1;
			}
		}

		private long lastSent = 0;
		public void OnHacked( EHackType ht )
		{
			HackDetected = true;

			m_secStack.OnHacked( ht );

			int abusingType = GetAbusingType( ht );

			if ( abusingType == 0 ) // only MEMORY_RW, RO
			{
				// lastSent starts at 0, so the first detection always sends a report.
				if (DateTime.Now.Ticks - lastSent > 50000000) // 50,000,000 == 5 seconds
				{
					AbusingAlarmRequestPacket p = new AbusingAlarmRequestPacket();
					p.AbusingType = (AbusingAlarmRequestPacket.ABUSING_TYPE)abusingType;

					PacketBoomerangForGameServer<AbusingAlarmRequestPacket, AbusingAlarmConfirmPacket> packet =
						new PacketBoomerangForGameServer<AbusingAlarmRequestPacket, AbusingAlarmConfirmPacket>(p);

					// Both callbacks ignore the reply; the request runs as a coroutine on
					// StaticMonoBehaviour.
					Assets.Script.Engine.StaticMonoBehaviour.Instance.StartCoroutine(packet.Go(Assets.Script.Engine.StaticMonoBehaviour.Instance,
						(confirm) => { },
						false,
						(result) => { },
						false));

					lastSent = System.DateTime.Now.Ticks;
				}
			}
		}

		public int RegisterRo( IFLSCustom fo, bool isAuto = false )
		{
			// Registering the same object twice throws, since Dictionary.Add rejects duplicate
			// keys; the result is always 0.
			m_secStack.RegisterRo( fo, isAuto );

			return 0;
		}
		public void UnregisterRo( IFLSCustom fo ) { m_secStack.UnregisterRo( fo ); }
		/// <summary>
		/// with_key is ignored.
		/// </summary>
		public void UnregisterRo( IFLSCustom fo, int with_key ) { m_secStack.UnregisterRo( fo ); }

		public bool IsHackSafe( IFLSCustom fo ) { return m_secStack.IsHackSafe( fo ); }
		public bool IsHackSafe( IFLSCustom fo, int with_key ) { return m_secStack.IsHackSafe( fo ); }
	}


	internal class cflSecureMem_inner : IDisposable, IObfuscatorInclude
	{
		private uint m_verifyKey;
		private int m_detectHack;

		private Dictionary<IFLSCustom, FLSecureRoValue> m_secCustomList;

		private FLRandom m_rand;

		internal cflSecureMem_inner( FLRandom random_ )
		{
			m_rand = random_;

			m_secCustomList = new Dictionary<IFLSCustom, FLSecureRoValue>( );

			m_detectHack = (int)EHackType.HACK_NO_HACKING;
			m_verifyKey = m_rand.Next( );
		}

		internal System.Collections.IEnumerable RoList { get { return m_secCustomList.Keys; } }

		#region IDisposer
		public void Dispose( )
		{
			if( null != m_secCustomList )
				m_secCustomList.Clear( );
		}
		#endregion

		internal bool ContainsRo( IFLSCustom fo )
		{
			return m_secCustomList.ContainsKey( fo );
		}

		internal void RegisterRo( IFLSCustom fo, bool isAuto )
		{
			FLSecureRoValue sro = new FLSecureRoValue( );
			sro.target = fo;
			sro.isAuto = isAuto;

			// Packs the object's current hash with a fresh key and the shared m_verifyKey.
			sro.Dirty( m_rand.Next( ), m_verifyKey );

			m_secCustomList.Add( fo, sro );

		}

		//! @brief 지정한 readonly value의 등록을 해제합니다.
		//
		internal void UnregisterRo( IFLSCustom fo )
		{
			m_secCustomList.Remove( fo );
		}

		//! @brief 입력한 readonly value의 무결함 여부를 확인합니다.
		//
		internal bool IsHackSafe( IFLSCustom fo )
		{
			FLSecureRoValue ro;
			// Objects that were never registered count as safe.
			if( m_secCustomList.TryGetValue( fo, out ro ) )
				return verifyRoImpl( ro );
			else
				return true;
		}

		//! @brief 무결성 확인을 수행합니다.
		//
		internal int CheckHack( bool with_ro )
		{
			// Once any detection is recorded, the read-only scan is skipped and the stored flags
			// are returned.
			if( ( (int)EHackType.HACK_NO_HACKING == m_detectHack ) && with_ro )
			{
				m_detectHack = proveRo( );
			}

			return m_detectHack;
		}

		//! @brief 해킹 감지
		//
		internal void OnHacked( EHackType ht )
		{
			// Flags accumulate, and nothing in this class clears them.
			m_detectHack |= (int)ht;
		}


		private bool verifyRoImpl( FLSecureRoValue ro )
		{
			uint newHash;

			// unpack
			uint hashOfTarget = ro.HashValue( );
			newHash = hashOfTarget; // new hash value

			// Undoes both XORs from Dirty; equality means the target's hash is unchanged since
			// packing, and the entry is then re-packed with a fresh key.
			hashOfTarget ^= m_verifyKey;
			hashOfTarget ^= ro.m_verifyKey;

			// On mismatch the entry is left as it is, so later checks fail again unless the hash
			// returns to its packed value.
			if( hashOfTarget != ro.crypt_key )
				return false;

			// pack again if safe
			ro.Dirty( newHash, m_rand.Next( ) , m_verifyKey );

			return true;
		}

		private int proveRo( )
		{
			foreach( FLSecureRoValue item in m_secCustomList.Values )
			{
				// Only entries registered with isAuto are scanned, stopping at the first failure.
				if( item.isAuto && ( !verifyRoImpl( item ) ) )
				{
					return (int)( EHackType.MEMORY_RO );
				}
			}

			return 0;
		}
	}
}
