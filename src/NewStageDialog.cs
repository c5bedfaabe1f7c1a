using Assets.Script.Engine;
using ServerLibrary.Packets;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

public class NewStageDialog : DialogComponent
{
    // 버튼 활성화 시작하는 자동 실행 시간
    private const float m_enabledButtonSec = 2f;

    // 타이틀 라벨
    public UILabel m_titleLabel;

    // 닫기 버튼
    public UIButton m_closeButton;

    // 클릭 메시지 라벨
    public UILabel m_clickMessageLabel;

    // 그리드
    public UIGrid m_uiGrid;

    // Reposition용 상단 Icon에 대한 TransformInfo
    public Transform m_topIconTransform;
    public Vector3 m_topIconTransformPosition;

    // Reposition용 하단 Light에 대한 TransformInfo
    public Transform m_bottomLightTransform;
    public Vector3 m_lightTransformPosition;

    // 1. 신규스테이지 오픈
    [Header("일반 스테이지 오픈")]
    public UILabel m_openStageLabel;
    public UILabel m_openStageDescLabel;

    // 2. 퀘스트 오픈
    [Header("퀘스트 오픈")]
    public UILabel m_openQuestLabel;
    public UILabel m_openQuestDescLabel;

    // 3. 정예스테이지 오픈
    [Header("정예스테이지 오픈")]
    public GameObject m_openEliteStageObject;
    public UILabel m_openEliteStageLabel;
    public UILabel m_openEliteStageDescLabel;

    // Dialog 오픈한 월드맵 스테이지
    private int m_openStage;

    // 창 닫기 이벤트
    private Action OnCloseEvent;

    public void SetData(int openStage, Action closeEvent)
    {
        this.m_openStage = openStage;

        OnCloseEvent = closeEvent;

        SetLabels();

        StartCoroutine("SetBackgroundClickEvet");
    }

    /// <summary>
    /// Dialog에서 사용하는 Label 넣기
    /// </summary>
    private void SetLabels()
    {
        // Each opened region covers ten stages; e.g. region 3 starts at stage 21 and the
        // description reads 21 to 30.
        int beginStageCount = (m_openStage - 1) * 10 + 1;
        // 타이틀 라벨
        m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.OpenNewStage, WorldMapCategorySelector.CategoryToDisplayInt(m_openStage));

        // 일반 스테이지 오픈
        m_openStageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NewStage);
        m_openStageDescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NewStageDesc, beginStageCount, beginStageCount + 9);

        // 메인 퀘스트 오픈
        m_openQuestLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NewQuest);
        m_openQuestDescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NewQuestDesc, m_openStage);

        // 정예 스테이지 오픈
        if (IsOpenEliteStage())
        {
            m_openEliteStageObject.SetActive(true);

            m_openEliteStageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.EliteStageStringInfo);
            m_openEliteStageDescLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NewEliteStageOpen);

            //해당 Object Active일 때만 Reposition 하도록 ( Value 값 변경X )
            SetRepositionObject();
            // Reposition runs only when the elite entry was activated, so the grid keeps its
            // default layout otherwise.
            m_uiGrid.Reposition();
        }

        // 화면 터치 안내 메시지
        m_clickMessageLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TouchScreen);
    }


    /// <summary>
    /// Reposition 용 Object 값 받아오기 ( 받아오지 않으면 Inspector에서 값이 변경됨 )
    /// </summary>
    private void SetRepositionObject()
    {
        if (m_openEliteStageObject.activeSelf == false)
        {
            return;
        }

        // The stored positions are copied back explicitly so that the grid reposition does not
        // leave the icon and light where the Inspector put them.
        m_bottomLightTransform.localPosition = m_lightTransformPosition;
        m_topIconTransform.localPosition = m_topIconTransformPosition;
    }

    /// <summary>
    /// 현재 Stage에서 Normal 스테이지 다음 스테이지가 정예스테이지인지 확인
    /// </summary>
    private bool IsOpenEliteStage()
    {
        MapID mapId = Engine.Instance.MapID;
        MapID[] mapIds = MapTable.GetNextMapIds(mapId);
        for (int cnt = 0; cnt < mapIds.Length; cnt++)
        {
            MapTable.MapInfo mapInfo = MapTable.Get(mapIds[cnt]);
            if (mapInfo == null)
            {
                // A missing map entry ends the search as not elite, even if later next maps would
                // qualify.
                return false;
            }

            if (mapInfo.MapType == MapType.EliteNormal)
            {
                return true;
            }
        }

        // 정예스테이지 아님
        return false;
    }

    /// <summary>
    /// 클릭 이벤트 막았다가 2초 지나면 발동되도록 처리
    /// </summary>
    IEnumerator SetBackgroundClickEvet()
    {
        // The close button and the touch hint stay hidden for the first two seconds so that a
        // stray tap cannot dismiss the announcement right away.
        m_closeButton.enabled = false;
        m_clickMessageLabel.gameObject.SetActive(false);

        // WaitForSeconds uses scaled time, so a time scale of zero holds the button disabled.
        yield return new WaitForSeconds(m_enabledButtonSec);
        m_closeButton.enabled = true;
        m_clickMessageLabel.gameObject.SetActive(true);
    }

    /// <summary>
    /// Dialog를 닫기
    /// </summary>
    public void OnClickClose()
    {
        // Dialog가 닫힐 때 실행될 이벤트
        if (OnCloseEvent != null)
        {
            // The close callback runs before the fade starts.
            OnCloseEvent();
        }

        fadeOutEffect(0.0f);
    }
}
