/*
 * Holds the packed check word for one registered object: crypt_key is the target's SecureHash
 * XORed with a shared fixed key and a per-entry key, which cflSecureMem_inner unpacks to compare.
 */
namespace Assets.Script.Cripto
{
	internal sealed class FLSecureRoValue : IObfuscatorInclude
	{
		internal bool isAuto;
		internal uint m_verifyKey;
		internal uint crypt_key;
		internal IFLSCustom target;

		public FLSecureRoValue( )
		{
		}

		internal void Dirty( uint target_hash, uint newkey, uint fixedkey )
		{
			crypt_key = target_hash;
			m_verifyKey = newkey;
			crypt_key ^= fixedkey;
			crypt_key ^= m_verifyKey;
		}

		// This isn't thread-safe...
		internal void Dirty( uint newkey, uint fixedkey )
		{
			Dirty( HashValue( ), newkey, fixedkey );
		}

		internal uint HashValue( )
		{
			// A null target hashes to 0.
			if( target == null )
				return 0;

			return target.SecureHash( );
		}
	}
}
