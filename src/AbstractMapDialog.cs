/*
 * Manages a map panel's markers for players and events drawn over a UITexture, turning rate
 * coordinates into texture-local positions. Player marks are keyed by NetID and event marks by
 * condition ID. Each mark is cloned from the explorationMark prefab on its first update, parented
 * to the texture, and reused after that. The public calls UpdatePlayerMark, SetEvent and
 * DisposeEvent do the shared bookkeeping and then call abstract hooks, so a subclass can add its
 * own behaviour. Subclasses also supply mark scale, tweens, sprite depth and rotation correction,
 * and UpdateEvent lets them clamp an event mark to a circle as a direction arrow.
 */
using System.Collections.Generic;
using UnityEngine;
using ServerLibrary.Packets;

public abstract class AbstractMapDialog : MonoBehaviour
{

	// common
	public ExplorationMark explorationMark;
	public UITexture texture;

	/// <summary>
	/// Player marks by NetID. UpdatePlayerMark adds entries, and only RemovePlayer destroys and
	/// removes them.
	/// </summary>
	private readonly Dictionary<NetID, ExplorationMark> m_markInstances = new Dictionary<NetID, ExplorationMark>();
	/// <summary>
	/// Event marks with the position they were first registered at, keyed by condition ID.
	/// UpdateEvent requires the ID to be present here.
	/// </summary>
	protected readonly Dictionary<int, EventInfo> m_eventInfos = new Dictionary<int, EventInfo>();
	protected string m_mapTexutreName = string.Empty;

	private float m_textureWidth;
	private float m_textureHeight;

	/// <summary>
	/// Extra sprite depth given to each new non-grand event mark. It cycles from 0 through 10, so
	/// overlapping marks stack in different orders.
	/// </summary>
	private int m_spriteAdditionalDepth = 0;

	protected abstract void SetEventImpl(int conditionID, bool isGrandEvent, float x, float y);
	protected abstract void DisposeEventImpl(int conditionID);
	protected abstract void UpdatePlayerMarkImpl(NetID netID, bool isMySelf,
												 float rateX, float rateY, float rotationY,
												 bool needHelp);

	protected abstract void SetEventMarkTweenImpl(ExplorationMark markInstance);
	protected abstract Quaternion GetRevisedRotation(float rotationY);
	protected abstract void SetMarkLocalScale(ExplorationMark markInstance);
	protected abstract void SetUISpriteDepth(ExplorationMark markInstance, int addtionalDepth);

	protected AbstractMapDialog()
	{}

	protected virtual void Awake()
	{
	}

	public void SetMapTextureName(string textureName)
	{
		m_mapTexutreName = textureName;
		texture.GetComponent<UITextureLoaderFromAssetBundle>().SetTextureName(m_mapTexutreName);
	}
	/// <summary>
	/// Scales x by the texture width and y by its height, negating y so that larger rates go down.
	/// For a 512x256 texture, rates (0.25, 0.5) give (128, -128).
	/// </summary>
	protected Vector2 CalcTexturePosition(float x, float y)
	{

		return new Vector2(texture.width * x, -texture.height * y);
	}

	private ExplorationMark CreatePlayerMark(bool isMySelf)
	{
		// Parenting the clone to the texture makes its localPosition texture-relative, and the
		// subclass decides its scale.
		ExplorationMark markInstance = Instantiate(explorationMark) as ExplorationMark;
		markInstance.transform.parent = texture.transform;
		SetMarkLocalScale(markInstance);
		markInstance.SetPayerMark(isMySelf);

		return markInstance;
	}

	private ExplorationMark CreateEventMark(bool isGrandEvent)
	{
		ExplorationMark markInstance = Instantiate(explorationMark) as ExplorationMark;
		markInstance.transform.parent = texture.transform;
		SetMarkLocalScale(markInstance);
		markInstance.SetEventMark(isGrandEvent);

		SetEventMarkTweenImpl(markInstance);

		// Non-grand marks take the current depth and then advance it. When the counter reaches 11
		// it wraps, so successive marks get 0, 1, ..., 10, 0 and so on.
		if (!isGrandEvent)
		{
			SetUISpriteDepth(markInstance, m_spriteAdditionalDepth++);
			if (m_spriteAdditionalDepth > 10)
			{
				m_spriteAdditionalDepth = 0;
			}
		}

		return markInstance;
	}
	/// <summary>
	/// The NetID's mark is created on the first call, and its player style from isMySelf is set
	/// only then. With reviseToTexturePosition false, x and y are used directly as local
	/// coordinates rather than rates. The hook always receives the unconverted x and y.
	/// </summary>
	public void UpdatePlayerMark(NetID netID, bool isMySelf,
								 float x, float y, float rotationY,
								 bool needHelp, bool reviseToTexturePosition = true)
	{
		ExplorationMark markInstance;
		if (m_markInstances.ContainsKey(netID))
		{
			markInstance = m_markInstances[netID];
		}
		else
		{
			markInstance = CreatePlayerMark(isMySelf);
			m_markInstances.Add(netID, markInstance);
		}

		if (reviseToTexturePosition)
		{
			Vector2 texturePosition = CalcTexturePosition(x, y);
			markInstance.transform.localPosition = texturePosition;
		}
		else
		{
			markInstance.transform.localPosition = new Vector3(x, y, 0);
		}
		// Only the own mark is rotated; other players' marks instead show or hide the help
		// indicator.
		if (isMySelf)
		{
			markInstance.UpdatePlayerMarkRotation(GetRevisedRotation(rotationY));
		}
		else
		{
			markInstance.EnableHelpMark(needHelp);
		}

		UpdatePlayerMarkImpl(netID, isMySelf, x, y, rotationY, needHelp);
	}

	/// <summary>
	/// The first call registers the mark with this position and grand flag. A repeat call with the
	/// same ID moves the existing mark but leaves the stored X, Y and IsGrandEvent unchanged.
	/// </summary>
	public void SetEvent(int conditionID, bool isGrandEvent, float x, float y)
	{
		ExplorationMark markInstance;

		Vector2 texturePosition = CalcTexturePosition(x, y);

		if (m_eventInfos.ContainsKey(conditionID))
		{
			markInstance = m_eventInfos[conditionID].Instance;
		}
		else
		{
			markInstance = CreateEventMark(isGrandEvent);
			EventInfo eventInfo = new EventInfo(conditionID, isGrandEvent, x, y, markInstance);
			m_eventInfos.Add(conditionID, eventInfo);
		}


		// Unity makes a destroyed mark compare equal to null, in which case the move and the
		// subclass hook are skipped.
		if (markInstance == null)
		{
			return;
		}

		markInstance.transform.localPosition = texturePosition;
		SetEventImpl(conditionID, isGrandEvent, x, y);
	}

	/// <summary>
	/// The subclass hook runs even when the ID was never registered.
	/// </summary>
	public void DisposeEvent(int conditionID)
	{
		if (m_eventInfos.ContainsKey(conditionID))
		{
			Destroy(m_eventInfos[conditionID].Instance.gameObject);
			m_eventInfos.Remove(conditionID);
		}

		DisposeEventImpl(conditionID);
	}

	/// <summary>
	/// conditionID must already be registered by SetEvent, because the dictionary indexer throws
	/// otherwise. If the stored event point lies within radius of the center, the mark sits on that
	/// point with an identity rotation and the flag false. Otherwise the mark is pinned to the
	/// circle edge in the point's direction.
	/// </summary>
	protected void UpdateEvent(int conditionID, Vector2 centerRatePosition, float radius)
	{
		EventInfo eventInfo = m_eventInfos[conditionID];
		ExplorationMark markInstance = eventInfo.Instance;
		if (markInstance == null)
			return;

		Vector2 centerTexturePosition = CalcTexturePosition(centerRatePosition.x, centerRatePosition.y);
		Vector2 arrowTexturePosition = CalcTexturePosition(eventInfo.X, eventInfo.Y);

		// The radius is compared in texture-local units, not in rates.
		Vector2 dirVectorCenterToArrow = arrowTexturePosition - centerTexturePosition;
		float distanceCenterToArrow = dirVectorCenterToArrow.magnitude;

		if (distanceCenterToArrow <= radius)
		{
			markInstance.transform.localPosition = arrowTexturePosition;
			markInstance.RotateArrow(Quaternion.identity, false);
		}
		else
		{
			// Example: center (0,0), point (300,400) and radius 100 give a distance of 500 and a
			// unit direction of (0.6,0.8), so the mark sits at (60,80) and is rotated along that
			// direction.
			dirVectorCenterToArrow.Normalize();
			Vector2 markTexturePosition = centerTexturePosition + radius * dirVectorCenterToArrow;
			markInstance.transform.localPosition = markTexturePosition;
			markInstance.RotateArrow(GetRevisedRotation(dirVectorCenterToArrow.ToDegree()), true);
		}
	}

	/// <summary>
	/// Unknown IDs are ignored, and no subclass hook is called here.
	/// </summary>
	public void RemovePlayer(NetID netID)
	{
		if (m_markInstances.ContainsKey(netID))
		{
			Destroy(m_markInstances[netID].gameObject);
			m_markInstances.Remove(netID);
		}
	}

	public virtual void SetTargetEventEffect(bool val, int conditionID)
	{
		if (m_eventInfos.ContainsKey(conditionID))
		{
			m_eventInfos[conditionID].Instance.SetTargetEventEffect(val);
		}
	}

	/// <summary>
	/// Read-only record of an event as SetEvent first registered it.
	/// </summary>
	protected class EventInfo
	{
		public EventInfo(int conditionID, bool isGrandEvent, float x, float y, ExplorationMark instance)
		{
			ConditionID = conditionID;
			IsGrandEvent = isGrandEvent;
			X = x;
			Y = y;
			Instance = instance;
		}

		public int ConditionID { get; private set; }
		public bool IsGrandEvent { get; private set; }
		public float X { get; private set; }
		public float Y { get; private set; }
		public ExplorationMark Instance { get; private set; }
	}
}
