using System;
using UnityEngine;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ResourceProcessScript;

namespace Assets.Script
{
	/// <summary>
	/// Moves a preview-window camera around one creature (inventory, character info, ranking).
	/// One finger drag turns the view and tilts it, two fingers pinch-zoom; only touches inside
	/// the input rect count. The editor and standalone builds use the axes and the scroll wheel.
	/// </summary>
	public class CameraMoveManager
	{
		/// <summary>
		/// One camera value with its range. Speed is the change for a drag over the whole screen
		/// height. The pet value is taken by InitPet when the creature shows a pet, which needs
		/// more room; without it, it is the start value.
		/// </summary>
		[Serializable]
		public class InitValue
		{
			public float m_min;
			public float m_max;
			public float m_speed;
			public float m_value;
			public float m_petValue;

			public InitValue(float min, float max, float speed, float value)
				: this(min, max, speed, value, value)
			{
			}

			public InitValue(float min, float max, float speed, float value, float petValue)
			{
				m_min = min;
				m_max = max;
				m_speed = speed;
				m_value = value;
				m_petValue = petValue;
			}

			public float Clamp(float value)
			{
				return Mathf.Clamp(value, m_min, m_max);
			}
		}

		// Degrees turned by a drag over the whole screen width.
		const float YAW_SPEED = 360.0f;
		// Axis input runs from -1 to 1 each frame; this brings it close to a touch drag per second.
		const float AXIS_SCALE = 0.5f;

		Camera m_camera;
		Vector3 m_offset;
		bool m_rotateTarget;
		Rect m_inputRect;
		InitValue m_latitudeValue;
		InitValue m_distanceValue;
		InitValue m_fovValue;
		bool m_useZoom;
		bool m_placeInLateUpdate;

		float m_latitude;
		float m_longitude;
		float m_distance;
		float m_fov;

		CreatureScript m_target;

		/// <param name="offset">Shift of the looked-at point in the camera's own axes, so the
		/// creature sits off the middle of the screen.</param>
		/// <param name="rotateTarget">A sideways drag turns the creature instead of carrying the
		/// camera round it.</param>
		/// <param name="inputRect">Screen area whose touches move the camera.</param>
		/// <param name="useZoom">Pinch and scroll change distance and field of view.</param>
		/// <param name="longitude">Start angle of the camera round the creature, in degrees.</param>
		/// <param name="placeInLateUpdate">The camera is placed in LateUpdate, after the creature
		/// has been animated, instead of in Update.</param>
		public CameraMoveManager(Camera camera, Vector3 offset, bool rotateTarget, Rect inputRect,
			InitValue latitude, InitValue distance, InitValue fov,
			bool useZoom = true, float longitude = 0, bool placeInLateUpdate = false)
		{
			m_camera = camera;
			m_offset = offset;
			m_rotateTarget = rotateTarget;
			m_inputRect = inputRect;
			m_latitudeValue = latitude;
			m_distanceValue = distance;
			m_fovValue = fov;
			m_useZoom = useZoom;
			m_longitude = longitude;
			m_placeInLateUpdate = placeInLateUpdate;

			m_latitude = latitude.Clamp(latitude.m_value);
			m_distance = distance.Clamp(distance.m_value);
			m_fov = fov.Clamp(fov.m_value);
		}

		/// <summary>
		/// The camera is placed at once, so the first frame already shows the creature framed.
		/// The class needs nothing of its own here: the creature's camera height already differs by class.
		/// </summary>
		public void SetTarget(CreatureScript target, int classID)
		{
			m_target = target;
			PlaceCamera();
		}

		/// <summary>
		/// Takes the pet values when the creature shows a pet.
		/// </summary>
		public void InitPet()
		{
			if (Util.IsNull(m_target) || m_target.GetPetTransform() == null)
			{
				return;
			}

			m_latitude = m_latitudeValue.Clamp(m_latitudeValue.m_petValue);
			m_distance = m_distanceValue.Clamp(m_distanceValue.m_petValue);
			m_fov = m_fovValue.Clamp(m_fovValue.m_petValue);
			PlaceCamera();
		}

		/// <summary>
		/// Dresses the preview creature as given; the flags hide the parts the player chose to hide.
		/// </summary>
		public void SetTargetEquipItems(InventoryItem[] equipItems, bool invisibleHelmet, bool invisibleCloak,
			bool invisibleCostumeWeapon, bool invisibleCostumeArmor, bool invisibleCostumeUnderwear, bool invisiblePet)
		{
			if (Util.IsNull(m_target) || equipItems == null)
			{
				return;
			}

			m_target.UnEquipAllItems();
			m_target.EquipItems(equipItems, LoadPolicy.AsyncAsset, invisibleHelmet, invisibleCloak,
				invisibleCostumeWeapon, invisibleCostumeArmor, invisibleCostumeUnderwear, invisiblePet);
		}

		public void InvisibleEquip(InventoryItem item, bool invisible)
		{
			if (Util.IsNull(m_target) || item == null)
			{
				return;
			}

			m_target.InvisibleEquip(item, invisible);
		}

		public void Update()
		{
			if (m_camera == null || Util.IsNull(m_target))
			{
				return;
			}

			if (Util.IsEditor || Util.IsStandalone)
			{
				MoveByAxis();
			}
			else
			{
				MoveByTouch();
			}

			if (!m_placeInLateUpdate)
			{
				PlaceCamera();
			}
		}

		public void LateUpdate()
		{
			if (m_placeInLateUpdate)
			{
				PlaceCamera();
			}
		}

		void MoveByAxis()
		{
			float deltaTime = Engine.Engine.Instance.DeltaTime;
			float yaw = Input.GetAxis("Horizontal") * AXIS_SCALE * deltaTime;
			float pitch = Input.GetAxis("Vertical") * AXIS_SCALE * deltaTime;
			float zoom = Input.GetAxis("Mouse ScrollWheel") * AXIS_SCALE;
			Move(yaw, pitch, zoom);
		}

		void MoveByTouch()
		{
			if (Input.touchCount == 1)
			{
				Touch touch = Input.GetTouch(0);
				if (touch.phase != TouchPhase.Moved || !m_inputRect.Contains(touch.position))
				{
					return;
				}

				Move(touch.deltaPosition.x / Screen.width, touch.deltaPosition.y / Screen.height, 0);
			}
			else if (Input.touchCount == 2)
			{
				Touch touch0 = Input.GetTouch(0);
				Touch touch1 = Input.GetTouch(1);
				if (!m_inputRect.Contains(touch0.position) || !m_inputRect.Contains(touch1.position))
				{
					return;
				}

				float prevDist = ((touch0.position - touch0.deltaPosition) - (touch1.position - touch1.deltaPosition)).magnitude;
				float curDist = (touch0.position - touch1.position).magnitude;
				// Spreading the fingers gives a positive zoom, which brings the camera closer.
				Move(0, 0, (curDist - prevDist) / Screen.height);
			}
		}

		/// <summary>
		/// yaw and pitch are parts of the screen width and height; zoom is a part of the screen
		/// height, positive to come closer.
		/// </summary>
		void Move(float yaw, float pitch, float zoom)
		{
			if (m_rotateTarget)
			{
				m_target.transform.Rotate(0, -yaw * YAW_SPEED, 0);
			}
			else
			{
				m_longitude = Mathf.DeltaAngle(0, m_longitude + yaw * YAW_SPEED);
			}

			m_latitude = m_latitudeValue.Clamp(m_latitude + pitch * m_latitudeValue.m_speed);

			if (m_useZoom)
			{
				m_distance = m_distanceValue.Clamp(m_distance - zoom * m_distanceValue.m_speed);
				m_fov = m_fovValue.Clamp(m_fov - zoom * m_fovValue.m_speed);
			}
		}

		/// <summary>
		/// The camera looks from m_distance away at the creature's camera height, tilted by
		/// m_latitude and turned round it by m_longitude, the creature's facing counted from the
		/// front. The looked-at point is then shifted by m_offset in the camera's axes.
		/// </summary>
		void PlaceCamera()
		{
			if (m_camera == null || Util.IsNull(m_target))
			{
				return;
			}

			Vector3 center = m_target.Position + Vector3.up * m_target.StandCameraHeight;
			Quaternion rotation = Quaternion.Euler(m_latitude, m_longitude, 0);
			Vector3 direction = rotation * Vector3.forward;
			Vector3 lookAt = center + rotation * m_offset;

			m_camera.transform.position = lookAt - direction * m_distance;
			m_camera.transform.rotation = Quaternion.LookRotation(direction);
			m_camera.fieldOfView = m_fov;
		}
	}
}
