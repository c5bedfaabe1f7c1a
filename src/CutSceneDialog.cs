/*
 * Swaps each listed sprite to the name for the player's class when the object starts. Start reads
 * the class ID once from the engine's player info and passes it to every entry in m_changeSprite.
 * Each entry then picks one of its six configured names.
 */
using UnityEngine;
using System.Collections.Generic;

public class CutSceneDialog : MonoBehaviour
{
    private int m_classType;
    public DynamicClassSprite[] m_changeSprite;
    
    [System.Serializable]
    public class DynamicClassSprite
    {
        public UISprite m_sprite;
        private readonly List<string> m_heroSpriteNames = new List<string>();

        public string m_heroClass0;
        public string m_heroClass1;
        public string m_heroClass2;
        public string m_heroClass3;
        public string m_heroClass4;
        public string m_heroClass5;

        /// <summary>
        /// Appends the six names in class order and indexes by classid. The first six entries
        /// always hold these names, so classid must be 0–5 or the lookup throws.
        /// </summary>
        public void SetSpriteName(int classid)
        {
            m_heroSpriteNames.Add(m_heroClass0);
            m_heroSpriteNames.Add(m_heroClass1);
            m_heroSpriteNames.Add(m_heroClass2);
            m_heroSpriteNames.Add(m_heroClass3);
            m_heroSpriteNames.Add(m_heroClass4);
            m_heroSpriteNames.Add(m_heroClass5);

            m_sprite.spriteName = m_heroSpriteNames[classid];
        }
    }

	// Use this for initialization
	private void Start () 
    {
        m_classType = Assets.Script.Engine.Engine.Instance.PlayerInfo.ClassID;

        for (int i = 0; i < m_changeSprite.Length; ++i)
        {
            m_changeSprite[i].SetSpriteName(m_classType);
        }
	}	
}
