/*
 * Keeps a flat decal under a pet. Each LateUpdate places it at the pet root's x and z and the
 * pet's Position height, pushes it forward by m_centerOffset along the pet's rotation, and scales
 * it by m_width and m_height. Its alpha fades as the root rises above Position. The alpha is
 * applied just before rendering, through the MeshRenderer material and the DecalMeshScript, each
 * only when it is enabled. OnDisable clears the pet, so a reused decal needs Initialize again.
 * InactivateDelay waits, fades out and then deactivates the object.
 */
using System.Collections;

using Assets.Script.Engine.Pet;
using UnityEngine;

namespace Assets.Script.Engine.Pet
{
	public class PetDecalScript : MonoBehaviour
	{
		private PetScript m_pet;
		private MeshRenderer m_renderer;
		private DecalMeshScript m_decalMeshScript;
		private float m_alphaInTheAir;

		private bool m_hide;
		public float m_width = 0.3f;
		public float m_height = 0.5f;
		public float m_centerOffset = 0.3f;
		private float m_fadeAlpha = 1.0f;
		private bool m_updateCalled;
		
		public void Initialize(PetScript pet)
		{
			m_pet = pet;

			if(Util.IsNull(m_pet))
				return;
			
			m_fadeAlpha = 1.0f;
			UpdateAlphaScaleInTheAir(pet);
		}

		public void Hide(bool hide)
		{
			m_hide = hide;
		}
		
		private void OnDisable()
		{
			m_hide = false;
			m_updateCalled = false;
			m_pet = null;
		}

		private void Start ()
		{
			m_renderer = GetComponent<MeshRenderer>();
			m_decalMeshScript = GetComponent<DecalMeshScript>();
		}

		private void UpdateAlphaScaleInTheAir(PetScript pet)
		{
			var height = pet.RootTransform.position.y - pet.Position.y;
			height = Mathf.Max(height - 0.3f, 0);
			// Example: a root 0.65 above Position gives (0.65 - 0.3) / 0.7 = 0.5, so the alpha is
			// 0.5. At 0.3 or below the alpha is 1, and at 1.0 or above it is 0.
			var alphaRatio = Mathf.Clamp01(height / 0.7f);
			m_alphaInTheAir = 1f - alphaRatio;
		}

		private void UpdateRotation()
		{
			transform.rotation = m_pet.Rotation;
		}

		private void ApplyScale()
		{
			transform.localScale = new Vector3(m_width, 1, m_height);
		}

		private void SetAlpha(float alpha)
		{
			if (m_renderer != null && m_renderer.enabled)
			{
				m_renderer.material.SetFloat(ShaderProperties.ControlAlphaProperty, alpha);
			}
			
			if (m_decalMeshScript != null && m_decalMeshScript.enabled)
			{
				m_decalMeshScript.SetAlpha(alpha);
			}
		}
		
		private void ApplyAlpha()
		{
			var alpha = (m_hide) ? 0f : m_fadeAlpha * m_alphaInTheAir;
			SetAlpha(alpha);
		}

		private void LateUpdate()
		{
			if (Util.IsNull(m_pet))
				return;
			
			// Rotation is copied only on the first LateUpdate after enabling, so later turns of
			// the pet do not turn the decal.
			if (!m_updateCalled)
			{
				UpdateRotation();
				m_updateCalled = true;
			}
			
			var position = m_pet.Position;
			var rootPosition = m_pet.RootTransform.position;
			transform.position = new Vector3(rootPosition.x, position.y, rootPosition.z) + m_pet.Rotation * Vector3.forward * m_centerOffset;
			
			UpdateAlphaScaleInTheAir(m_pet);
			ApplyScale();
		}

		private void OnWillRenderObject()
		{
			if (Util.IsNull(m_pet))
				return;
			
			ApplyAlpha();
		}
		
		private IEnumerator DestroyDelayCoroutine(float delayTime, float fadeoutTime)
		{
			yield return new WaitForSeconds(delayTime);
			
			var remainTime = fadeoutTime;
			while(remainTime > 0f)
			{
				remainTime -= Time.deltaTime;
				m_fadeAlpha = remainTime / fadeoutTime;
				ApplyAlpha();
				yield return null;
			}
			m_fadeAlpha = 0f;
			ApplyAlpha();
			
			gameObject.SetActive(false);
		}
		
		public void InactivateDelay(float delayTime, float fadeoutTime)
		{
			if (gameObject.activeSelf)
			{
				StartCoroutine(DestroyDelayCoroutine(delayTime, fadeoutTime));
			}
		}
	}
}
