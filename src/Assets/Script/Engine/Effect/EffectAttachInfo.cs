using UnityEngine;

namespace Assets.Script.Engine.Effect
{
	/// <summary>
	/// What to attach as an effect and how: the effect itself (a prefab, an effect table id, or the
	/// asset path of a prefab loaded later), where it goes (an offset from the owner, or a place in
	/// the world), the bone it follows, whether it is left behind (Dettach) or must be shown even
	/// when effects are thinned out (Important), and the other transform a linking effect reaches
	/// to.
	/// </summary>
	public class EffectAttachInfo
	{
		public EffectAttachInfo(GameObject prefab)
		{
			Prefab = prefab;
			TableID = EffectTableID.Invalid;
			Rotation = Quaternion.identity;
			WorldRot = Quaternion.identity;
		}

		public EffectAttachInfo(EffectTableID tableID)
		{
			TableID = tableID;
			Rotation = Quaternion.identity;
			WorldRot = Quaternion.identity;
		}

		/// <summary>
		/// From a prefab set in the data, or failing that the asset path of one; null when neither
		/// is given.
		/// </summary>
		public static EffectAttachInfo Create(GameObject prefab, string prefabAssetPath)
		{
			if (prefab != null)
			{
				return new EffectAttachInfo(prefab);
			}
			if (!string.IsNullOrEmpty(prefabAssetPath))
			{
				var info = new EffectAttachInfo(EffectTableID.Invalid);
				info.EffectPrefabAssetPath = prefabAssetPath;
				return info;
			}
			return null;
		}

		public GameObject Prefab { get; private set; }
		public EffectTableID TableID { get; private set; }
		public string EffectPrefabAssetPath { get; private set; }

		/// <summary>
		/// True when the effect is placed by an offset from its owner (SetLocalCoordTransform),
		/// false when placed in the world (SetWorldCoordTransform).
		/// </summary>
		public bool IsLocalCoord { get; private set; }
		public Vector3 Position { get; private set; }
		public Quaternion Rotation { get; private set; }
		public bool IgnoreScale { get; private set; }

		/// <summary>
		/// Where the effect stands in the world; kept up to date by the handle until its prefab has
		/// loaded.
		/// </summary>
		public Vector3 WorldPos;
		public Quaternion WorldRot;

		public string AttachBoneName;
		public bool Dettach;
		public bool Important;
		public Transform OtherTransform;
		public Transform ParentTransform;

		public void SetLocalCoordTransform(Vector3 position)
		{
			SetLocalCoordTransform(position, Quaternion.identity, false);
		}

		public void SetLocalCoordTransform(Vector3 position, bool ignoreScale)
		{
			SetLocalCoordTransform(position, Quaternion.identity, ignoreScale);
		}

		public void SetLocalCoordTransform(Vector3 position, Quaternion rotation, bool ignoreScale)
		{
			IsLocalCoord = true;
			Position = position;
			Rotation = rotation;
			IgnoreScale = ignoreScale;
		}

		public void SetWorldCoordTransform(Vector3 position)
		{
			SetWorldCoordTransform(position, Quaternion.identity);
		}

		public void SetWorldCoordTransform(Vector3 position, Quaternion rotation)
		{
			IsLocalCoord = false;
			Position = position;
			Rotation = rotation;
			WorldPos = position;
			WorldRot = rotation;
		}
	}
}
