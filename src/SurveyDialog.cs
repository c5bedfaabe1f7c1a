/*
 * Builds a survey from SurveyTable data for one survey ID. Each question gets a numbered title
 * renderer and a grid of answer renderers under the scroll view, stacked downward by a running Y
 * offset. Each question's answer renderers and selected answer indices are stored in m_elemTree
 * under the question's index. Answer clicks toggle selections within the question's
 * MaxSelectCount. The confirm button is enabled only while every question has at least one
 * selection. Confirm sends one SurveyAnswerInfo per question to SurveyManager.OnComplete and fades
 * out; exit only fades out.
 */
using UnityEngine;
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;

public class SurveyDialog : DialogComponent
{
    /// <summary>
    /// Example: a reward Value of 3 is shown as "x3".
    /// </summary>
    public const string REWARD_FORMAT = "x{0}";

    [SerializeField, Header("Renderer")]
    private SurveyTitleRenderer            m_categoryRendererPrefab;
    [SerializeField]                       
    private SurveyElemetalRenderer         m_elementalRendererPrefab;

    [SerializeField, Header("Components")]
    private UIButton                       m_confirmButton;
    [SerializeField]                       
    private UIButton                       m_exitButton;
    [SerializeField]                       
    private UIScrollView                   m_scrollView;
    [SerializeField]                       
    private UITextureLoaderFromAssetBundle m_rewardIcon;
    [SerializeField]                       
    private UILabel                        m_rewardLabel;

    private SurveyTable.Answer[]           m_categoryDatas;

    /// <summary>
    /// These are vertical gaps in local units. m_categoryOffset follows a title, m_elememtalOffset
    /// separates answer rows, and m_categoryEndOffset follows a question's last row.
    /// </summary>
    [SerializeField, Header("Offset")]
    private int                            m_categoryOffset    =  50;
    [SerializeField]                       
    private int                            m_elememtalOffset   =  40;
    [SerializeField]                       
    private int                            m_categoryEndOffset =  40;

    /// <summary>
    /// This is a struct, but its lists are reference types. A copy read from m_elemTree therefore
    /// still changes the stored selection list and renderers.
    /// </summary>
    private struct ElementalInfo
    {
        public SurveyTable.Answer               data;
        public List<SurveyElemetalRenderer>     elementalList;
        public List<int>                        selectInfo;
    }

    /// <summary>
    /// Keys are question indices matching each renderer's CategoryIndex. Because SetData uses Add,
    /// a second SetData call on a survey with questions throws on the repeated key 0.
    /// </summary>
    private Dictionary<int, ElementalInfo> m_elemTree = new Dictionary<int, ElementalInfo>();

    protected override void Awake()
    {
    }

    /// <summary>
    /// 설문조사 대화창 생성
    /// </summary>
    /// <param name="surveyID"> 설문조사 고유 번호 </param>
    public void SetData(int surveyID)
    {
        m_categoryDatas = SurveyTable.Get(surveyID);

        // 스크롤 뷰의 x사이즈를 얻어옴
        var scrollviewSize = m_scrollView.panel.GetViewSize();

        // Y grows downward as a positive number, and renderers are placed at -offsetY.
        int offsetY = 0;

        for (int i = 0; i < m_categoryDatas.Length; i++)
        {
            var categoryData = m_categoryDatas[i];

            var categoryRenderer = InstantiateRenderer<SurveyTitleRenderer>(m_categoryRendererPrefab);
            categoryRenderer.transform.localPosition = new Vector3(0, (-offsetY));
            categoryRenderer.SetNumber(i + 1);
            categoryRenderer.SetTitle(categoryData.Title);

            offsetY += m_categoryOffset;

            var elementList = new List<SurveyElemetalRenderer>();
            // The view width is split into RowCount equal columns. Example: width 600 and RowCount
            // 3 give width 200. Answer j=4 has rowFactor 1 and sits at x = 200 + 100 = 300, on the
            // second row.
            float width = scrollviewSize.x / categoryData.RowCount;
            for (int j = 0; j < categoryData.Elements.Length; j++)
            {
                var rowFactor = j % categoryData.RowCount;

                // A new row starts whenever j wraps to column 0, except for the first answer.
                // Example with default offsets: the title is at 0, row one is at 50, row two is at
                // 90, and the next title is at 130.
                if (j != 0 && rowFactor == 0)
                {
                    offsetY += m_elememtalOffset;
                }

                var elementalRenderer = InstantiateRenderer<SurveyElemetalRenderer>(m_elementalRendererPrefab);
                elementalRenderer.transform.localPosition = new Vector3(width * rowFactor + (width * 0.5f), (-offsetY));
                elementalRenderer.SetTitle(categoryData.Elements[j]);
                // The cell is drawn at 95% of the column width, leaving a gap between neighbouring
                // answers.
                elementalRenderer.SetWidth(width * 0.95f);
                elementalRenderer.OnClickCallback += OnClickElementRenderer;
                // The renderer passes these indices back through OnClickCallback.
                // OnClickElementRenderer uses ElemIndex directly as the index into elementList.
                elementalRenderer.CategoryIndex = i;
                elementalRenderer.ElemIndex     = j;

                elementList.Add(elementalRenderer);
            }

            var element = new ElementalInfo();
            element.elementalList = elementList;
            element.selectInfo = new List<int>();
            element.data = categoryData;
            
            m_elemTree.Add(i, element);

            offsetY += m_categoryEndOffset;
        }

        // No answer is selected yet, so confirm starts disabled. The exception is a survey with no
        // questions, where the check finds nothing empty.
        OnInvalidateConfirmButton();

        m_scrollView.ResetPosition();

        SetRewardInfo(surveyID);
    }

    /// <summary>
    /// 생성자
    /// </summary>
    /// <typeparam name="T"> Type </typeparam>
    /// <param name="prefab"> Prefab </param>
    /// <returns> Clone </returns>
    private T InstantiateRenderer<T>(T prefab) where T : MonoBehaviour
    {
        // The clone is parented to the scroll view with unit scale and zero position. Callers then
        // set its final position.
        T clone = Object.Instantiate(prefab);
        clone.transform.parent            = m_scrollView.transform;
        clone.transform.localScale     = Vector3.one;
        clone.transform.localPosition  = Vector3.zero;

        return clone;
    }

    /// <summary>
    /// 보상 할당
    /// </summary>
    /// <param name="surveyID"> ID </param>
    private void SetRewardInfo(int surveyID)
    {
        var data = SurveyTable.GetReward(surveyID);
        // A SurveyID of -1 means there is no reward entry; the icon and label are left as they
        // are.
        if(data.SurveyID == -1)
        {
            return;
        }

        m_rewardIcon.SetTextureName(data.IconName);
        m_rewardLabel.text = string.Format(REWARD_FORMAT, data.Value);
    }

    // 엘리멘트 설문 클릭시
    private void OnClickElementRenderer(int categoryIndex, int elemIndex)
    {
        ElementalInfo info;

        if (!m_elemTree.TryGetValue(categoryIndex, out info))
        {
            return;
        }

        // A true result means the answer was already selected and has now been removed, so the
        // click deselects it.
        if (!RemoveFromSelection(info.selectInfo, elemIndex))
        {
            // At the limit, clicking an unselected answer does nothing. Example: MaxSelectCount 2
            // with answers 0 and 2 chosen ignores a click on 1, but a click on 2 removes it.
            if (info.selectInfo.Count >= info.data.MaxSelectCount)
            {
                return;
            }

            info.selectInfo.Add(elemIndex);
            info.elementalList[elemIndex].IsSelected = true;
        }
        else
        {
            info.elementalList[elemIndex].IsSelected = false;
        }

        // When the count reaches the maximum, every unselected answer is disabled. Selected ones
        // stay clickable because SetEnabled skips them. Example: with MaxSelectCount 1, picking
        // one answer disables all the others until it is deselected.
        for (int i = 0; i < info.elementalList.Count; i++)
        {
            info.elementalList[i].SetEnabled(info.selectInfo.Count < info.data.MaxSelectCount);
        }

        OnInvalidateConfirmButton();
    }

    /// <summary>
    /// 리스트에서 인덱스 번호 삭제
    /// </summary>
    /// <param name="selectList"> 리스트 </param>
    /// <param name="selectIndex"> 삭제할 인덱스 번호 </param>
    /// <returns></returns>
    private bool RemoveFromSelection(List<int> selectList, int selectIndex)
    {
        for (int i = 0; i < selectList.Count; i++)
        {
            if (selectList[i] == selectIndex)
            {
                selectList.RemoveAt(i);
                return true;
            }
        }

        return false;
    }

    /// <summary> 컨펌 버튼 활성화/비활성화 처리 </summary>
    private void OnInvalidateConfirmButton()
    {
        // A single question with an empty selection list is enough to disable confirm.
        var enumerator = m_elemTree.GetEnumerator();

        var enable = true;
        while(enumerator.MoveNext())
        {
            if(enumerator.Current.Value.selectInfo.Count == 0)
            {
                enable = false;
                break;
            }
        }

        m_confirmButton.isEnabled = enable;
    }

    public void OnClickConfirm()
    {
        var enumerator = m_elemTree.GetEnumerator();

        var answerPackets = new List<SurveyAnswerInfo>();

        while(enumerator.MoveNext())
        {
            var item = enumerator.Current.Value;

            var packet = new SurveyAnswerInfo();
            // Answer indices are sent in the order they were selected, because each new selection
            // is appended.
            packet.Answers       = item.selectInfo.ToArray();
            packet.SelectCount   = item.selectInfo.Count;

            answerPackets.Add(packet);
        }

        Assets.Script.Engine.Engine.Instance.SurveyManager.OnComplete(answerPackets.ToArray());

        fadeOutEffect();
    }

    public void OnClickExit()
    {
        fadeOutEffect();
    }
}
