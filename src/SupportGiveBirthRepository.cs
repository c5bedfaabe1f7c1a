using Assets.Script.Engine;
using ResourceProcessScript;

/// <summary>
/// Loads the give-birth set of the player's support choice (DataManager.m_supportGiveBirthSets by
/// index) and keeps it while it is the activated one.
/// </summary>
public class SupportGiveBirthRepository
{
	private IAssetHandle m_handle;
	private int m_activatedIndex = -1;

	public bool NowLoading
	{
		get { return m_handle != null && !m_handle.IsLoaded; }
	}

	/// <summary>
	/// Null while nothing is activated or it is still loading.
	/// </summary>
	public SupportGiveBirthSet ActivatedSet
	{
		get
		{
			if (m_handle == null || !m_handle.IsLoaded)
				return null;
			return m_handle.GetAsset<SupportGiveBirthSet>();
		}
	}

	public void Activate(int index)
	{
		if (m_handle != null && m_activatedIndex == index)
			return;

		DeleteActivatedSet();

		string[] paths = Engine.Instance.DataManager.m_supportGiveBirthSets;
		if (paths == null || index < 0 || index >= paths.Length || string.IsNullOrEmpty(paths[index]))
			return;

		m_handle = AssetBundleUtil.GetAssetHandle<SupportGiveBirthSet>(paths[index], LoadPolicy.AsyncAsset, true);
		m_activatedIndex = index;
	}

	public void DeleteActivatedSet()
	{
		if (m_handle != null)
		{
			m_handle.Dispose(DeleteMode.Delay);
			m_handle = null;
		}
		m_activatedIndex = -1;
	}
}
