/*
 * Drives the guild map screen: clicks on the six entrance buttons become a GuildEntranceType value
 * passed to a caller-supplied callback, and every clip move of the enclosing scroll panel reports
 * the background's world position. SetData has to run before either works. It stores both
 * callbacks, looks up the UIScrollView and UIPanel on this object's grandparent, hooks the panel's
 * onClipMove, and names the asset-bundle textures for the two background children.
 */
using UnityEngine;
using System;

using ServerLibrary.Packets.Guild;

public class GuildMapRenderer : MonoBehaviour
{ // Button member variable
    [SerializeField]
    private UIButton m_guildInfoButton;
    [SerializeField]
    private UIButton m_guildMissionButton;
    [SerializeField]
    private UIButton m_guildRankingButton;
    [SerializeField]
    private UIButton m_guildVersusButton;
    [SerializeField]
    private UIButton m_guildBoardButton;
    [SerializeField]
    private UIButton m_guildShopButton;
    [SerializeField]
    private UITexture[] m_backGroundTexture;
    [SerializeField]
    private GameObject m_flagPrefab;
    [SerializeField]
    private UIWidget m_flagClipWidget;
    // Texture Member variable
    [SerializeField]
    private Transform m_background;

    UIScrollView m_scrollView;
    private UIPanel m_panel;
    private Vector3 m_oldPosition;

    public Action<int> m_onButtonClick;
    public Action<Vector3> m_onBackgroundMove;
    public GuildEmblemInfo m_useEmblemInfo;
    private float ratio1, ratio2, ratio3;

    void Awake()
    {
        m_oldPosition = transform.position;
    }

    public void SetData(Action<int> onButtonClick, Action<Vector3> onBackgroundMove, GuildInfo setGuildInfo)
    {
        // Delegate member variable
        m_onButtonClick = onButtonClick;
        m_onBackgroundMove = onBackgroundMove;

        m_useEmblemInfo = setGuildInfo.GuildEmblem;
        // The scroll view and panel are expected on the grandparent transform; if either component
        // is missing, GetComponent returns null and the next line throws.
        m_scrollView = transform.parent.parent.GetComponent<UIScrollView>();
        m_panel = transform.parent.parent.GetComponent<UIPanel>();
        // A plain assignment, so it replaces any onClipMove handler already on the panel rather
        // than adding to it.
        m_panel.onClipMove = OnClipMove;
        m_oldPosition = new Vector3(m_panel.transform.position.x, m_panel.transform.position.y, m_panel.transform.position.z);

        // The child objects are found by exact name under m_background; renaming them in the scene
        // breaks this lookup.
        m_background.FindChild("GuildMapAssetTexture1").GetComponent<UITextureLoaderFromAssetBundle>().SetTextureName("guildmap_4_01");

        m_background.FindChild("GuildMapAssetTexture2").GetComponent<UITextureLoaderFromAssetBundle>().SetTextureName("guildmap_4_02");
    }

    public void OnButtonClick(GameObject target)
    {
        // The button gameObjects are matched in order, and the first match sets the entrance type.
        int buttonValue = 0;
        if (target == m_guildInfoButton.gameObject)
            buttonValue = (int)GuildEntranceType.GuildInfo;
        
        else if (target == m_guildMissionButton.gameObject)
            buttonValue = (int)GuildEntranceType.GuildMission;

        else if (target == m_guildRankingButton.gameObject)
            buttonValue = (int)GuildEntranceType.GuildRank;

        else if (target == m_guildVersusButton.gameObject)
            buttonValue = (int)GuildEntranceType.GuildVersus;
        
        else if (target == m_guildBoardButton.gameObject)
            buttonValue = (int)GuildEntranceType.GuildBoard;
       
        else if (target == m_guildShopButton.gameObject)
            buttonValue = (int)GuildEntranceType.GuildShop;
        
        else
        {
            // A target that matches no button still reaches the callback, with the value 0.
            buttonValue = 0;
        }

        if (m_onButtonClick != null)
        {
            m_onButtonClick(buttonValue);
        }
    }

    public void OnClipMove(UIPanel panel)
    {
        if (m_onBackgroundMove != null)
        {
            // Sends the background's world position, which changes as the panel scrolls, rather
            // than the panel's own clip offset.
            m_onBackgroundMove(m_background.position);
        }
    }
}
