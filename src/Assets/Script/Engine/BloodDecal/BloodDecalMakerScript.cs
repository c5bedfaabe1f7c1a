/*
 * Spawns blood decal meshes around a hit point: each call clones the next prefab from m_decals in
 * turn, then places it a fixed distance along a direction pitched by m_sprayPitch from the given
 * rotation and scales it by the given radius.
 */
using UnityEngine;

namespace Assets.Script.Engine.BloodDecal
{
    public class BloodDecalMakerScript : MonoBehaviour, IBloodDecalMaker
    {
        #region Public Fields

        /// <summary>
        /// Must hold at least one prefab; an empty array makes AddBloodDecal fail on the index.
        /// </summary>
        public DecalMeshScript[]            m_decals = new DecalMeshScript[0];

        #endregion

        #region Private Fields

        private int                         m_decalSelectIndex = 0;
        
        private Quaternion                  m_sprayRotation;
        private Quaternion                  m_sprayInvRotation;

        [SerializeField]
        private float                       m_sprayPitch = 45;

        #endregion

        #region MonoBehaviour Methods

        private void Awake()
        {
            // Computed once in Awake, so changing m_sprayPitch later does not affect these
            // rotations.
            this.m_sprayRotation = Quaternion.Euler(this.m_sprayPitch, 0, 0);
            this.m_sprayInvRotation = Quaternion.Euler(-this.m_sprayPitch, 0, 0);
        }

        private void OnDestroy()
        {
        }

        #endregion

        #region Public Interface

        public DecalMeshScript AddBloodDecal(Vector3 position, Quaternion rotation, float radius)
        {
            if (this.gameObject == null)
            {
                return null;
            }

            var instance = Instantiate(this.m_decals[m_decalSelectIndex]);
            if (instance == null)
            {
                return null;
            }

            this.SetTransform(instance.transform, position, rotation, radius);
            this.NextDecalSelectIndex();
            return instance;
        }

        public void Delete()
        {
            Destroy(this.gameObject);
        }

        #endregion

        #region Private Method

        private void SetTransform(Transform transform, Vector3 position, Quaternion rotation, float radius)
        {
            Quaternion invRotation = rotation * this.m_sprayInvRotation;
            Quaternion sprayRotation = rotation * this.m_sprayRotation;
            
            // With an identity rotation and 45 degrees of pitch this is (0, -0.707, 0.707), so the
            // decal sits about 1.41 down and 1.41 forward of position.
            Vector3 sprayToward = sprayRotation * Vector3.forward;
            transform.position = position + sprayToward * 2.0f;
            transform.rotation = invRotation;
            
            float rand = Random.Range(2, 4);
            
            // Width and depth scale with radius times the random factor; height stays 4.
            transform.localScale = new Vector3(radius * rand, 4, radius * rand);
        }

        private void NextDecalSelectIndex()
        {
            // Cycles through the prefabs: with three, the indices go 0, 1, 2, 0.
            this.m_decalSelectIndex++;
            if (this.m_decalSelectIndex >= this.m_decals.Length)
            {
                this.m_decalSelectIndex = 0;
            }
        }
        #endregion
    }
}
