/*
 * Shows one outer elemental slot: icon, level text, selection marker and a level-up animation that
 * hides itself when its trigger reports the end.
 */
using ServerLibrary.Packets;
using UnityEngine;

public class OuterElementalInfo : MonoBehaviour
{
	[SerializeField]
	private UITextureLoaderFromAssetBundle m_elementalIcon;
    [SerializeField]
    private UITextureLoaderFromAssetBundle m_elementalIconBG;
    [SerializeField]
    private UILabel m_elementalLevel;
    [SerializeField]
    private UISprite m_selectIcon;
	[SerializeField]
	private UIAnimationEventTrigger m_levelupAnimation;

    private int m_index;

    void OnEnable()
    {
        // OnFinishedAnimaion is attached here so the animation object is switched off again after
        // SetLevelupAnimation turns it on.
        m_levelupAnimation.onFinishedEvent += OnFinishedAnimaion;
    }

    void OnDisable()
    {
    }

    public void SetData( ElementalType type, int innerLevel, int outerLevel,long outerExp)
    {
        ElementalTableInfo outerInfo = ElementalTable.Get(type, ElementalSocketType.Outer, outerLevel);
        m_elementalIcon.SetTextureName(outerInfo.IconURL);
        m_elementalIconBG.SetTextureName(outerInfo.IconURL);

        // At or below the inner level the fill is experience progress, e.g. outerExp 30 with
        // NeedExp 120 gives 0.25; an outer level above the inner level is drawn full.
        m_elementalIcon.GetComponent<UITexture>().fillAmount = outerLevel <= innerLevel ? (float)(outerExp) / (float)outerInfo.NeedExp : 1.0f;
        m_elementalLevel.text = UIStringDatas.GetString(UIStringDatas.StringData.ReadableLevel, outerLevel);
    }

    public void SetSelect(bool isActive)
    {
        m_selectIcon.gameObject.SetActive(isActive);
    }

    public void SetLevelupAnimation()
    {
        m_levelupAnimation.gameObject.SetActive(true);
    }

	public void OnFinishedAnimaion(GameObject target)
	{
		m_levelupAnimation.gameObject.SetActive(false);
	}

    public void RefreshIcon()
    {
    }

}
