/*
 * Shows one tutorial step at a time over the UI. A Button step darkens the screen through a shader
 * mask with a cutout around a target, points a hand cursor at it and places a speech bubble beside
 * it. A Narration step shows an NPC image, name and text instead. Either SetData overload stores
 * the step and its callbacks, and the step advances through GotoNextFlow from the next button, the
 * modal overlay or the countdown in Update. When SetLockHalt is set, UI input is locked from Start
 * until OnDisable.
 */
using System;
using Assets.Script.Engine;
using ServerLibrary;
using UnityEngine;

/// <summary>
/// 瞪薑曖 HUD撩
/// </summary>
public class TutorialDialog : DialogComponent
{
    #region FieldAndProperty
    private const int m_bubbleExtract = 40;

    #region TopMaskLowerLayers

    public GameObject m_backGround;
    public UIButton m_modal;
    /// <summary>
    /// Tint passed to the mask shader as _Color whenever the mask is enabled.
    /// </summary>
    public Color m_backgroundColor;

    #endregion TopMaskLowerLayers

    #region Button

    public UIButton m_nextButton;

    public UIButton SkipButton;

    public UILabel SkipButtonLabel;

    #endregion Button

    #region Bubble
    public UISprite m_speechBubbleContainer;
    public UILabel m_speechLabel;
    #endregion Bubble

    #region Narrative

    public UITextureLoaderFromAssetBundle m_npcImage;

    public UISprite m_narrativeContainer;

    public UILabel m_npcName;

    public UILabel m_narrariveLabel;

    #endregion //Narrative

    #region Effect

    public GameObject m_gauntletObject;

    public GameObject m_touchBorderGameObject;
    public UISprite m_bandRectBorderGameObject;

    /// <summary>
    /// Hand pointer; SetHandPosition shows, places and rotates it, InvisibleSpeechbubble hides it,
    /// and UpdateHandPos moves it every frame while a button is being tracked.
    /// </summary>
    public Transform m_handCursor;
    /// <summary>
    /// 棻擠 !! 瞪 棻檜憮. 檜檣蝶む斜 館碟 и眷腎賊 雖錳
    /// </summary>
    public Func<bool> OnNextFlow;

    /// <summary>
    /// Asked first on every advance; returning true stops GotoNextFlow before OnNextFlow runs.
    /// </summary>
    public Func<bool> OnJumpMap;

    /// <summary>
    /// Runs only after the player confirms in the skip dialog.
    /// </summary>
    public Action OnSkip;

    #endregion Effect

    #region Dialog
    public NormalDialog _SkipDialog;

    /// <summary>
    /// The live skip confirmation, or null; CreateSkipDialog closes any previous one first, so at
    /// most one exists.
    /// </summary>
    private NormalDialog m_skipDialogInstantiate;

    #endregion

    #endregion FieldAndProperty

    #region InitiateField
    /// <summary>
    /// Seconds left before the step advances on its own; SetData loads it and Update counts it
    /// down. Zero or less means no automatic advance.
    /// </summary>
    private float Interpolation;
    #endregion //InitiateField

    #region Flag
    /// <summary>
    /// Holds the last state passed to InteractionChange; starting at true means no fade runs until
    /// the interactive UI is first hidden.
    /// </summary>
    private bool m_isHide = true;

    /// <summary>
    /// Read in both Start and OnDisable, so it must keep the same value between them for each Lock
    /// to be matched by an UnLock.
    /// </summary>
    public bool SetLockHalt = true;

    public bool SkipButtonEnabled = true;

    /// <summary>
    /// Set only by the info-based SetData when auto-identified buttons exist; it makes
    /// UpdateHandPos re-track the first button each frame.
    /// </summary>
    private bool m_requireUpdateHandPos;

    /// <summary>
    /// Kept from SetData so UpdateHandPos can recompute the bubble position every frame without the
    /// step data.
    /// </summary>
    private Vector2 m_maskSize;
    private TutorialGuideInfo.MaskShapeType m_maskShape;
    private TutorialGuideInfo.BubbleDirectionType m_bubbleDirection;
    #endregion //Flag

    protected override void Awake()
    {
        base.Awake();

        // Both panels and both borders start hidden, so nothing shows until SetData picks a step
        // type.
        m_speechBubbleContainer.gameObject.SetActive(false);
        m_narrativeContainer.gameObject.SetActive(false);

        SkipButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.SkipStr);

        if (m_touchBorderGameObject != null)
        {
            m_touchBorderGameObject.SetActive(false);
        }
        if (m_bandRectBorderGameObject != null)
        {
            m_bandRectBorderGameObject.gameObject.SetActive(false);
        }
    }

    private void CreateSkipDialog()
    {
        // Any earlier confirmation is destroyed first, so repeated skip presses never stack
        // dialogs.
        CloseSkipDialog();

        string contents = UIStringDatas.GetStringData(UIStringDatas.StringData.AllTutorialSkip);

        m_skipDialogInstantiate = Instantiate(_SkipDialog) as NormalDialog;
        m_skipDialogInstantiate.transform.parent = gameObject.transform; // 蜓橉 xml橈儅 絮紫.
        // Assigning the parent keeps the world scale, so localScale is reset to one to make the
        // dialog scale with this object.
        m_skipDialogInstantiate.transform.localScale = Vector3.one;
        m_skipDialogInstantiate.setData(0,
            UIStringDatas.GetStringData(UIStringDatas.StringData.Notice),
            UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
            contents);

        // Confirm runs OnSkip and then closes; cancel only closes.
        m_skipDialogInstantiate.OnConfirm += OnSkipYes;
        m_skipDialogInstantiate.OnCancel += OnSkipNo;
    }

    /// <summary>
    /// Empty override with no base call, so the base enable step does not run for this dialog.
    /// </summary>
    protected override void OnEnable()
    {
    }

    protected override void Start()
    {
        base.Start();

        // 瞳渠衛м棻.. 葆餌 ⑷營 UI賊 n偃陛 雖錳. 瑙葬腎雖 彊鬲煎...
        if (SetLockHalt)
        {
            // Paired with the UnLock in OnDisable.
            Lock();
        }
    }

    protected override void OnDisable()
    {
        // 韓 螳煎螳煎 象橉飩橘 張賊 苞薑濠酈魚 橘.
        if (SetLockHalt)
        {
            UnLock();
        }
    }

    private void CloseSkipDialog()
    {
        if (m_skipDialogInstantiate != null)
        {
            // Destroy is given the dialog's GameObject, so the whole dialog is removed.
            Destroy(m_skipDialogInstantiate.gameObject);
            m_skipDialogInstantiate = null;
        }
    }

    /// <summary>
    /// 棻擠 高戲煎 釭陛堅 Dialog 餌晦
    /// </summary>
    public void GotoNextEventSocketAndCloseDialog()
    {
        // Calls OnNextFlow directly, without the OnJumpMap check that GotoNextFlow makes, so
        // SetData must have set it first.
        OnNextFlow();
    }

    public void SetData(TutorialGuideInfo info, Func<bool> nextFlow, Func<bool> jumpMap, Action onSkip)
    {
        // Cleared on every step, so tracking from an earlier button step stops unless this step
        // finds buttons again.
        m_requireUpdateHandPos = false;

        Interpolation = info.RemainTime;

        OnSkip = onSkip;
        OnNextFlow = nextFlow;
        OnJumpMap = jumpMap;

        SkipButton.gameObject.SetActive(info.CanSkip);

        m_maskSize = info.MaskSize;
        m_maskShape = info.MaskShape;
        m_bubbleDirection = info.BubbleDirection;

        // The full-screen modal, which also advances the flow when clicked, is active only for
        // timed steps that may be tapped through: RemainTime 5 with UseOnlyRemainTime false shows
        // it; RemainTime 0, or UseOnlyRemainTime true, hides it.
        m_modal.gameObject.SetActive(!info.UseOnlyRemainTime && info.RemainTime > 0);
        
        // The authored centre is shifted by the anchor first, so the mask, hand, bubble and
        // borders all use the shifted point.
        var maskCenter = AnchorCenter(info.MaskCenter, info.Anchor);

        if (info.GuideStepType == TutorialGuideInfo.GuideType.Button)
        {
            var isAutoFindingButtonExist = UIButtonIdentifierManager.Exists;
            if (isAutoFindingButtonExist)
            {
                // When buttons can be found automatically, the target becomes the first found
                // button instead of the authored point, and UpdateHandPos keeps following it.
                m_requireUpdateHandPos = true;

                maskCenter = GetMaskPosWithButton(maskCenter);
            }
            // 馬蝶觼 撲薑
            SetHandPosition(isAutoFindingButtonExist, maskCenter, info.PointerAngle);
            // The hand is placed before CreateInfoBubble, which hides only the narrative panel, so
            // the hand stays visible.
            var panelPos = GetBubblePos(maskCenter, info.MaskSize, info.MaskShape, info.BubbleDirection);
            // 蕨瑙 儅撩
            CreateInfoBubble(info.DialogText, panelPos, info.BubbleDirection);

        }
        else if (info.GuideStepType == TutorialGuideInfo.GuideType.Narration)
        {
            CreateNarrotiveDialog(info.NpcSprite, info.TitleText, info.DialogText);
        }
        else
        {
            // Neither a button nor a narration step: both panels are hidden, and
            // InvisibleSpeechbubble also hides the hand.
            InvisibleSpeechbubble(); // 蕨瑙 紫蛤嬪縑紫虜 蕨瑙 顫橾≥檜 檜翱檜罹辦
            InvisibleNarrative();
        }

        // Both borders are switched off before SetBorder, so a border from the previous step does
        // not remain when this step asks for none or for another kind.
        if (m_touchBorderGameObject != null)
        {
            m_touchBorderGameObject.SetActive(false);
        }
        if (m_bandRectBorderGameObject != null)
        {
            m_bandRectBorderGameObject.gameObject.SetActive(false);
        }

        // Runs for every step type; with MaskEnable false it only hides the background.
        SetMask(info.MaskEnable, maskCenter, info.MaskSize, info.MaskShape);

        SetBorder(maskCenter, info.MaskSize, info.MaskShape, info.MaskBorder);
    }

    /// <summary>
    /// Returns the first auto-identified button's position when one is found, otherwise the given
    /// centre unchanged.
    /// </summary>
    static private Vector2 GetMaskPosWithButton(Vector2 maskCenter)
    {
        Vector2 worlPosAddittionaly;
        // util 滲熱蒂 餌辨и... 幗萄蒂 瞪и... 螃粽饜彷縑 渠п憮, 謙猿п醴 ん檣攪
        if (UIButtonIdentifierManager.TryGetFirstButtonPos(out worlPosAddittionaly))
        {
            maskCenter = worlPosAddittionaly;
        }
        return maskCenter;
    }

    Vector2 AnchorCenter(Vector2 maskCenter, TutorialGuideInfo.AnchorType anchor)
    {
        // The shift is half the UI height minus 360: with UIHeight 1000 it is 140, so Top moves
        // the centre up by 140 and Bottom down by 140; with UIHeight 720 it is 0 and no anchor
        // moves it.
        int halfHeigth = Engine.Instance.UIHeight / 2 - 360;

        switch (anchor)
        {
            case TutorialGuideInfo.AnchorType.Top:
                return maskCenter + new Vector2(0, halfHeigth);
            case TutorialGuideInfo.AnchorType.Bottom:
                return maskCenter - new Vector2(0, halfHeigth);
            case TutorialGuideInfo.AnchorType.Middle:
            default:
                return maskCenter;
        }
    }

    /// <summary>
    /// Same flow as the info-based SetData with each value passed separately. Here the target snaps
    /// to the first found button only when showPointer is set, and the hand shows only when
    /// showPointer is set and remainTime is above zero. m_requireUpdateHandPos is left as it was.
    /// </summary>
    public void SetData(TutorialGuideInfo.GuideType guideStepType, string npcSprite, string titleText, string dialogText,
                    bool maskEnable, Vector2 maskCenter, Vector2 maskSize, TutorialGuideInfo.AnchorType anchor,
                    TutorialGuideInfo.MaskShapeType maskShape, TutorialGuideInfo.MaskBorderType maskBorder, TutorialGuideInfo.BubbleDirectionType bubbleDirection,
                    int remainTime, bool useOnlyRemainTime, bool pause, bool skipEnabled, bool showPointer,
                    int pointerAngle,
                    Func<bool> nextFlow, Func<bool> jumpMap, Action onSkip)
    {
        Interpolation = remainTime;

        OnSkip = onSkip;
        OnNextFlow = nextFlow;
        OnJumpMap = jumpMap;

        m_maskSize = maskSize;
        m_maskShape = maskShape;
        m_bubbleDirection = bubbleDirection;

        m_modal.gameObject.SetActive(!useOnlyRemainTime && remainTime > 0);
        SkipButton.gameObject.SetActive(skipEnabled);

        var maskCenterWithAnchor = AnchorCenter(maskCenter, anchor);

        if (guideStepType == TutorialGuideInfo.GuideType.Button)
        {
            if (showPointer)
            {
                maskCenterWithAnchor = GetMaskPosWithButton(maskCenterWithAnchor);
            }

            // 馬蝶觼 撲薑
            SetHandPosition(showPointer && remainTime > 0, maskCenterWithAnchor, pointerAngle);
            var panelPos = GetBubblePos(maskCenterWithAnchor, maskSize, maskShape, bubbleDirection);

            // 蕨瑙 儅撩
            CreateInfoBubble(dialogText, panelPos, bubbleDirection);
        }
        else if (guideStepType == TutorialGuideInfo.GuideType.Narration)
        {
            CreateNarrotiveDialog(npcSprite, titleText, dialogText);
        }
        else
        {
            InvisibleSpeechbubble(); // 蕨瑙 紫蛤嬪縑紫虜 蕨瑙 顫橾≥檜 檜翱檜罹辦
            InvisibleNarrative();
        }

        if (m_touchBorderGameObject != null)
        {
            m_touchBorderGameObject.SetActive(false);
        }
        if (m_bandRectBorderGameObject != null)
        {
            m_bandRectBorderGameObject.gameObject.SetActive(false);
        }

        SetMask(maskEnable, maskCenterWithAnchor, maskSize, maskShape);
        SetBorder(maskCenterWithAnchor, maskSize, maskShape, maskBorder);
    }

    void SetMask(bool maskEnable, Vector2 maskCenter, Vector2 maskSize, TutorialGuideInfo.MaskShapeType maskShape)
    {
        // The background object carries the mask sprite, so disabling it removes the darkening
        // entirely.
        m_backGround.SetActive(maskEnable);

        if (maskEnable)
        {
            var mask = m_backGround.GetComponent<UISprite>();
            // The cutout centre, size, tint and NDC-to-UI conversion go to the atlas material as
            // shader properties; the CIRCLE_ON keyword selects a circular cutout instead of a
            // rectangular one.
            mask.atlas.spriteMaterial.SetVector("_CenterPos", maskCenter);
            mask.atlas.spriteMaterial.SetVector("_Size", maskSize);
            mask.atlas.spriteMaterial.SetColor("_Color", m_backgroundColor);
            mask.atlas.spriteMaterial.SetVector("_NdcToUI", Engine.Instance.NdcToUI);
            if (maskShape == TutorialGuideInfo.MaskShapeType.Circle)
            {
                mask.atlas.spriteMaterial.EnableKeyword("CIRCLE_ON");
            }
            else
            {
                mask.atlas.spriteMaterial.DisableKeyword("CIRCLE_ON");
            }
            // Tells the atlas its material changed, so widgets drawn with it refresh.
            mask.atlas.MarkAsChanged();
        }
    }

    void SetBorder(Vector2 maskCenter, Vector2 maskSize, TutorialGuideInfo.MaskShapeType maskShape, TutorialGuideInfo.MaskBorderType maskBorder)
    {
        // A circle uses maskSize.x as its size. For a rectangle, Touch uses the smaller side, so
        // (120, 60) gives 60, while Band uses both sides.
        if (maskShape == TutorialGuideInfo.MaskShapeType.Circle)
        {
            if (maskBorder == TutorialGuideInfo.MaskBorderType.Touch)
            {
                ActivateTouchBorder(maskCenter, maskSize.x);
            }
            else if (maskBorder == TutorialGuideInfo.MaskBorderType.Band)
            {
                ActivateBandCircleBorder(maskCenter, maskSize.x);
            }
        }
        else
        {
            if (maskBorder == TutorialGuideInfo.MaskBorderType.Touch)
            {
                ActivateTouchBorder(maskCenter, Mathf.Min(maskSize.x, maskSize.y));
            }
            else if (maskBorder == TutorialGuideInfo.MaskBorderType.Band)
            {
                ActivateBandRectBorder(maskCenter, maskSize); // 賅雖溘馬葛 爾舒紫
            }
        }
    }

    private Vector2 GetBubblePos(Vector2 maskCenter, Vector2 maskSize, TutorialGuideInfo.MaskShapeType maskShape, TutorialGuideInfo.BubbleDirectionType bubbleDirection)
    {
        // A circle is measured by maskSize.x on both axes. The bubble moves from the mask centre
        // by the size in the chosen direction plus 35: a circle (50, 80) with Top gives y + 85,
        // and a rectangle (100, 40) with Right gives x + 135. Any other direction keeps the centre
        // before clamping.
        var maskSizeForCulc = maskSize;
        if (maskShape == TutorialGuideInfo.MaskShapeType.Circle)
        {
            maskSizeForCulc.y = maskSizeForCulc.x;
        }

        Vector2 bubblePos = maskCenter;
        const int offset = 35;

        switch (bubbleDirection)
        {
            case TutorialGuideInfo.BubbleDirectionType.Top:
                bubblePos.y += maskSizeForCulc.y + offset;
                break;
            case TutorialGuideInfo.BubbleDirectionType.Bottom:
                bubblePos.y -= maskSizeForCulc.y + offset;
                break;
            case TutorialGuideInfo.BubbleDirectionType.Left:
                bubblePos.x -= maskSizeForCulc.x + offset;
                break;
            case TutorialGuideInfo.BubbleDirectionType.Right:
                bubblePos.x += maskSizeForCulc.x + offset;
                break;
        }

        return ReAlignButtonPosWhenScreenClip(bubblePos);
    }

    private void CreateInfoBubble(string value, Vector2 pos, TutorialGuideInfo.BubbleDirectionType directionType)
    {
        // Showing the bubble hides the narrative panel, so only one of the two text displays is
        // visible.
        InvisibleNarrative(); // 蕨瑙 顫橾≥檜 陛溥 撲薑腌賊 酈楚萄 顫橾憶 訧檜攪鼻鼠帥

        m_speechBubbleContainer.gameObject.SetActive(true);
        m_speechLabel.text = value;
        // The pivot is set before the position, so the label's anchored edge lands on the computed
        // point.
        SpeechBubblePivotSelect(directionType);
        SetInfoBubblePos(pos);
    }

    /// <summary>
    /// Keeps the bubble within x from -640 to 640 using half the bubble container's width; y is
    /// never changed. With width 300 and x = -600, the left edge -750 is outside, so x becomes
    /// -490; with x = 600, x becomes 490.
    /// </summary>
    private Vector2 ReAlignButtonPosWhenScreenClip(Vector2 pos)
    {
        int SpeechBubbleHalfSizeX = m_speechBubbleContainer.width / 2;

        if (pos.x - SpeechBubbleHalfSizeX < -640f)
        {
            pos.x = -640 + SpeechBubbleHalfSizeX;
        }
        else if (pos.x + SpeechBubbleHalfSizeX > 640f)
        {
            pos.x = 640 - SpeechBubbleHalfSizeX;
        }

        return pos;
    }

    private void SetHandPosition(bool isShow, Vector2 pos, int pointerAngle)
    {
        m_handCursor.gameObject.SetActive(isShow);
        m_handCursor.transform.localPosition = pos;

        // The other Euler components are kept and pointerAngle is applied as a negated z rotation,
        // so 90 gives z = -90.
        Vector3 rot = m_handCursor.transform.eulerAngles;
        rot.z = -pointerAngle;
        m_handCursor.transform.eulerAngles = rot;
    }

    private void InvisibleNarrative()
    {
        m_narrativeContainer.gameObject.SetActive(false);
    }

    // 部萎 瞳鷗 っ橫
    private void SpeechBubblePivotSelect(TutorialGuideInfo.BubbleDirectionType directionType)
    {
        // The pivot is the side facing the mask: a bubble above it (Top) pivots on its bottom
        // edge, so the text grows away from the target. Any other direction keeps Center.
        UIWidget.Pivot pivotValue = UIWidget.Pivot.Center;

        switch (directionType)
        {
            case TutorialGuideInfo.BubbleDirectionType.Top:
                pivotValue = UIWidget.Pivot.Bottom;
                break;
            case TutorialGuideInfo.BubbleDirectionType.Bottom:
                pivotValue = UIWidget.Pivot.Top;
                break;
            case TutorialGuideInfo.BubbleDirectionType.Left:
                pivotValue = UIWidget.Pivot.Right;
                break;
            case TutorialGuideInfo.BubbleDirectionType.Right:
                pivotValue = UIWidget.Pivot.Left;
                break;
        }

        m_speechLabel.pivot = pivotValue;
    }

    /// <summary>
    /// Shows the touch border at the given point; does nothing when no touch border is assigned.
    /// </summary>
    private void ActivateTouchBorder(Vector3 position, float size)
    {
        if (m_touchBorderGameObject == null)
        {
            return;
        }

        m_touchBorderGameObject.SetActive(true);
        m_touchBorderGameObject.transform.localPosition = position;
        // ィ陴 scale ~嶸~
    }

    private void ActivateBandRectBorder(Vector3 position, Vector2 size)
    {
        if (m_bandRectBorderGameObject == null)
        {
            return;
        }

        m_bandRectBorderGameObject.gameObject.SetActive(true);
        m_bandRectBorderGameObject.transform.localPosition = position;
        // The size is doubled and 10 is added on each axis, so maskSize (100, 40) gives a 210 by
        // 90 border. The cast applies to size.x before doubling, so 100.7 also gives 210.
        m_bandRectBorderGameObject.width = (int)size.x * 2 + 10;
        m_bandRectBorderGameObject.height = (int)size.y * 2 + 10;
    }

    private void ActivateBandCircleBorder(Vector3 position, float size)
    {
    }

    private void SetInfoBubblePos(Vector2 centerPos)
    {
        m_speechLabel.transform.localPosition = centerPos;
    }

    private void CreateNarrotiveDialog(string npcStr, string name, string value)
    {
        // Showing the narrative clears and hides the speech bubble and also hides the hand cursor.
        InvisibleSpeechbubble(); // 蕨蜃烙腆 顫橾朝 陛溥 撲薑腌賊 蕨瑙 顫橾높 爾檜搓く

        m_narrativeContainer.gameObject.SetActive(true);

        // 咳 檜嘐雖
        // ん葬お 寰 裝啦
        m_npcImage.SetTextureName(npcStr);
        m_npcName.text = name;
        m_narrariveLabel.text = value; //  >狨橫 ァ狨ぴ煎梗狨橫 狨橫 ァ狨ぴ煎梗﹞能... 飛賊
    }

    private void InvisibleSpeechbubble()
    {
        // The text is cleared as well as hidden, so the previous step's text is not kept.
        m_speechLabel.text = string.Empty;
        m_speechBubbleContainer.gameObject.SetActive(false);
        m_handCursor.gameObject.SetActive(false);
    }

    void Update()
    {
        // Runs every frame before the timer, even when no countdown is active.
        UpdateHandPos();

        // 瞪薑 醞 餉萄牖 陴歜晦
        InteractionChange(!Engine.Instance.HideInteractiveUI);

        // The countdown uses unscaled time, so a zero time scale does not stop it. GotoNextFlow
        // fires only on the frame the value crosses zero, because on later frames the first check
        // returns early. RemainTime 3 advances after about three real seconds.
        if (Interpolation <= 0)
        {
            return;
        }
        Interpolation -= Engine.Instance.UnscaledDeltaTime;

        if (Interpolation <= 0)
        {
            GotoNextFlow();
        }
    }

    void UpdateHandPos()
    {
        if (!m_requireUpdateHandPos)
        {
            return;
        }

        // Starts from (10000, 10000). If no button is found this frame, the hand and touch border
        // are placed there, and the bubble x is clamped back to 640 minus half the bubble width.
        var maskCenter = new Vector2(10000, 10000); // 餌腎 跤陴闡賊(﹥? 螃幗陛 鬲橫初陛 橈戲賊 橢ㄡ唸 歜堅 焙轎睡攪ん檣攪陞) 嬴蝶腎啗歜磍 歜堅 裝嶸 熱 撿啗歜..?

        maskCenter = GetMaskPosWithButton(maskCenter);
        var panelPos = GetBubblePos(maskCenter, m_maskSize, m_maskShape, m_bubbleDirection);

        m_handCursor.transform.localPosition = maskCenter;
        if (m_touchBorderGameObject != null)
        {
            m_touchBorderGameObject.transform.localPosition = maskCenter;
        }
        SetInfoBubblePos(panelPos);
    }

    private void InteractionChange(bool state)
    {
        // Called every frame from Update, but a fade starts only when the state changes.
        if (m_isHide == state)
        {
            return;
        }

        // The tween's target comes from the new state; state true fades to alpha 1 and state false
        // to 0.
        TweenAlpha.Begin(gameObject, 0.3f, state ? 1 : 0);
        m_isHide = state;
    }

    public void RemoveButton()
    {
        // Starts the base fade-out with a value of 0.
        fadeOutEffect(0);
    }

    /// <summary>
    /// The skip button opens the confirmation; the next button and the full-screen modal both
    /// advance through GotoNextFlow.
    /// </summary>
    public void OnButtonClick(GameObject target)
    {
        if (target == SkipButton.gameObject)
        {
            // 蝶易歜 ん橫橦姚 儅撩
            CreateSkipDialog();
        }
        else if (target == m_nextButton.gameObject || target == m_modal.gameObject)
        {
            GotoNextFlow();
        }
    }

    void OnSkipYes()
    {
        // OnSkip runs before the confirmation is destroyed.
        if (OnSkip != null)
        { OnSkip(); }

        CloseSkipDialog();
    }

    void OnSkipNo()
    {
        CloseSkipDialog();
    }

    private void GotoNextFlow()
    {
        // When OnJumpMap returns true, the advance ends here. Otherwise OnNextFlow runs and its
        // result is ignored. Either callback may be null.
        if (OnJumpMap != null && OnJumpMap())
        { return; }

        if (OnNextFlow != null)
        { OnNextFlow(); }
    }

    public override void DisposeDialog()
    {
    }
}
