/*
 * Plays a multi-kill effect. It spawns the effect prefab chosen by kill count under effectParent,
 * colours the shared label and its background for that entry, sets the text, and optionally plays
 * a narration sound.
 */
using UnityEngine;

public class MultiKillComponent : MonoBehaviour {

    public const int MULTI_KILL_MAX = 6;
    public GameObject effectParent;
    public UILabel effectLabel;
    public UISprite effectLabelBackground;

    [SerializeField]
    private EffectData[] effectDatas;
    
    
    [System.Serializable]
    private struct EffectData {
        public GameObject effect;
        
        public Color gradientTop;
        public Color gradientBottom;
        public Color backgroundColor;
    }

	public void AttachEffect(int killCount, string text, bool noSound = false) {
		// Kill counts are clamped into the array range. A count of 0 uses entry 0, and with six
		// entries a count of 9 uses entry 5.
		EffectData effectData = effectDatas[Mathf.Clamp(killCount - 1, 0, effectDatas.Length - 1)];

		GameObject newEffectData = (GameObject)Instantiate(effectData.effect);
		newEffectData.transform.parent = effectParent.transform;
		newEffectData.transform.localPosition = Vector3.zero;
		newEffectData.transform.localScale = Vector3.one;
		
		if(!string.IsNullOrEmpty(text)) {
			// The found child label must exist, but the gradient and background colours are set on
			// effectLabel and effectLabelBackground, and the text goes to the found label.
			UILabel textData = base.GetComponentInChildren<UILabel>(true);
			
			if(textData != null) {
				effectLabel.gradientTop = effectData.gradientTop;
				effectLabel.gradientBottom = effectData.gradientBottom;
				
				effectLabelBackground.color = effectData.backgroundColor;
				
				textData.text = text;
			}
		}

	    if (!noSound)
	    {
	        playSound(killCount);
	    }
    }

    private void playSound(int type) {
        string soundName = string.Empty;
        // Only counts 1 to 6 have a sound; any other count leaves the name empty and plays
        // nothing.
        switch (type)
        {
            case 1:
                soundName = "UI_teambattle_narr_kill";
                break;
            case 2:
                soundName = "UI_teambattle_narr_doublekill";
                break;
            case 3:
                soundName = "UI_teambattle_narr_triplekill";
                break;
            case 4:
                soundName = "UI_teambattle_narr_quadrakill";
                break;
            case 5:
                soundName = "UI_teambattle_narr_tetrakill";
                break;
            case 6:
                soundName = "UI_teambattle_narr_legendkill";
                break;
        }
        if (soundName != string.Empty)
            AudioController.Play(soundName);
    }
}
