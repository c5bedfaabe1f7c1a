/*
 * Edits one colour of a guild flag part, either from a basic palette of swatches or with RGB
 * sliders and plus/minus buttons in a detail panel. m_RGBvalue holds 0..255 integers that are kept
 * in step with the progress bars, labels and preview sprite. The preview colour is reported
 * through m_setResultColor unless m_initColor marks a load from code. m_currentState records the
 * edited part and chooses the visible palette. InitButton must run before InitFlagColorSetting,
 * because the flag part is read from the first subtitle button's enabled state.
 */
using UnityEngine;
using System;

public class FlagColorSetting : MonoBehaviour
{
    public enum RGB_TYPE
    {
        RED = 0,
        GREEN,
        BLUE,
        ALPHA,
        COUNT
    }
  
    /// <summary>
    /// Upper bound of each channel, and also the factor between a bar value in 0..1 and the stored
    /// integer.
    /// </summary>
    private const int m_maxCount = 255; //최대 255값.
 
    [SerializeField]
    private GameObject m_subTitle1; //문양 색상.
    [SerializeField]
    private GameObject m_subTitle2;//깃발 색상.

    [SerializeField]
    private GameObject m_colorSettingType;

    /// <summary>
    /// Palettes indexed by the integer value of m_currentState; SetPalette falls back to index 0
    /// for states past the end of the array.
    /// </summary>
    [SerializeField]
    private GameObject[] m_colorSettingType1;
    //0에서 [상][중] [하][상][중][하]

    [SerializeField]
    private UIProgressBar[] m_RGBbar = new UIProgressBar[(int)RGB_TYPE.COUNT];

    [SerializeField]
    private UILabel[] m_RGBlabel = new UILabel[(int)RGB_TYPE.COUNT];

    [SerializeField]
    private UIButton[] m_RGBPlusButton = new UIButton[(int)RGB_TYPE.COUNT];
    [SerializeField]
    private UIButton[] m_RGBMinusButton = new UIButton[(int)RGB_TYPE.COUNT];

    /// <summary>
    /// Only the three colour channels have gradient sprites, so these arrays are one shorter than
    /// RGB_TYPE.COUNT.
    /// </summary>
    [SerializeField]
    private UISprite[] m_leftRGB = new UISprite[(int)RGB_TYPE.COUNT - 1];   //[0] R, [1] G, [2] B
    [SerializeField]
    private UISprite[] m_rightRGB = new UISprite[(int)RGB_TYPE.COUNT - 1]; //[0] R, [1] G, [2] B

    [SerializeField]
    private UISprite m_totalColorSprite;

    [SerializeField]
    private UILabel m_flagInsideLabel;

    [SerializeField]
    private UILabel m_flagOutsideLabel;

    [SerializeField]
    private UILabel m_mainMarkLabel;

    [SerializeField]
    private UILabel m_totalColorLabel;

    [SerializeField]
    private UIButton m_subTitleButton1;

    [SerializeField]
    private UIButton m_subTitleButton2;

    [SerializeField]
    private UIButton m_basicColorButton;

    [SerializeField]
    private UIButton m_detailColorButton;

    [SerializeField]
    private UISprite m_subTitleButtonEffect1;

    [SerializeField]
    private UISprite m_subTitleButtonEffect2;

    [SerializeField]
    private UISprite m_basicColorButtonEffect;

    [SerializeField]
    private UISprite m_detailColorButtonEffect;

    /// <summary>
    /// Integer channel values indexed by RGB_TYPE. The alpha slot only changes through its slider
    /// and its plus/minus buttons.
    /// </summary>
    private int[] m_RGBvalue = new int[(int)RGB_TYPE.COUNT];
    
    /// <summary>
    /// Raised while values are loaded from code, so SetResultColor does not call m_setResultColor.
    /// </summary>
    private bool m_initColor;

    private bool m_isDetail;

    private GuildFlagDialog.GUILD_FLAG_COLOR_TYPE m_currentState;

    /// <summary>
    /// Called after a subtitle button switches between the inside and outside parts.
    /// </summary>
    public System.Action m_selectFlagColorButton = null;

    /// <summary>
    /// Receives the preview colour after a user change.
    /// </summary>
    public System.Action<Color> m_setResultColor = null;

    // Use this for initialization
    void Start()
    {
        InitStaticLabel();
        InitData();
        InitButton();
        InitSlider();
        InitFlagColorSetting();
        InitColorSettingType(m_isDetail);
    }

    public void InitStaticLabel()
    {
        m_flagInsideLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FlagInColor);
        m_flagOutsideLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FlagOutColor);
        m_mainMarkLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FlagShapesColorSelect);
    }

    public void InitData()
    {
        // Starts every colour channel at full value, so the bars sit at 1 and the labels read 255.
        for (int rgb = (int)RGB_TYPE.RED; rgb < (int)RGB_TYPE.ALPHA; ++rgb)
        {
            //최대값으로 시작하기 때문에 참조 배율이 1이다.
            m_RGBbar[rgb].value = 1;
            m_RGBvalue[rgb] = m_maxCount;
            m_RGBlabel[rgb].text = m_RGBvalue[rgb].ToString();
        }
    }

    public void InitSlider()
    {
    }

    /// <summary>
    /// The button for the active mode is disabled and shows its effect, so only the other mode can
    /// be clicked.
    /// </summary>
    public void InitColorSettingButton(bool isDetail)
    {
        m_isDetail = isDetail;
        if (isDetail)
        {
            m_detailColorButton.isEnabled = false;
            m_basicColorButton.isEnabled = true;

            m_basicColorButtonEffect.gameObject.SetActive(false);
            m_detailColorButtonEffect.gameObject.SetActive(true);
        }
        else
        {
            m_basicColorButton.isEnabled = false;
            m_detailColorButton.isEnabled = true;

            m_detailColorButtonEffect.gameObject.SetActive(false);
            m_basicColorButtonEffect.gameObject.SetActive(true);
        }
    }

    public void InitFlagColorSetting()
    {
        SetSubTitle(GuildFlagDialog.GUILD_FLAG_CHANGE_TYPE.FLAG);
    }

    public void InitColorSettingType(bool isDetail = false)
    {
        // Basic mode shows the palette for the current part and hides the RGB panel; detail mode
        // does the reverse.
        InitColorSettingButton(isDetail);
        //기본색
        SetPalette(!isDetail);
        //RGB 상세
        m_colorSettingType.SetActive(isDetail);

        m_initColor = true;
        // 초기화
        SetLabel(m_RGBlabel[0], m_RGBvalue[0]);
        SetLabel(m_RGBlabel[1], m_RGBvalue[1]);
        SetLabel(m_RGBlabel[2], m_RGBvalue[2]);
        m_initColor = false;
    }

    void SetCurrentState(GuildFlagDialog.GUILD_FLAG_COLOR_TYPE useType)
    {
        m_currentState = useType;
    }

    /// <summary>
    /// Expects button names such as Red_Plus or Blue_Minus: the text before the first underscore
    /// picks the channel and the text after it the direction. A matched channel name with no
    /// underscore throws IndexOutOfRangeException; unmatched names do nothing.
    /// </summary>
    public void OnClickButtons(GameObject targetGameObject)
    {
        string buttonName = targetGameObject.name;
        string[] splitName = buttonName.Split('_');
        switch (splitName[0])
        {
            case "Red":
                SetColorNumber(RGB_TYPE.RED, splitName[1]);
                SetProgressBarPos(RGB_TYPE.RED);
                break;
            case "Green":
                SetColorNumber(RGB_TYPE.GREEN, splitName[1]);
                SetProgressBarPos(RGB_TYPE.GREEN);
                break;
            case "Blue":
                SetColorNumber(RGB_TYPE.BLUE, splitName[1]);
                SetProgressBarPos(RGB_TYPE.BLUE);
                break;
            case "Alpha":
                SetColorNumber(RGB_TYPE.ALPHA, splitName[1]);
                SetProgressBarPos(RGB_TYPE.ALPHA);
                break;
        }
    }

    public void SetSubTitle(GuildFlagDialog.GUILD_FLAG_CHANGE_TYPE useType)
    {
        // For the flag, an enabled first subtitle button means outside is the current choice,
        // since selecting a button disables it.
        if(useType == GuildFlagDialog.GUILD_FLAG_CHANGE_TYPE.FLAG)
        {
            m_subTitle1.SetActive(false);
            m_subTitle2.SetActive(true);
            //>여기서 초기값 결정
            //스프라이트에 대한 초기값 설정.
            if (m_subTitleButton1.isEnabled == true)
            {
                SetCurrentState(GuildFlagDialog.GUILD_FLAG_COLOR_TYPE.FLAG_OUTSIDE);
            }
            else
            {
                SetCurrentState(GuildFlagDialog.GUILD_FLAG_COLOR_TYPE.FLAG_INSIDE);
            }
        }
        else if (useType == GuildFlagDialog.GUILD_FLAG_CHANGE_TYPE.MAIN_MARK)
        {
            m_mainMarkLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FlagShapesColorSelect);

            m_subTitle1.SetActive(true);
            m_subTitle2.SetActive(false);

            SetCurrentState(GuildFlagDialog.GUILD_FLAG_COLOR_TYPE.MAIN_MARK);
        }
        else
        {
            m_mainMarkLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DecorativePatternColorSelect);

            m_subTitle1.SetActive(true);
            m_subTitle2.SetActive(false);

            SetCurrentState(GuildFlagDialog.GUILD_FLAG_COLOR_TYPE.SUB_MARK);
        }
    }

    public void SetPalette(bool isActive)
    {        
        // Hides every palette first, so at most one is visible and none in detail mode.
        int tyteState = (int)m_currentState;

        for (int loop = 0; loop < m_colorSettingType1.Length; loop++)
             m_colorSettingType1[loop].SetActive(false);

        if (isActive == false)
            return;

        tyteState = tyteState < m_colorSettingType1.Length ? tyteState : 0;
        m_colorSettingType1[tyteState].SetActive(true);
    }

    public void SetSettingColor(Color initColor, bool isDetail = false)
    {
        InitColorSettingType(isDetail);

        // Channels are truncated to integers, so 0.5 gives 127; the alpha of the colour is not
        // taken.
        m_RGBvalue[0] = (int) (initColor.r * 255);
        m_RGBvalue[1] = (int) (initColor.g * 255);
        m_RGBvalue[2] = (int) (initColor.b * 255);

        // Bars are moved with m_initColor raised, so the loaded colour is not reported back as a
        // user change.
        m_initColor = true;
        //RED
        SetProgressBarPos(RGB_TYPE.RED);
        //GREEN
        SetProgressBarPos(RGB_TYPE.GREEN);
        //BLUE
        SetProgressBarPos(RGB_TYPE.BLUE);

        // 총 색 Sprite 초기화
        SetTotalColorSprite(initColor);

        m_initColor = false;

        // Refreshes the slider gradients from the new bar values.
        SetColor();
    }

    public Color GetSettingColor()
    {
        //조절이 끝난 색상
        return m_totalColorSprite.color;
    }

    //상세색 설정에서 칼라 슬라이더 조절 시.
    public void OnProgressBarRed()
    {
        // Each colour slider stores its value, recolours the gradients, then updates and reports
        // the preview.
        SetSlider(RGB_TYPE.RED);
        SetColor();
        SetResultColor();
    }
    public void OnProgressBarGreen()
    {
        SetSlider(RGB_TYPE.GREEN);
        SetColor();
        SetResultColor();
    }
    public void OnProgressBarBlue()
    {
        SetSlider(RGB_TYPE.BLUE);
        SetColor();
        SetResultColor();
    }

    public void OnProgressBarAlpha()
    {
        // Alpha only updates its stored value and label; the preview stays opaque because
        // SetTotalColorSprite always uses alpha 1.
        SetSlider(RGB_TYPE.ALPHA);
    }

    private void SetSlider(RGB_TYPE rgbType)
    {
        // Truncates the bar value times 255, so 0.5 gives 127 and 1 gives 255.
        int rgb = (int)rgbType;
        // 조절 슬라이더 값을 가져옴
        float result = m_RGBbar[rgb].value * m_maxCount;         //0과 1사이의 값
        // 조절 슬라이더 값 저장
        m_RGBvalue[rgb] = (int)result;       // 0~255 사이의 값

        //숫자 라벨
        SetLabel(m_RGBlabel[rgb], m_RGBvalue[rgb]);
    }

    private void SetLabel(UILabel setLabel, int result)
    {
        setLabel.text = result.ToString();
    }

    private void SetColor()
    {
        // Each gradient spans its own channel from 0 to 1, with the other two at their current bar
        // values, so the track shows the colours that slider can reach.
        float rValue = m_RGBbar[(int)RGB_TYPE.RED].value;
        float gValue = m_RGBbar[(int)RGB_TYPE.GREEN].value;
        float bValue = m_RGBbar[(int)RGB_TYPE.BLUE].value;

        float zero = 0;
        float one = 1;
        //제일 어두운 스프라이트
        m_leftRGB[(int)RGB_TYPE.RED].color = new Color(zero, gValue, bValue);
        //밝은 스프라이트
        m_rightRGB[(int)RGB_TYPE.RED].color = new Color(one, gValue, bValue);
        //제일 어두운 스프라이트
        m_leftRGB[(int)RGB_TYPE.GREEN].color = new Color(rValue, zero, bValue);
        //밝은 스프라이트
        m_rightRGB[(int)RGB_TYPE.GREEN].color = new Color(rValue, one, bValue);
        //제일 어두운 스프라이트
        m_leftRGB[(int)RGB_TYPE.BLUE].color = new Color(rValue, gValue, zero);
        //밝은 스프라이트
        m_rightRGB[(int)RGB_TYPE.BLUE].color = new Color(rValue, gValue, one);
    }

    private void SetColorNumber(RGB_TYPE useType, string plusMinus)
    {
        // Any text other than Plus decrements; both directions stop at the 0..255 limits.
        bool isPlus = plusMinus == "Plus" ? true : false;

        if (isPlus)
        {
            if (m_RGBvalue[(int)useType] < m_maxCount)
                ++m_RGBvalue[(int)useType];
        }

        else
        {
            if (m_RGBvalue[(int)useType] >= 1)
                --m_RGBvalue[(int)useType];
        }
    }

    private void SetProgressBarPos(RGB_TYPE useType)
    {
        // Converts the stored integer to a bar position: 128 gives about 0.502, values at or above
        // 255 give 1, and 0 or below give 0.
        float value = 0;

        //값이 0이 아닐 경우에만.
        if (m_RGBvalue[(int)useType] > 0 && m_RGBvalue[(int)useType] < m_maxCount)
        {
            value = m_RGBvalue[(int)useType] / (float)m_maxCount;
        }
        else if(m_RGBvalue[(int)useType] >= m_maxCount)
        {
            value = 1;
        }
        else
        {
            value = 0;
        }
        m_RGBbar[(int)useType].value = value;
    }

    private void SetTotalColorSprite()
    {
        // Alpha is fixed at 1, so the preview ignores the alpha channel.
        m_totalColorSprite.color = new Color(m_RGBbar[0].value, m_RGBbar[1].value, m_RGBbar[2].value, 1);
    }

    private void SetTotalColorSprite(Color col)
    {
        m_totalColorSprite.color = col;
    }

    private void SetResultColor()
    {
        //모든 값이 갖춰질 경우의 결과값 
        SetTotalColorSprite();

        // Converts each channel to a byte, so the label reads six hex digits; for example, red
        // 255, green 128 and blue 0 give FF8000.
        Color32 color32 = m_totalColorSprite.color;
        string strColor = color32.r.ToString("X2") + color32.g.ToString("X2") + color32.b.ToString("X2");

        m_totalColorLabel.text = strColor;
        m_totalColorLabel.color = m_totalColorSprite.color;

        if (m_setResultColor != null && m_initColor == false)
            m_setResultColor(m_totalColorSprite.color);
    }

    private void InitButton()
    {
        // Starts with the first subtitle button selected, which SetSubTitle then reads as the
        // inside colour.
        m_subTitleButtonEffect1.gameObject.SetActive(true);
        m_subTitleButtonEffect2.gameObject.SetActive(false);
        m_subTitleButton1.isEnabled = false;
        m_subTitleButton2.isEnabled = true;
    }

    public void OnButtonClick(GameObject target)
    {
        // Returns to basic mode before switching the part.
        InitColorSettingType(false);

        // Selecting a part disables its button and shows its effect, the same pattern the mode
        // buttons use.
        if (target.gameObject == m_subTitleButton1.gameObject)
        {
            m_subTitleButtonEffect1.gameObject.SetActive(true);
            m_subTitleButtonEffect2.gameObject.SetActive(false);
            m_subTitleButton1.isEnabled = false;
            m_subTitleButton2.isEnabled = true;

            SetCurrentState(GuildFlagDialog.GUILD_FLAG_COLOR_TYPE.FLAG_INSIDE);
        }
        else if (target.gameObject == m_subTitleButton2.gameObject)
        {
            m_subTitleButtonEffect1.gameObject.SetActive(false);
            m_subTitleButtonEffect2.gameObject.SetActive(true);
            m_subTitleButton1.isEnabled = true;
            m_subTitleButton2.isEnabled = false;

            SetCurrentState(GuildFlagDialog.GUILD_FLAG_COLOR_TYPE.FLAG_OUTSIDE);
        }

        if (m_selectFlagColorButton != null)
            m_selectFlagColorButton();
    }

    public void OnColorSettingButton(GameObject target)
    {
        // Any target other than the basic button enters detail mode, seeded with the current
        // preview colour so the sliders start from it.
        if (target.gameObject == m_basicColorButton.gameObject)
        {
            //기본색에서 사용한 색.
            InitColorSettingType(false);
        }
        else
        {
            //상세색 설정(RGB설정)
            SetSettingColor(m_totalColorSprite.color, true);
        }
    }

    public void OnSelectBasicColor(GameObject target)
    {
        // Swatches carry their colour in the sprite tint; targets without a UISprite are ignored.
        UISprite clickedSprite = target.transform.GetComponent<UISprite>();

        if (clickedSprite == null)
            return;

        // Only the stored integers and the preview change here; the bars catch up when detail mode
        // loads the preview through SetSettingColor.
        m_RGBvalue[0] = (int)(clickedSprite.color.r * 255);
        m_RGBvalue[1] = (int)(clickedSprite.color.g * 255);
        m_RGBvalue[2] = (int)(clickedSprite.color.b * 255);

        SetTotalColorSprite(clickedSprite.color);

        if (m_setResultColor != null && m_initColor == false)
            m_setResultColor(m_totalColorSprite.color);
    }

    public bool GetIsEnabledInsideColor()
    {
        // True while the outside part is selected, since choosing the inside button disables it.
        return m_subTitleButton1.isEnabled;
    }
}
