using UnityEngine;

namespace Assets.Script.Engine.WeaponTrail
{
	/// <summary>
	/// The trail drawn behind one weapon bone during attacks: started for a hit's trail window,
	/// advanced with the animation, reset between hits, hidden with the creature.
	/// </summary>
	public interface IWeaponTrailDrawer
	{
		void Disable();
		void Update(float deltaTime);
		void Start();
		void Start(float trailStartTime, float trailEndTime, bool linkNext);
		void TryReset();
		void Reset();
		void OverrideMaterial(Material material);
		void RestoreMaterial();
		void Hide(bool isHide);
	}
}
