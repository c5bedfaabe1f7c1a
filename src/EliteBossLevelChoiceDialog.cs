/*
 * Builds a vertical column of buttons, one per elite boss level, centred on the dialog, then sizes
 * the background and places the close button above them. Each button passes back its index, which
 * picks that level's MapID for the caller's callback before the dialog fades out.
 */
using System;

using UnityEngine;


using ServerLibrary.Packets;
using Assets.Script.Engine;

public class EliteBossLevelChoiceDialog : DialogComponent
{
    const int m_rendererHeight = 64;

    public CommunityButtonRenderer m_renderer;
    public UIButton m_closeButton;

    public UISprite m_backgroundSprite;

    int m_halfRenderersWidth = 93;

    private Action<MapID> ButtonClickEvent;
    private EliteBossMapData[] m_levelData;

    public void setData(EliteBossMapData[] arguments, Action<MapID> clickEvnet)
    {
        // For 3 levels: half height 96, first row at 64, rows at 64, 0 and -64, close button at y
        // 96, background 256 tall.
        int halfRendererHeight = m_rendererHeight * arguments.Length / 2;
        int vertexPosition = halfRendererHeight - (m_rendererHeight / 2);

        m_levelData = arguments;

        for (int i = 0; i < arguments.Length; i++)
        {
            CommunityButtonRenderer renderer = UnityEngine.Object.Instantiate(m_renderer);

            renderer.transform.parent = this.transform;
            renderer.transform.localScale = Vector3.one;
            renderer.transform.localPosition = new Vector3(0, vertexPosition - (m_rendererHeight * i), 0);

            renderer.setRendererData(i, arguments[i].AddSceneName, buttonEvent);
        }

        m_closeButton.transform.localPosition = new Vector3(170, halfRendererHeight, 0);

        m_backgroundSprite.height = halfRendererHeight * 2 + m_rendererHeight;

        this.ButtonClickEvent = clickEvnet;
    }

    private void buttonEvent(int id)
    {
        if (ButtonClickEvent != null)
            this.ButtonClickEvent(m_levelData[id].MapID);

        fadeOutEffect(0);
    }

    public void OnButtonClick()
    {
        fadeOutEffect(0);
    }
}
