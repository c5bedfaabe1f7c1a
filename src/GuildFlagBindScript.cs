using UnityEngine;

/// <summary>
/// Sits on a guild flag model and names its four painted parts: the base, the line, the main mark
/// and the sub mark.
/// </summary>
public class GuildFlagBindScript : MonoBehaviour
{
	public Renderer m_baseRenderer;
	public Renderer m_lineRenderer;
	public Renderer m_mainRenderer;
	public Renderer m_subRenderer;
}
