/*
 * Puts Unity asset loads behind IAssetRequest. AssetRequestFull forwards an asynchronous
 * AssetBundleRequest, while AssetRequestSyncFull holds an asset that is already loaded and always
 * reports done.
 */
using UnityEngine;


public class AssetRequestFull : IAssetRequest
{
	public AssetRequestFull( AssetBundleRequest request )
	{
		m_request		= request;
	}

	public bool IsDone {
		get {
			return m_request.isDone;
		}
	}

	public Object Asset {
		get {
			return m_request.asset;
		}
	}

    public float Progress
    {
        get
        {
            // Reports exactly 1 once done, whatever the request's own progress value is.
            return IsDone ? 1.0f : m_request.progress;
        }
    }

	private readonly AssetBundleRequest	m_request;
}


public class AssetRequestSyncFull : IAssetRequest
{
	public AssetRequestSyncFull( Object	asset )
	{
		m_asset		= asset;
	}

	public bool IsDone {
		get {
			return true;
		}
	}

	public Object Asset {
		get {
			return m_asset;
		}
	}

	public float Progress
	{
        get
        {
            return 1.0f;
        }
    }

	private readonly Object				m_asset;
}
