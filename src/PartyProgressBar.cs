/*
 * Fills one row of a party ranking list: rank, name, level with its background, HP bar and
 * percentage label, element icon, and colors that mark the local player's row. A click on the row
 * hands the stored row index to the caller-supplied _returnAction.
 */
using System;
using ServerLibrary.Packets;
using UnityEngine;

public class PartyProgressBar : MonoBehaviour
{
    // 해당 팀 리스트의 배경
    public UISprite _backImage;
    // 시점을 고정시켜주는 곳
    public UISprite _lookIcon;
    // HP바 sprite
    public UISprite _hpSprite;
    // 랭킹
    public UILabel _characterRanking;
    // 캐릭이름
    public UILabel _characterNameLabel;
    // HP 잔량
    public UILabel _damageLabel;
    // HP 잔량바
    public UIProgressBar _progressBar;
    // 레벨 표시
    public UILabel m_levelLabel;
    public UISprite m_elementalSprite;

    // 랜더러 번호
    private int _rendererIndex;
    // 랜더러의 버튼
    private UIButton _rendererButton;
    // 버튼을 눌렀을 때 호출할 함수
    public Action<int> _returnAction;

    public LevelBackground m_levelBackground;

    #region gradient

    /// <summary>
    /// Rank label gradient for the local player's row (yellow to orange) and for other rows (white
    /// to grey).
    /// </summary>
    Color m_gradientTopMyself = new Color(1.0f, 0.9568f, 0.3764f);
    Color m_gradientBottomMyself = new Color(1.0f, 0.596f, 0.0f);
    Color m_gradientTopOther = new Color(1.0f, 1.0f, 1.0f);
    Color m_gradientBottomOther = new Color(0.7019f, 0.7019f, 0.7019f);

    #endregion


    // 팀 정보데이터 셋팅
    public void SetPartyData(bool _visible, bool isMySelf, bool isTarget,int rank, int _index, int _jobType, int _level, string _characterNickName,  float _hpValue, int _damage, ElementalType _elementalType, Action<int> _returnFunction)
    {
        _rendererButton = transform.GetComponent<UIButton>();

        gameObject.SetActive(_visible);

        _lookIcon.gameObject.SetActive(isMySelf);
        _backImage.spriteName = isMySelf ? "Raid_Ranking_bg02" : "Raid_Ranking_bg";
        // The row's button is only enabled once the HP value is zero or below.
        _rendererButton.enabled = (_hpValue <= 0);

        _rendererIndex = _index;
        _characterRanking.text = rank.ToString();
        _characterNameLabel.text = _characterNickName;

        Level levelData = new Level(_level);

        // Levels past the class cap are shown relative to it: with a cap value of 50, level 53 is
        // labelled Lv. 3. The background receives the full level either way.
        if (levelData > new Level(FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value))
        {
            m_levelBackground.SetData(levelData);
            m_levelLabel.text = "Lv. " + (levelData.RawValue - FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value);
        }
        else
        {
            m_levelBackground.SetData(levelData);
            m_levelLabel.text = "Lv. " + levelData.RawValue;
        }

        _damageLabel.text = _damage + "%";
        _progressBar.value = _hpValue;
        // This second call overrides the one above, so the look icon's final visibility follows
        // isTarget.
        _lookIcon.gameObject.SetActive(isTarget);
        _returnAction = _returnFunction;

        _damageLabel.applyGradient = isMySelf;
        _characterNameLabel.applyGradient = isMySelf;

        _characterRanking.gradientTop = isMySelf ? m_gradientTopMyself : m_gradientTopOther;
        _characterRanking.gradientBottom = isMySelf ? m_gradientBottomMyself : m_gradientBottomOther;

        // With an element, the level label moves to x 3 beside the icon. Without one, the -1 icon
        // name is used and the label sits at x -25, keeping its y and z.
        if (_elementalType != ElementalType.None)
        {
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName((int)_elementalType);
            m_levelLabel.gameObject.transform.localPosition = new Vector3(3, m_levelLabel.gameObject.transform.localPosition.y, m_levelLabel.gameObject.transform.localPosition.z);
        }
        else
        {
            m_elementalSprite.spriteName = UIUnitConverter.GetElementalIconName(-1);
            m_levelLabel.gameObject.transform.localPosition = new Vector3(-25, m_levelLabel.gameObject.transform.localPosition.y, m_levelLabel.gameObject.transform.localPosition.z);
        }
            
    }

    // 버튼누르면 처리되는 것
    private void onMouseClick(GameObject _value)
    {
        _returnAction(_rendererIndex);
    }


    

    
}
