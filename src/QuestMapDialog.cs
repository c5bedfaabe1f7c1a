/*
 * Shows the quest map, a set of category buttons for the current world-map display type and level.
 * On Start it sets the title and puts one QuestMapRenderer at each placeholder object, destroying
 * the placeholders. It then fills the first EndIndex - StartIndex + 1 renderers with a summary
 * built from each category's missions. Clicking a category opens QuestDialog for it and fades this
 * dialog out, and any other button only fades it out.
 */
using System.Collections.Generic;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;
using Engine = Assets.Script.Engine.Engine;
using Assets.Script.Common;

public class QuestMapDialog : DialogComponent
{
    public UILabel m_titleLabel;
    public UIButton m_closeButton;
    public UILabel m_levelTitleLabel;
    public UILabel m_levelDataLabel;
   
    public QuestMapRenderer m_QuestMapRendererPrefeb;
    public GameObject m_rendererContainer;
    public GameObject[] m_rendererPosObject;

    /// <summary>
    /// Summary of one category: its id, whether any reward is waiting, whether every mission is
    /// finished, and its group title.
    /// </summary>
    public class QuestMapInfo
    {
        public int index;
        public bool HaveRecieveReward;
        public bool ClearQuest;
        public string QuestTitle;
    }

    /// <summary>
    /// One renderer per placeholder; only those filled by SetQuestData are active.
    /// </summary>
    public List<QuestMapRenderer> m_renderers = new List<QuestMapRenderer>();
    public List<QuestMapInfo> QuestMapInfos = new List<QuestMapInfo>();


    protected override void Start()
    {
        base.Start();
        SetWorldMapTitle();
        CreateRenderers();
    }

    /// <summary>
    /// Copies each placeholder's local position into a new inactive renderer, then destroys the
    /// placeholder. SetQuestData must run after this, because it indexes m_renderers directly.
    /// </summary>
    private void CreateRenderers()
    {
        for (int i = 0; i < m_rendererPosObject.Length; i++ )
        {
            var renderer = Instantiate(m_QuestMapRendererPrefeb) as QuestMapRenderer;
            renderer.transform.parent = m_rendererContainer.transform;
            renderer.transform.localScale = Vector3.one;
            renderer.transform.localPosition = m_rendererPosObject[i].transform.localPosition;
            renderer.gameObject.SetActive(false);
            m_renderers.Add(renderer);
            Destroy(m_rendererPosObject[i]);
        }
        SetQuestData();
    }

    private void SetWorldMapTitle()
    {
        WorldMapDisplayType displayType = WorldMapCategorySelector.NowShowType.MapDisplayType;
        if (displayType == WorldMapDisplayType.NormalStage1 )
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.WorldmapNormalStageInfo1);
        }
        else if(displayType == WorldMapDisplayType.NormalStage2)
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.WorldmapNormalStageInfo2);
        }
        else if( displayType == WorldMapDisplayType.EliteStage1)
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.WorldmapEliteStageInfo1);
        }
        else
        {
            m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.QuestMap);
        }
    }

    private void SetQuestData()
    {
        WorldMapDisplayType displayType = WorldMapCategorySelector.NowShowType.MapDisplayType;
        int currentLevel = WorldMapCategorySelector.NowShowType.MapInfoKey.MapLevel; 
        int startIndex = WorldMapCategorySelector.NowShowType.StartIndex[currentLevel];
        int endIndex = WorldMapCategorySelector.NowShowType.EndIndex[currentLevel];
        // Count of categories on this level. Example: StartIndex 4 and EndIndex 9 give 6, which
        // must not exceed the number of placeholders.
        int listCount = endIndex - startIndex + 1;
        
        for (int i = 0; i < listCount; ++i)
        {
            MissionQuestBookInfo[] values = MissionTable.GetMissionQuestBookInfos(startIndex + i);

            // Each summary is kept in QuestMapInfos in the same order as the renderers.
            var info = CheckNewClearData(values);
            QuestMapInfos.Add(info);
            m_renderers[i].SetData(info, OnRendererButtonClick, displayType);
            m_renderers[i].gameObject.SetActive(true);
        }
        
        string[] name = { UIStringDatas.GetStringData(UIStringDatas.StringData.Easy), 
                           UIStringDatas.GetStringData(UIStringDatas.StringData.Medium), 
                           UIStringDatas.GetStringData(UIStringDatas.StringData.Hard)
                         };
        // The grade title and name appear only when the formula table value is non-zero; otherwise
        // both labels are empty.
        m_levelTitleLabel.text = (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Subjugation_GradeButton).Value != 0) ?         
                                                        UIStringDatas.GetStringData(UIStringDatas.StringData.StoryModeGrade) + " : " : string.Empty;
        // currentLevel 0, 1 and 2 pick Easy, Medium and Hard.
        m_levelDataLabel.text = (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_Subjugation_GradeButton).Value != 0) ?     name[currentLevel] : string.Empty;
    }

    /// <summary>
    /// Folds one category's missions into a summary. Example: states END, CLEAR, END give
    /// HaveRecieveReward true and ClearQuest false. An empty array leaves ClearQuest true and the
    /// other fields at their defaults. The title comes from the last non-empty group name, and the
    /// index from the last entry.
    /// </summary>
    private QuestMapInfo CheckNewClearData(MissionQuestBookInfo[] infos)
    {
        QuestMapInfo newInfo = new QuestMapInfo();
        newInfo.ClearQuest = true;
        
        for ( int i = 0; i < infos.Length; i++ )
        {//아직 보상받지 않은 퀘스트가 있다면
            if( infos[i].QuestState == (int)MissionState.MISSION_CLEAR)
            {
                newInfo.HaveRecieveReward = true;
            }
            //전체 퀘스트가 다 클리어되었다면
            if( infos[i].QuestState != (int)MissionState.MISSION_END)
            {
                newInfo.ClearQuest = false;
            }
            
            if( infos[i].GroupName != string.Empty )
            {
                newInfo.QuestTitle = infos[i].GroupName;
            }
            newInfo.index = infos[i].WorldMapCategoryID;
        }
        return newInfo;
    }

    /// <summary>
    /// index is the category id that QuestMapRenderer stored from QuestMapInfo.index.
    /// </summary>
    public void OnRendererButtonClick(int index)
    {
        Engine.Instance.UIContainer.CreateQuestDialog(index, null);
        fadeOutEffect();
    }

    public void OnButtonClick(GameObject target)
    {
        fadeOutEffect();
    }
}
