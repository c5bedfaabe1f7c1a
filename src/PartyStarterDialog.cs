/*
 * Offers the choice between creating and searching for a party. A click asks the engine's UI
 * container to open the matching dialog, and the starter dialog then fades out.
 */
using UnityEngine;

using Assets.Script.Engine;

public class PartyStarterDialog : DialogComponent
{
    #region Inspector

    [SerializeField]
    private UIButton m_CreateButton;    //파티생성 버튼.

    [SerializeField]
    private UIButton m_SearchButton;    //파티검색 버튼.

    [SerializeField]
    private UILabel m_lbCreateButton;   //파티생성 라벨.

    [SerializeField]
    private UILabel m_lbSearhButton;    //파티검색 라벨.

    [SerializeField]
    private UILabel m_lbTitle;  //타이틀 라벨.

    #endregion

    #region Method

    /// <summary>
    /// This empty override replaces the base Awake, so no base Awake logic runs here.
    /// </summary>
    protected override void Awake()
    {
    }

    protected override void Start()
    {
        m_lbTitle.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PartyMenu);
        m_lbCreateButton.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PartyCreateNotice);
        m_lbSearhButton.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PartySearch);
    }

    /// <summary>
    /// The dialog fades out after any click routed here, even one from an object that matches
    /// neither button.
    /// </summary>
    public void OnButtonClick(GameObject obj)
    {
        //이벤트 처리
        if (m_CreateButton.gameObject == obj)
        {
            OpenCreateDialog();
        }
        else if (m_SearchButton.gameObject == obj)
        {
            OpenSearchDialog();
        }

        // Runs after the new dialog is requested, using the default fade delay.
        fadeOutEffect();
    }

    void OpenCreateDialog()
    {
        Engine.Instance.UIContainer.CreatePartyCreateDialog();
    }

    void OpenSearchDialog()
    {
        Engine.Instance.UIContainer.CreatePartySearchDialog();
    }

    #endregion
}
