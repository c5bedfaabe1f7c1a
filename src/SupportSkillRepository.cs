using Assets.Script.Engine;
using ResourceProcessScript;

/// <summary>
/// Loads the support skill of the player's royal rank (DataManager.m_supportSkills, rank 2 first)
/// and keeps it while the rank's support is activated.
/// </summary>
public class SupportSkillRepository
{
	// The first royal rank that has a support skill.
	private const int FirstSupportRoyalRank = 2;

	private IAssetHandle m_handle;
	private int m_activatedRoyalRank = -1;

	public bool NowLoading
	{
		get { return m_handle != null && !m_handle.IsLoaded; }
	}

	public void Activate(int royalRank)
	{
		if (m_handle != null && m_activatedRoyalRank == royalRank)
			return;

		DeleteActivated();

		string[] paths = Engine.Instance.DataManager.m_supportSkills;
		int index = royalRank - FirstSupportRoyalRank;
		if (paths == null || index < 0 || index >= paths.Length || string.IsNullOrEmpty(paths[index]))
			return;

		m_handle = AssetBundleUtil.GetAssetHandle<SupportSkillScript>(paths[index], LoadPolicy.AsyncAsset, true);
		m_activatedRoyalRank = royalRank;
	}

	public void DeleteActivated()
	{
		if (m_handle != null)
		{
			m_handle.Dispose(DeleteMode.Delay);
			m_handle = null;
		}
		m_activatedRoyalRank = -1;
	}
}
