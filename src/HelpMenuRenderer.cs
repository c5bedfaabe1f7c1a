/*
 * One prefab type serves both top-level help topic rows and their sub rows, switched by
 * m_isSubButton. A top-level row builds its sub rows from the question table when its data is set
 * and passes them the same click callback. On toggle it expands or collapses them and turns its
 * arrow. A sub row only changes its label colour and highlight. Clicks forward the help type and
 * sub type to the callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

public class HelpMenuRenderer : MonoBehaviour
{
    public Color m_normalMainButtonColor = Color.white;
    public Color m_selectedMainButtonColor = Color.white;
    public Color m_normalSubButtonColor = Color.white;
    /// <summary>
    /// Selected sub rows default to a brown tint; the other colours stay white unless set in the
    /// inspector.
    /// </summary>
    public Color m_selectedSubButtonColor = new Color(0.6f,0.5f,0.4f);

    public UILabel m_titleLabel;

    public GameObject m_subManuContainer;
    public GameObject m_arrow;

    public GameObject m_selectedMenuObject;
    public GameObject m_selectedSubMenuObject;

    /// <summary>
    /// Prefab for sub rows; when it is null, a top-level row builds none.
    /// </summary>
    public HelpMenuRenderer m_subMenuRendererPrefab;

    private HelpType m_helpType;
    /// <summary>
    /// Fixed for sub rows; for top-level rows it is overwritten on click with the first sub row's
    /// type.
    /// </summary>
    private SubHelpType m_subHelpType;
    private Action<HelpType, SubHelpType> OnClickEvent;
    private readonly List<HelpMenuRenderer> m_subMenuList = new List<HelpMenuRenderer>();

    private bool m_isSubButton;

    /// <summary>
    /// Spacing between sub rows inside the container.
    /// </summary>
    private const float m_subMenuHeight = 43f;

    public HelpType GetHelpType
    {
        get
        {
            return m_helpType;
        }
    }
    public SubHelpType GetSubHelpType
    {
        get
        {
            return m_subHelpType;
        }
    }

    /// <summary>
    /// Returns the live list, so callers see the sub rows this row actually built.
    /// </summary>
    public List<HelpMenuRenderer> GetSubMenuList
    {
        get
        {
            return m_subMenuList;
        }
    }

    /// <summary>
    /// Top-level rows take their title from the tab name and build their sub rows. Sub rows take
    /// their title from the sub-tab name of their parent type.
    /// </summary>
    public void SetData( bool isSubButton, HelpType helpType, Action<HelpType, SubHelpType> clickEvent, SubHelpType subHelpType )
    {
        m_isSubButton = isSubButton;
        m_subHelpType = subHelpType;
        OnClickEvent = clickEvent;
        m_helpType = helpType;
        if( !isSubButton )
        {
            m_titleLabel.text = QuestionTable.GetTabNameString(helpType);
            CreateSubMenuRenderer();
        }
        else
        {
            m_titleLabel.text = QuestionTable.GetSubTabNameString(helpType, subHelpType);
        }
    }

    private void CreateSubMenuRenderer()
    {
        if( m_subMenuRendererPrefab == null )
        {
            return;
        }
        // Guards against building the sub rows twice.
        if( m_subMenuList.Count > 0 )
        {
            return;
        }

        SubHelpType[] subHelpTypes = QuestionTable.GetSubHelpTypes( m_helpType );
        float subMenuPos = 0;
        for( int i = 0; i < subHelpTypes.Length; i++ )
        {
            HelpMenuRenderer renderer = Instantiate( m_subMenuRendererPrefab ) as HelpMenuRenderer;
            m_subMenuList.Add( renderer );
            renderer.name = "HelpMenu" + i.ToString("000");
            renderer.transform.parent = m_subManuContainer.transform;
            renderer.transform.localScale = Vector3.one;
            // Sub rows stack downward 43 apart; i = 2 lands at y = -86.
            renderer.transform.localPosition = new Vector3(0, -subMenuPos, 0);
            // Sub rows get the same callback, so their clicks go straight to the dialog with their
            // own sub type.
            renderer.SetData( true, m_helpType, OnClickEvent, subHelpTypes[i] );
            subMenuPos += m_subMenuHeight;
        }
    }

    public void OnClickButton()
    {
        if( OnClickEvent == null )
        {
            return;
        }
        // A top-level row whose topic has sub types reports the first built sub row's type, so
        // clicking it opens the first subtopic.
        if( !m_isSubButton && QuestionTable.GetSubHelpTypes(m_helpType).Length > 0 )
        {
            m_subHelpType = m_subMenuList[0].GetSubHelpType;
        }
        OnClickEvent( m_helpType, m_subHelpType );
    }

    /// <summary>
    /// Top-level rows show or hide their sub container and selection object. Their arrow turns to
    /// -90 degrees only when they have sub rows. Sub rows change only their colour and highlight
    /// object.
    /// </summary>
    public void OnToggleValueChange( bool val )
    {
        if( m_isSubButton )
        {
            m_titleLabel.color = val ? m_selectedSubButtonColor : m_normalSubButtonColor;
            m_selectedSubMenuObject.SetActive( val );
        }
        else
        {
            if( val )
            {
                if( m_subMenuList.Count > 0 )
                {
                    m_arrow.transform.localRotation = Quaternion.Euler(0,0,-90);
                }
                m_titleLabel.color = m_selectedMainButtonColor;
            }
            else
            {
                if( m_subMenuList.Count > 0 )
                {
                    m_arrow.transform.localRotation = Quaternion.identity;
                }
                m_titleLabel.color = m_normalMainButtonColor;
            }
            m_subManuContainer.SetActive( val );
            m_selectedMenuObject.SetActive( val );
        }
    }
}
