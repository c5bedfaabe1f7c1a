using UnityEngine;

namespace Assets.Script.Engine.Effect
{
	/// <summary>
	/// What to attach and how: the effect prefab (or the table id or asset path it is found by),
	/// where it sits (local to the bone/parent, or in world space), whether it stays linked to the
	/// owner (Dettach leaves it in the world where it was placed), whether it may be dropped when
	/// too many effects play (Important), and the other transform its link scripts follow.
	/// </summary>
	public class EffectAttachInfo
	{
		public bool Dettach;
		public bool Important;
		public Transform OtherTransform;
		public Transform ParentTransform;
		public string AttachBoneName;

		private readonly GameObject m_effectPrefab;
		private readonly EffectTableID m_effectID = EffectTableID.Invalid;
		private readonly string m_effectPrefabAssetPath;

		public EffectAttachInfo(GameObject effectPrefab)
		{
			m_effectPrefab = effectPrefab;
			SetLocalCoordTransform(Vector3.zero);
		}

		public EffectAttachInfo(EffectTableID effectID)
		{
			m_effectID = effectID;
			SetLocalCoordTransform(Vector3.zero);
		}

		private EffectAttachInfo(string effectPrefabAssetPath)
		{
			m_effectPrefabAssetPath = effectPrefabAssetPath;
			SetLocalCoordTransform(Vector3.zero);
		}

		/// <summary>
		/// From a table's effect prefab, or else its asset path (loaded when attached); null when
		/// the table names neither.
		/// </summary>
		public static EffectAttachInfo Create(GameObject effectPrefab, string effectPrefabAssetPath)
		{
			if (effectPrefab != null)
				return new EffectAttachInfo(effectPrefab);
			if (!string.IsNullOrEmpty(effectPrefabAssetPath))
				return new EffectAttachInfo(effectPrefabAssetPath);
			return null;
		}

		public GameObject EffectPrefab { get { return m_effectPrefab; } }

		public EffectTableID EffectID { get { return m_effectID; } }

		public string EffectPrefabAssetPath { get { return m_effectPrefabAssetPath; } }

		public bool IsWorldCoord { get; private set; }
		public Vector3 LocalPos { get; private set; }
		public Quaternion LocalRot { get; private set; }
		/// <summary>
		/// A local effect keeps its own scale instead of taking the parent's.
		/// </summary>
		public bool IgnoreScale { get; private set; }
		public Vector3 WorldPos { get; set; }
		public Quaternion WorldRot { get; set; }

		public void SetLocalCoordTransform(Vector3 localPos)
		{
			SetLocalCoordTransform(localPos, Quaternion.identity, false);
		}

		public void SetLocalCoordTransform(Vector3 localPos, bool ignoreScale)
		{
			SetLocalCoordTransform(localPos, Quaternion.identity, ignoreScale);
		}

		public void SetLocalCoordTransform(Vector3 localPos, Quaternion localRot, bool ignoreScale)
		{
			IsWorldCoord = false;
			LocalPos = localPos;
			LocalRot = localRot;
			IgnoreScale = ignoreScale;
		}

		public void SetWorldCoordTransform(Vector3 worldPos)
		{
			SetWorldCoordTransform(worldPos, Quaternion.identity);
		}

		public void SetWorldCoordTransform(Vector3 worldPos, Quaternion worldRot)
		{
			IsWorldCoord = true;
			WorldPos = worldPos;
			WorldRot = worldRot;
		}
	}
}
