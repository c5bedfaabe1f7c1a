/*
 * Drives a scrollable minimap that follows the local player. Each own-player update scrolls the
 * texture within the mask, then refreshes every stored event with a clamped position and a view
 * radius. SetMapRateValues derives these bounds from the current mask and texture sizes, so it
 * must run again whenever the texture scale changes, as the expand toggle does. The dialog starts
 * near zero alpha and fades in.
 */
using UnityEngine;
using ServerLibrary.Packets;

public class ExplorationMiniMapDialog : AbstractMapDialog {
    private const float m_mapDefaultScaleValue = 1f;
    private const float m_mapMaxScaleValue = 0.7f;

    public UITexture        maskTexture;
    public UIScrollView     mapScrollView;
    public UISprite         explandButtonSprite;

    private bool            m_canMoveHorizontally = true;
    private bool            m_canMoveVertically = true;

    private float           m_marginWidthRate;
    private float           m_validWidthRate;
    private float           m_marginHeightRate;
    private float           m_validHeightRate;
    private float           m_viewRadius;

    protected override void Awake() {
        TweenAlpha.Begin(gameObject, 0f, 0.005f);
        base.Awake();

        maskTexture.GetComponent<UITextureLoaderFromAssetBundle>().SetTextureName("ExplorationMapFrame");
    }

    private void Start() {
        TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.05f, 1f);
        tween.method = UITweener.Method.EaseOut;

        SetMapRateValues();
    }

    /// <summary>
    /// The margin is half the scaled mask size as a fraction of the scaled texture size, clamped to
    /// 0..0.5. For example, a mask of 300 and a texture of 1000 at scale 1 give margin 0.15 and
    /// valid 0.35.
    /// </summary>
    private void SetMapRateValues(float textureOffset=0) {
        //기준 사각형
        m_marginWidthRate = Mathf.Clamp(0.5f * (maskTexture.width * maskTexture.transform.localScale.x) / (texture.width * texture.transform.localScale.x), 0f, 0.5f);
        m_validWidthRate = 0.5f - m_marginWidthRate;

        m_marginHeightRate = Mathf.Clamp(0.5f * (maskTexture.height * maskTexture.transform.localScale.y) / (texture.height * texture.transform.localScale.y), 0f, 0.5f);
        m_validHeightRate = 0.5f - m_marginHeightRate;

        //원형
        float radius = 0.47f * (maskTexture.width - 50);
        // For example, a mask width of 300 gives 0.47 * 250 = 117.5, and the expanded map adds 50.
        m_viewRadius = radius + textureOffset;

        UIPanel panel = mapScrollView.GetComponent<UIPanel>();
        // Scrolling on an axis only happens when the scaled texture is larger than the panel view
        // on that axis; otherwise SetMapScroll centres that axis at 0.5.
        m_canMoveHorizontally = panel.GetViewSize().x < texture.width * texture.transform.localScale.x;
        m_canMoveVertically = panel.GetViewSize().y < texture.height * texture.transform.localScale.y;
    }

    private void SetMapScroll(float rateX, float rateY) {
        rateX = m_canMoveHorizontally ? GetScrollRate(rateX, m_marginWidthRate, m_validWidthRate) : 0.5f;
        rateY = m_canMoveVertically ? GetScrollRate(rateY, m_marginHeightRate, m_validHeightRate) : 0.5f;

        mapScrollView.SetDragAmount(rateX, rateY, false);
    }

    /// <summary>
    /// Maps a 0..1 player position to a drag amount. Inside a margin it pins to 0 or 1, and between
    /// the margin and the centre it stretches linearly: with margin 0.15, a position of 0.3 gives
    /// 0.214 and 0.7 gives 0.786. A margin of 0.5 leaves valid at 0, but every input then returns
    /// before the division.
    /// </summary>
    private float GetScrollRate(float rateValue, float marginRate, float validRate) {
        if(rateValue < marginRate)
            return 0f;
        if(rateValue > 1f - marginRate)
            return 1f;

        float resultRate = rateValue;
        if(rateValue < 0.5f) {
            float lerp = (rateValue - marginRate) / validRate;
            resultRate = Mathf.Lerp(0f, 0.5f, lerp);
        }
        if(rateValue > 0.5f) {
            float lerp = (rateValue - 0.5f) / validRate;
            resultRate = Mathf.Lerp(0.5f, 1f, lerp);
        }
        return resultRate;
    }

    public void OnClickExpandToggle(UIToggle toggle) {
        bool isOn = toggle.value;

        // Returns early when the texture already has the requested scale, so the scroll is not
        // reset again.
        if(isOn && texture.transform.localScale.x <= m_mapMaxScaleValue)
            return;
        if(!isOn && texture.transform.localScale.x >= m_mapDefaultScaleValue)
            return;

        explandButtonSprite.spriteName = isOn ? "minimap_plus" : "minimap_minus";

        float scaleValue = isOn ? m_mapMaxScaleValue : m_mapDefaultScaleValue;
        texture.transform.localScale = new Vector3(scaleValue, scaleValue, m_mapDefaultScaleValue);
        // Recomputes margins for the new scale, and adds 50 to the view radius while expanded.
        SetMapRateValues(isOn ? 50 : 0);
        mapScrollView.ResetPosition();
    }

    public void SetUIPanelAlpha(bool val) {
        UIPanel panel = transform.GetComponent<UIPanel>();

        if(panel == null)
            return;

        panel.alpha = val ? m_mapDefaultScaleValue : 0.005f;
    }

    protected override void UpdatePlayerMarkImpl(NetID netID, bool isMySelf, float rateX, float rateY, float rotationY, bool needHelp) {
        if(isMySelf) {
            SetMapScroll(rateX, rateY);

            // The position passed to events is held within the margin band, which matches the
            // points where the map stops scrolling.
            Vector2 clampedRatePosition = new Vector2(Mathf.Clamp(rateX, m_marginWidthRate, 1f - m_marginWidthRate), Mathf.Clamp(rateY, m_marginHeightRate, 1f - m_marginHeightRate));

            foreach(EventInfo info in m_eventInfos.Values) {
                UpdateEvent(info.ConditionID, clampedRatePosition, m_viewRadius);
            }
        }

    }

    protected override void SetEventImpl(int conditionID, bool isGrandEvent, float x, float y) {
    }

    protected override void DisposeEventImpl(int conditionID) {
    }

    protected override void SetEventMarkTweenImpl(ExplorationMark markInstance) {
        markInstance.SetEventMarkTween(false);
    }

    protected override Quaternion GetRevisedRotation(float rotationY) {
        float tempValue = Assets.Script.Engine.Engine.Instance.Camera.Logitude;
        // Rotates around z by the camera Logitude plus 180 minus the heading; for example,
        // Logitude 30 and rotationY 90 give 120 degrees.
        return Quaternion.Euler(new Vector3(0, 0, tempValue + 180 - rotationY));
    }

    protected override void SetMarkLocalScale(ExplorationMark markInstance) {
        markInstance.transform.localScale = new Vector3(m_mapMaxScaleValue, m_mapMaxScaleValue, m_mapDefaultScaleValue);
    }

    protected override void SetUISpriteDepth(ExplorationMark markInstance, int addtionalDepth) {
        markInstance.SetEventUISpriteDepth(addtionalDepth);
    }
}
