/*
 * Holds one AssetBundle together with a reference count, loading it from a WWW download or from a
 * file, either synchronously or asynchronously. Pending loads are finished by polling
 * CheckDownloadDone. After that, Loaded tells whether a bundle exists and GetRequest loads assets
 * from it. Destroy releases the download, the request and the bundle only once.
 */
using System;
using UnityEngine;

/// <summary>
/// AssetBundleの読み込み済み状態管理クラス.
/// </summary>
public class AssetBundleRef
{
	/// <summary>
	/// コンストラクタ.
	/// AssetBundle生成用
	/// </summary>
	public AssetBundleRef( string assetBundleName, WWW download )
	{
		m_assetBundleName	= assetBundleName;
		m_filePath			= string.Empty;
		m_download			= download;
		// Starts at one because the creator counts as the first user.
		m_refCount			= 1;
	}

	/// <summary>
	/// コンストラクタ.
	/// AssetBundle生成用
	/// </summary>
	public AssetBundleRef( string assetBundleName, string filePath, bool async )
	{
		m_filePath	= filePath;
		if( string.IsNullOrEmpty( filePath ) ) {
			Debug.LogErrorFormat( "[AssetBundleRef] filePath is null. assetbundleName:{0}", assetBundleName );
		}
		m_assetBundleName	= assetBundleName;
		// The async path leaves m_AssetBundle null until CheckDownloadDone or Destroy takes it
		// from the request.
		if( async == true ) {
			m_request		= AssetBundle.LoadFromFileAsync( filePath );
			if( m_request == null ) {
				Debug.LogErrorFormat( "[AssetBundleRef] LoadFromFileAsync fail. assetbundleName:{0} filePath:{1}", assetBundleName, filePath );
			}
		} else {
			m_AssetBundle	= AssetBundle.LoadFromFile( filePath );
			if( m_AssetBundle == null ) {
				Debug.LogErrorFormat( "[AssetBundleRef] LoadFromFile fail. assetbundleName:{0} filePath:{1}", assetBundleName, filePath );
			}
		}
		m_refCount			= 1;
	}

	/// <summary>
	/// 読み込み完了状態.
	/// ダウンロードの完了を確認してから実施してください.
	/// </summary>
	public bool Loaded {
		get { return (m_AssetBundle != null); }
	}

	/// <summary>
	/// エラー情報.
	/// </summary>
	public string Error {
		get { return m_error; }
	}

	/// <summary>
	/// 参照数.
	/// </summary>
	public int RefCount {
		get { return m_refCount; }
	}

	/// <summary>
	/// Uses m_AssetBundle directly, so Loaded must be true before this is called.
	/// </summary>
	public IAssetRequest	GetRequest( string assetName, Type assetType, bool async )
	{
		if( async ) {
			return new AssetRequestFull( m_AssetBundle.LoadAssetAsync( assetName ) );
		} else {
			return new AssetRequestSyncFull( m_AssetBundle.LoadAsset( assetName ) );
		}
	}

	/// <summary>
	/// 破棄処理.
	/// </summary>
	public void Destroy( bool unloadAllLoadedAsset )
	{
		// The m_destroyed flag makes a second call, including ForceDestroy after Destroy, do
		// nothing.
		if( m_destroyed ) {
			return;
		}
		m_destroyed = true;
		if( m_download != null ) {
			m_download.Dispose();
			m_download = null;
		}
		if( m_request != null ) {
			// In Unity, reading assetBundle from an unfinished create request completes the load
			// at once, so the bundle can still be unloaded.
			m_AssetBundle = m_request.assetBundle;
			m_request = null;
		}
		if( m_AssetBundle != null ) {
			m_AssetBundle.Unload( unloadAllLoadedAsset );
			m_AssetBundle = null;
		}
	}

	public void ForceDestroy()
	{
		Destroy( true );
	}

	public void AddRef()
	{
		m_refCount++;
	}
	
	/// <summary>
	/// Returns true only on the call that brings the count to zero, telling the caller it may
	/// destroy this object.
	/// </summary>
	public bool SubRef()
	{
		m_refCount--;
		if( m_refCount == 0 ) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// ダウンロード完了をAssetBundle化している段階で確認する.
	/// falseの場合はまだ終わっていない.
	/// </summary>
	public bool CheckDownloadDone()
	{
		if( m_destroyed ) {
			return true;
		}
		// With nothing pending the load counts as done, whether or not a bundle was obtained.
		if( (m_download == null) && (m_request == null) ) {
			return true;
		}

		if( m_download != null ) {
			// The WWW error is copied on every poll so that Error reflects it. On an error the
			// download is released and the call reports done without a bundle.
			m_error = m_download.error;
			if( m_error != null ) {
				m_download.Dispose();
				m_download = null;
				return true;
			}
			if( m_download.isDone ) {
				m_AssetBundle = m_download.assetBundle;
				if( m_AssetBundle == null ) {
					Debug.LogErrorFormat( "[CheckDownloadDone] m_download.assetBundle is null. assetbundleName:{0}", m_assetBundleName );
				}
				m_download.Dispose();
				m_download = null;
				return true;
			}
		}

		if( (m_request != null) && (m_request.isDone) ) {
			m_AssetBundle = m_request.assetBundle;
			if( m_AssetBundle == null ) {
				Debug.LogErrorFormat( "[CheckDownloadDone] m_request.assetBundle is null. assetbundleName:{0}", m_assetBundleName );
			}
			m_request = null;
			return true;
		}

		return false;
	}

	private readonly string			m_assetBundleName;
	private readonly string			m_filePath;
	private WWW						m_download;
	private AssetBundle				m_AssetBundle;
	private int						m_refCount;
	private bool					m_destroyed;
	private string					m_error;
	private AssetBundleCreateRequest	m_request;
}
