/*
 * Starts engine setup on Awake, calling InitEngine before TryDummyStarter.
 */
using UnityEngine;


namespace Assets.Script.Engine
{
	public class SceneEntryScript : MonoBehaviour
	{
		public EngineInitializerScript	m_engineInitializer;


		void Awake()
		{
            m_engineInitializer.InitEngine();
			m_engineInitializer.TryDummyStarter();
		}
	}
}
