/*
 * Defines three polled load operations built on AssetBundleManagerCore. The first waits until its
 * bundle is loaded and then requests one asset from it. The second loads a base level bundle and
 * then an optional additional one. The third loads the bundle manifest, stores it on the core and
 * unloads its bundle. Callers keep calling Update while it returns true and check IsDone. Errors
 * arrive through the out parameter of GetLoadedAssetBundle and are kept in m_DownloadingError.
 */
using System;
using UnityEngine;

public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
{
	string m_AssetName;
	string m_DownloadingError;
	Type m_Type;
	protected IAssetRequest m_Request;
	protected readonly AssetBundleManagerCore m_core;



	/// <summary>
	/// When async is false the bundle must already be loaded, because BlockLoad tries once and only
	/// logs on failure. With async true the request is made later by Update.
	/// </summary>
	public AssetBundleLoadAssetOperationFull(string assetBundleName, string assetName, Type type, AssetBundleManagerCore core, bool async)
	{
		m_assetBundleName = assetBundleName;
		m_AssetName = assetName;
		m_Type = type;
		m_core = core;

		if (async == false)
		{
			BlockLoad();
		}
	}

	void BlockLoad()
	{
		var bundleRef = m_core.GetLoadedAssetBundle(m_assetBundleName, out m_DownloadingError);
		if (bundleRef == null)
		{
			Debug.LogErrorFormat("[GetLoadedAssetBundle Fail] AssetBundle:{0} Asset:{1}", m_assetBundleName, m_AssetName);
			return;
		}

		// The blocking path passes false here, while Update passes true.
		m_Request = bundleRef.GetRequest(m_AssetName, m_Type, false);
		if (m_Request == null)
		{
			Debug.LogErrorFormat("[bundleRef.GetRequest Fail] AssetBundle:{0} Asset:{1}", m_assetBundleName,m_AssetName);
		}
	}

	public override T GetAsset<T>()
	{
		// Any bundle error makes this return null, whatever state the request is in.
		if (m_DownloadingError != null)
		{
			return null;
		}
		if (m_Request != null && m_Request.IsDone)
		{
			// Returns null while the request is still running, or when the asset is not a T.
			return m_Request.Asset as T;
		}
		return null;
	}

	public override UnityEngine.Object GetAsset()
	{
		if (m_DownloadingError != null)
			return null;
		if (m_Request != null && m_Request.IsDone)
		{
			return m_Request.Asset;
		}
		return null;
	}

	public override float Progress
	{
		get
		{
			// Reports 1 as soon as IsDone holds, including the error case, and 0 before any
			// request exists. Calling IsDone here also logs the error on each such call.
			if (IsDone())
				return 1;
			if (m_Request == null)
				return 0;

			return m_Request.Progress;
		}
	}

	public override bool Update()
	{
		// Once a request exists, Update has nothing left to do and returns false; the request's
		// own IsDone and Progress take over.
		if (m_Request != null)
			return false;

		var bundleRef = m_core.GetLoadedAssetBundle(m_assetBundleName, out m_DownloadingError);
		if (bundleRef != null)
		{
			m_Request = bundleRef.GetRequest(m_AssetName, m_Type, true);
			return false;
		}
		// Still waiting for the bundle, so the caller should call again. If the lookup set an
		// error, IsDone now reports the operation as finished.
		return true;
	}

	public override bool IsDone()
	{
		// An error with no request counts as finished, so callers stop waiting. The error is
		// logged every time this is called.
		if (m_Request == null && m_DownloadingError != null)
		{
			Debug.LogError(m_DownloadingError);
			return true;
		}

		return m_Request != null && m_Request.IsDone;
	}

	public override string Error
	{
		get { return m_DownloadingError; }
	}
}


public class AssetBundleLoadLevelOperationFull : AssetBundleLoadLevelOperation
{
	protected string m_levelAssetBundleName;
	protected string m_addLevelAssetBundleName;
	readonly System.Collections.Generic.List<string> m_pinnedAssetBundles;
	readonly Action<string, bool, bool> m_onLoadAssetBundle;
	readonly AssetBundleManagerCore m_core;

	enum UpdateState
	{
		BaseLoad,
		AddLoad,
		Done,
	}

	UpdateState m_updateState;

	protected string m_DownloadingError;

	/// <summary>
	/// The base bundle's load is started at once through the callback. The additional bundle is
	/// requested only after the base one is loaded.
	/// </summary>
	public AssetBundleLoadLevelOperationFull(string levelAssetBundleName, string addLevelAssetBundleName, Action<string, bool, bool> onLoadAssetBundle, AssetBundleManagerCore core)
	{
		m_levelAssetBundleName = levelAssetBundleName;
		m_addLevelAssetBundleName = addLevelAssetBundleName;

		m_onLoadAssetBundle = onLoadAssetBundle;
		m_core = core;

		// 최초
		m_onLoadAssetBundle(m_levelAssetBundleName, false, true);
	}

	/// <summary>
	/// Moves through BaseLoad, AddLoad and Done. For example, with an empty additional name, the
	/// first Update that finds the base bundle loaded jumps straight to Done and returns false.
	/// </summary>
	public override bool Update()
	{
		if (m_updateState == UpdateState.Done) return false;

		switch (m_updateState)
		{
			// 기초 리소스 로딩
			case UpdateState.BaseLoad:
				var bundleRef = m_core.GetLoadedAssetBundle(m_levelAssetBundleName, out m_DownloadingError);
				if (bundleRef != null)
				{
					if (string.IsNullOrEmpty(m_addLevelAssetBundleName))
					{
						m_updateState = UpdateState.Done;
						return false;
					}
					else
					{
						m_onLoadAssetBundle(m_addLevelAssetBundleName, false, true);

						m_updateState = UpdateState.AddLoad;
					}
				}
				// Returns true while waiting, including on the call that has just requested the
				// additional bundle.
				return true;

			case UpdateState.AddLoad:
				var addBundleRef = m_core.GetLoadedAssetBundle(m_addLevelAssetBundleName, out m_DownloadingError);
				if(addBundleRef != null)
				{
					m_updateState = UpdateState.Done;
					return false;
				}
				else
				{
					return true;
				}

			default:
				return true;
		}

	}

	public override bool IsDone()
	{
		// Each Update overwrites m_DownloadingError, so this reflects only the latest bundle
		// lookup. Any error ends the operation, whatever its state.
		if (m_DownloadingError != null)
		{
			Debug.LogWarning(m_DownloadingError);
			return true;
		}

		return m_updateState == UpdateState.Done;
	}
}


public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
{
	bool m_setManifestDone;
	/// <summary>
	/// Always built in async mode, so the manifest request is made through the base Update rather
	/// than a blocking load.
	/// </summary>
	public AssetBundleLoadManifestOperation(string bundleName, string assetName, Type type, AssetBundleManagerCore core)
		: base(bundleName, assetName, type, core, true)
	{
	}
	
	public override bool Update()
	{
		// The base result is ignored here; completion is judged from the request directly.
		base.Update();

		if (m_Request != null && m_Request.IsDone)
		{
			SetManifestToCore();
			return false;
		}

		return true;
	}

	public override bool IsDone()
	{
		var done = base.IsDone();
		if (done)
			SetManifestToCore();

		return done;
	}

	/// <summary>
	/// The flag is needed because both Update and IsDone reach this method. The manifest is read
	/// before the bundle is unloaded. In the error case GetAsset yields null, so null is stored on
	/// the core.
	/// </summary>
	void SetManifestToCore()
	{
		if (m_setManifestDone) return;

		m_setManifestDone = true;

		m_core.AssetBundleManifestObject = this.GetAsset<UnityEngine.AssetBundleManifest>();
		m_core.UnloadAssetBundle(m_assetBundleName, DeleteMode.Immidiate);
	}
}
