/*
 * Shows one dispatch reward as an icon, count and grade text, plus two bars whose X scale is a
 * drop rate stored in units of 1/10000. The normal bar shows the base rate, while the bonus bar
 * and percentage label show the rate with plusRate added. ChangeProbability later either snaps
 * those two to a new rate or animates them there over m_directTime seconds.
 */
using UnityEngine;
using System.Collections;

public class DispatchRewardListRenderer : MonoBehaviour
{
    /// <summary>
    /// Rates are divided by this, so 10000 is 100 percent: a rate of 2500 gives a bar scale of 0.25
    /// and the label 25 percent.
    /// </summary>
    const float MaxRate = 10000f;

    public UITextureLoaderFromAssetBundle m_textureLoader;

    public UILabel m_countLabel;                                  // 카운터 표시 라벨 
    public UILabel m_eventLabel;                                  // 이벤트로 인한 중복 
    public UILabel m_probabilityLabel;                            // 확률 라벨  
    public UILabel m_gradelabel;                                  // 등급 라벨

    public UISprite m_normalProbabilitySprite;
    public UISprite m_BonusProbabillitySprite;

    public float m_directTime = 1.0f;
    
    // 보상 리스트 렌던러 정보 설정 
    public void SetData(DispatchRewardInfo.DispatchRewardData baseRewardData, DispatchRewardInfo.DispatchRewardData data, int plusRate)
    {
        m_textureLoader.SetTextureName(UIUnitConverter.MissionRewardTypeToIcon(data.m_type, data.m_value));

        m_countLabel.text = UIUnitConverter.GetRewardCountString(data.m_type, data.m_value);

        m_gradelabel.text = UIUnitConverter.GetPackageItemGradeName(data.m_type, data.m_value);

        // 기본 확률 처리
        float normalRate = (float)(baseRewardData.m_rate / MaxRate);
        m_normalProbabilitySprite.gameObject.transform.localScale = new Vector3(normalRate, 1, 1);

        // 이벤트 처리  
        m_eventLabel.gameObject.SetActive(plusRate > 0);
        if (plusRate > 0)
        {
            m_eventLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.EventDispatchDropPercent),(plusRate / 100));
        }

        // 추가보너스 확률 처리 
        float rate = (float)(data.m_rate + plusRate) / MaxRate;
        // For example, m_rate 2500 and plusRate 500 give 3000 / 10000 = 0.3, which the p0 format
        // shows as 30 percent.
        m_probabilityLabel.text = rate.ToString("p0");
        m_BonusProbabillitySprite.gameObject.transform.localScale = new Vector3(rate, 1, 1);
    }

    public void ChangeProbability(DispatchRewardInfo.DispatchRewardData data, bool isDispatch, int plusRate)
    {
        if (!isDispatch)
        {
            StartCoroutine(DirectProbability(data, plusRate));
        }
        else
        {
            float rate = (float)(data.m_rate + plusRate) / MaxRate;
            m_probabilityLabel.text = rate.ToString("p0");
            m_BonusProbabillitySprite.gameObject.transform.localScale = new Vector3(rate, 1, 1);
        }
    }

    IEnumerator DirectProbability(DispatchRewardInfo.DispatchRewardData data, int plusRate)
    {
        float remainTime = m_directTime;
        float startX = m_BonusProbabillitySprite.gameObject.transform.localScale.x;
        float targetRate = (float)(data.m_rate + plusRate) / MaxRate;

        while (remainTime > 0)
        {
            // The lerp runs from startX to targetRate: t starts at 1, which returns startX, and
            // falls toward 0 as time passes, so halfway through a move from 0.2 to 0.4 shows 0.3.
            float rate = Mathf.Lerp(targetRate, startX, remainTime / m_directTime);
            m_probabilityLabel.text = rate.ToString("p0");
            m_BonusProbabillitySprite.gameObject.transform.localScale = new Vector3(rate, 1, 1);
            remainTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The last loop pass ran with remainTime above zero and stopped short of the target, so
        // these lines set the exact final value.
        m_probabilityLabel.text = targetRate.ToString("p0");
        m_BonusProbabillitySprite.gameObject.transform.localScale = new Vector3(targetRate, 1, 1);
    }
}
