using UnityEngine;

namespace Assets.Script.Engine.Effect
{
	/// <summary>
	/// Plays the sounds of effects through the audio controller: standing at a point in the world,
	/// or following a transform. An empty audio id plays nothing (null).
	/// </summary>
	public static class EffectCreator
	{
		public static AudioObject CreateStandAloneAudio(string audioID, Vector3 position, float volume = 1f)
		{
			if (string.IsNullOrEmpty(audioID))
				return null;

			AudioObject audioObject = AudioController.Play(audioID, volume, 0f, 0f);
			if (audioObject != null)
				audioObject.transform.position = position;
			return audioObject;
		}

		public static AudioObject CreateAttachedAudio(string audioID, Transform parent)
		{
			if (string.IsNullOrEmpty(audioID))
				return null;

			return AudioController.Play(audioID, parent);
		}
	}
}
