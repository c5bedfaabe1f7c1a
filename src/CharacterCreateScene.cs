/*
 * Runs a screen of character slots in which picking a slot shows its class's names, description
 * and skill icons. The start button then either continues with an existing character or opens a
 * naming dialog for a new one. Awake builds per-class text, icon and tooltip tables in slot order.
 * setData fills the per-slot name, level and dispatch lists and then selects an initial slot.
 * Every later step reads the current slot from resultInt. A selection fades the panel out, swaps
 * the text in VisibleComplete, fades it back in and lights particles after a delay. A creation
 * request goes to the game server, and a successful reply updates player, gold and mail state
 * before the confirm event is raised.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ServerLibrary;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using System.Xml.Serialization;
using Assets.Script;
using Assets.Script.Common;

using Assets.Script.Common;

/// <summary>
/// OnCharacterSelect is raised only when a click moves the selection to a different slot.
/// OnCharacterSelectConfirm carries the slot index when an existing character is started. After a
/// successful creation reply it carries the new creature's ClassID instead.
/// </summary>
public class CharacterCreateScene : MonoBehaviour
{
    /*===========< EVENT >===========*/
    /// <summary>
    /// 캐릭터 생성 버튼을 누르면 발생하는 이벤트 
    /// </summary>
    public event Action<int> OnCharacterSelectConfirm;

    /// <summary>
    /// 캐릭터 선택할 상황일 때 호출되는 이벤트
    /// </summary>
    public event Action<int> OnCharacterSelect;

    /*===========< STATICS >===========*/
    const float ToolTipYPosFix = 70.0f;

    /*===========< INSTANCE VARIABLES >===========*/
    public CreateCharacterRenderer[] CharacterSlots;

    /// <summary>
    /// Only the last branch of OnCreateSelectState enables this button. OnSelctParticle reads
    /// isEnabled to decide whether the start particle is shown.
    /// </summary>
    public UIButton _startButton;
    public UILabel _TitleLabel;
    public UILabel m_startButtonLabel;
    /// <summary>
    /// SetCharacterInfoData loops over m_skillSprites.Length and writes into this array too, so it
    /// needs at least that many labels. Neither array may be longer than the four skills each class
    /// table holds.
    /// </summary>
    public UILabel[] m_skillTitleLabels;
    public UISprite[] m_skillSprites;
    public UILabel m_classNameLabel;
    public UILabel m_classNameEngLabel;
    public UILabel m_classDescLabel;
    public UILabel m_classInformationLabel;
    public UILabel m_limitInfoLabel;
    /// <summary>
    /// Panel that the alpha tweens act on. Awake hides it, each selection fades it out, and
    /// VisibleComplete fades it back in.
    /// </summary>
    public GameObject parentObject;
    public GameObject m_lockMageObject;
    public GameObject m_skillBackGroundObject;
    public CreateCharacterDialog m_createCharacterDialog;
    public HelpDialog m_helpDialog;
    /// <summary>
    /// OnSkillButtonPress matches these four buttons by reference to get tooltip indices 0 to 3.
    /// </summary>
    public UIButton m_skillButton0;
    public UIButton m_skillButton1;
    public UIButton m_skillButton2;
    public UIButton m_skillButton3;
    public UILabel m_GuardianLabel;
    public UILabel m_NameLabel;
    public UIButton m_questButton;
    /// <summary>
    /// Index of the selected slot. Every per-class table and per-slot list is read at this index,
    /// so it has to stay within the six table entries and within CharacterSlots.
    /// </summary>
    public int resultInt = 0;
    /// <summary>
    /// Dialog instances made from the prefabs on first use. The help instance is then reused, and a
    /// set create instance stops a second one from being made.
    /// </summary>
    private HelpDialog m_help;
    private CreateCharacterDialog m_createCharacter;
    #region Labels
    /// <summary>
    /// Per-class text tables with six entries each, in slot order, filled from DialogTable in
    /// Awake.
    /// </summary>
    private string[] m_classNames;
    private string[] m_classEngNamges;
    private string[] m_classDescs;
    private string[] m_classInformation;
    //아이콘 네임

    private string[] m_classSkillIcons0;
    private string[] m_classSkillIcons1;
    private string[] m_classSkillIcons2;
    private string[] m_classSkillIcons3;
    private string[] m_classSkillIcons4;
    private string[] m_classSkillIcons5;
    /// <summary>
    /// Indexed first by class slot, then by skill 0 to 3. Awake fills it from the six arrays above
    /// in slot order.
    /// </summary>
    private List<string[]> classSkillIcons;
    private string[] m_classSkillName0;
    private string[] m_classSkillName1;
    private string[] m_classSkillName2;
    private string[] m_classSkillName3;
    private string[] m_classSkillName4;
    private string[] m_classSkillName5;
    //스킬 이름

    private List<string[]> classSkillNames  ;
    //다이얼로그 넘버

    private int[] m_classSkillDesc0;
    private int[] m_classSkillDesc1;
    private int[] m_classSkillDesc2;
    private int[] m_classSkillDesc3;
    private int[] m_classSkillDesc4;
    private int[] m_classSkillDesc5;
    //스킬 다이얼로그 툴팁

    private List<int[]> classSkillDescs;
    /// <summary>
    /// The most recent tooltip made by ToolTipCreater, which DestroyTooltip closes on button
    /// release.
    /// </summary>
    private TooltipRenderer m_toolTipRenderer;
    #endregion

    //캐릭터 정보 셋팅
    private bool m_GuardianType;
    /// <summary>
    /// Per-slot lists that setData fills in slot order. OnCharacterStringChange treats an empty
    /// name as a slot with no character.
    /// </summary>
    private List<string>  m_NamesList;
    private List<int> m_LevelList;
    private List<bool> m_isDispatchList;

    //캐릭터 선택 버튼시 이펙트
    public GameObject[] m_SelectParticle;
    //게임시작 버튼시 이펙트
    public GameObject m_StarParticle;

    /// <summary>
    /// Quit dialog opened by the back button. The reference is kept so CloseQuitDialog can destroy
    /// it.
    /// </summary>
    private NormalDialog m_quitDialog;

    /*===========< INSTANCE METHODS >===========*/

    #region Unity Functions
    void Awake()
    {
        
        // Created here so that setData, which only appends, starts from empty lists.
        classSkillIcons = new List<string[]>();
        classSkillNames = new List<string[]>();
        classSkillDescs = new List<int[]>();
        m_NamesList = new List<string>();
        m_LevelList = new List<int>();
        m_isDispatchList = new List<bool>();

        // A zero-duration tween makes the panel invisible at once. It stays hidden until the first
        // VisibleComplete fades it in.
        TweenAlpha.Begin(parentObject, 0, 0);


        _TitleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.HeroChoice);
        m_startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GameStart);
        m_limitInfoLabel.text = string.Empty;
        // Start stays disabled until OnCreateSelectState finds the selected slot startable.
        _startButton.isEnabled = false;
    
        // One entry for each class slot, 0 to 5. The ids are looked up only once, when this
        // instance runs Awake.
        m_classNames = new []
                           {
                               DialogTable.Get(10101).Desc,
                               DialogTable.Get(20101).Desc,
                               DialogTable.Get(30101).Desc,
                               DialogTable.Get(40101).Desc,
                               DialogTable.Get(50101).Desc,
                               DialogTable.Get(60101).Desc,
                           };

        m_classEngNamges = new []
                           {
                               DialogTable.Get(10102).Desc,
                               DialogTable.Get(20102).Desc,
                               DialogTable.Get(30102).Desc,
                               DialogTable.Get(40102).Desc,
                               DialogTable.Get(50102).Desc,
                               DialogTable.Get(60102).Desc,
                           };

        m_classDescs = new []
                           {
                               DialogTable.Get(10103).Desc,
                               DialogTable.Get(20103).Desc,
                               DialogTable.Get(30103).Desc,
                               DialogTable.Get(40103).Desc,
                               DialogTable.Get(50103).Desc,
                               DialogTable.Get(60103).Desc,
                           };

        m_classInformation = new []
                           {
                               DialogTable.Get(10104).Desc,
                               DialogTable.Get(20104).Desc,
                               DialogTable.Get(30104).Desc,
                               DialogTable.Get(40104).Desc,
                               DialogTable.Get(50104).Desc,
                               DialogTable.Get(60104).Desc,
                           };

        // Sprite names for each class's four skill icons, assigned to m_skillSprites in skill
        // order.
        m_classSkillIcons0 = new[]
                                 {
                                    "pc00_skill_0",
                                    "pc00_skill_1",
                                    "pc00_skill_2",
                                    "pc00_skill_3",
                                 };
        m_classSkillIcons1 = new[]
                                 {
                                     "pc01_skill_0",
                                     "pc01_skill_1",
                                     "pc01_skill_2",
                                     "pc01_skill_3",
                              };
        m_classSkillIcons2 = new[]
                                 {
                                    "pc02_skill_0",
                                    "pc02_skill_1",
                                    "pc02_skill_2",
                                    "pc02_skill_3",
                              };
        m_classSkillIcons3 = new[]
                                 {
                                    "pc03_skill_0",
                                    "pc03_skill_1",
                                    "pc03_skill_2",
                                    "pc03_skill_3",
                              };
        m_classSkillIcons4 = new[]
                                 {
                                    "pc04_skill_0",
                                    "pc04_skill_1",
                                    "pc04_skill_2",
                                    "pc04_skill_3",
                              };
        m_classSkillIcons5 = new[]
                                 {
                                    "pc05_skill_0",
                                    "pc05_skill_1",
                                    "pc05_skill_2",
                                    "pc05_skill_3",
                              };

        // Display names for the same four skills, in the same order as the icons.
        m_classSkillName0 = new[]
                                {
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.WheelWind),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Genocide),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.SpinAttack),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.DashAttack),
                                };
        m_classSkillName1 = new[]
                                {
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.ChainLightning),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.FireBurst),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.IceStorm),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.BlackHole),
                                };
        m_classSkillName2 = new[]
                                {
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.InfinitySword),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.TweenEdge),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Somersault),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.WindSlash),
                                };
        m_classSkillName3 = new[]
                                {
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.FuriousRush),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Stinger),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.ShoulderCheck),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.CrushGuard),
                                };
        m_classSkillName4 = new[]
                                {
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.BusterBeam),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.CrystalComet),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.MagicMissile),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Explosion),
                                };
        m_classSkillName5 = new[]
                                {
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.MadnessRave),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.Tempest),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.DeadCleanDodge),
                                    UIStringDatas.GetStringData(UIStringDatas.StringData.CycloneEdge),
                                };
        // DialogTable ids for the skill tooltips, which ToolTipCreater reads at [slot][button].
        m_classSkillDesc0 = new[]
                                {
                                    11101,
                                    11102,
                                    11103,
                                    11104,
                                };
        m_classSkillDesc1 = new[]
                                {
                                    21101,
                                    21102,
                                    21103,
                                    21104,
                                };
        m_classSkillDesc2 = new[]
                                {
                                    31101,
                                    31102,
                                    31103,
                                    31104,
                                };
        m_classSkillDesc3 = new[]
                                {
                                    41101,
                                    41102,
                                    41103,
                                    41104,
                                };
        m_classSkillDesc4 = new[]
                                {
                                    51101,
                                    51102,
                                    51103,
                                    51104,
                                };
        m_classSkillDesc5 = new[]
                                {
                                    61101,
                                    61102,
                                    61103,
                                    61104,
                                };

        // Adding in class order makes the list index equal the slot index. Reordering these calls
        // would show another class's skills for a slot.
        classSkillIcons.Add(m_classSkillIcons0);
        classSkillIcons.Add(m_classSkillIcons1);
        classSkillIcons.Add(m_classSkillIcons2);
        classSkillIcons.Add(m_classSkillIcons3);
        classSkillIcons.Add(m_classSkillIcons4);
        classSkillIcons.Add(m_classSkillIcons5);

      
        classSkillNames.Add(m_classSkillName0);
        classSkillNames.Add(m_classSkillName1);
        classSkillNames.Add(m_classSkillName2);
        classSkillNames.Add(m_classSkillName3);
        classSkillNames.Add(m_classSkillName4);
        classSkillNames.Add(m_classSkillName5);

        classSkillDescs.Add(m_classSkillDesc0);
        classSkillDescs.Add(m_classSkillDesc1);
        classSkillDescs.Add(m_classSkillDesc2);
        classSkillDescs.Add(m_classSkillDesc3);
        classSkillDescs.Add(m_classSkillDesc4);
        classSkillDescs.Add(m_classSkillDesc5);

        // When this local setting is 0 the quest button is hidden. SetCurrentClassIndex checks the
        // same setting to clear m_GuardianType.
        if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_CharacterSelect_Button).Value == 0)
        {
            m_questButton.gameObject.SetActive(false);
        }
    }
    #endregion
    /// <summary>
    /// Fills the per-slot state and then selects the initial slot. _levels and _name need at least
    /// CharacterSlots.Length entries. A classID of -1 selects slot 0.
    /// </summary>
    public void setData(int classID, int[] _levels, string[] _name)
    {

        for (int i = 0; i < CharacterSlots.Length ; ++i)
        {
            // Values are appended, not set, so list indices match slot indices only when the lists
            // start empty.
            m_NamesList.Add(_name[i]);
            m_LevelList.Add(_levels[i]);
           
            // Any slot at or above the maximum class level sets the flag, and nothing in this loop
            // sets it back to false.
            if(_levels[i] >= FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
            {
                m_GuardianType = true;
            }
            bool isDispatch = false;
            #region 파견 기능 켜지면 추가
            // A slot counts as dispatched when its index appears in the manager's list; for
            // example, a list of [2] marks only slot 2. With no manager every slot is false, so a
            // true entry means the manager existed when setData ran.
            if (Assets.Script.Engine.Engine.Instance.DispatchManager != null)
            {
                List<int> list = Assets.Script.Engine.Engine.Instance.DispatchManager.GetDispatchCharList();
                for (int j = 0; j < list.Count; j++)
                {
                    if (i == list[j])
                        isDispatch = true;
                }

            }
            else { isDispatch = false; }
            #endregion
            m_isDispatchList.Add(isDispatch);
            CharacterSlots[i].setData(i, _levels[i], _name[i], isDispatch);
        }

        // SetCurrentClassIndex reads the lists filled above, so it has to run after the loop.
        SetCurrentClassIndex(classID == -1? 0 : classID); //캐릭터 전부 지워졌을 경우 0번째 클래스가 선택되게 한다. (버튼입력에 간섭이 안가도록 하기 위해)
    }

    // 게임 시작 버튼 -> 0.5초 후 창이 넘어감
    public void OnStartButtonClick()
    {
        // Only starts the coroutine; the choice between creating and starting is made after the
        // delay in SceneChange.
        StartCoroutine(SceneChange());
    }

    /// <summary>
    /// resultInt is read after the 0.5 second wait, so a selection made during the wait is the one
    /// acted on.
    /// </summary>
    private IEnumerator SceneChange()
    {
        yield return new WaitForSeconds(0.5f);

        if (CharacterSlots[resultInt].CreatePossible()) // 생성 가능한 경우는 캐릭터 생성창으로...
        {
            // The create path stops here. The confirm event for a new character is raised later by
            // OnRecieveCreateCreatureConfirmPacket.
            CreateCharacterDialog(resultInt);
            yield break;
        }
        // 제거된 케릭을 선택한 경우는 CharacterSelectHeroSelect로...

        if (null != OnCharacterSelectConfirm)
            OnCharacterSelectConfirm(resultInt);
    }

    /// <summary>
    /// Maps the pressed skill button to an index from 0 to 3. A target that matches none of the
    /// buttons falls back to 0.
    /// </summary>
    public void OnSkillButtonPress(GameObject target)
    {
        int buttonIndex = 0;
        if (target == m_skillButton0.gameObject)
        {
            buttonIndex = 0;
        }
        if (target == m_skillButton1.gameObject)
        {
            buttonIndex = 1;
        }
        if (target == m_skillButton2.gameObject)
        {
            buttonIndex = 2;
        }
        if (target == m_skillButton3.gameObject)
        {
            buttonIndex = 3;
        }
        ToolTipCreater(target, buttonIndex);
    }

    /// <summary>
    /// Opens the hero help page only when the event comes from the quest button.
    /// </summary>
    public void OnQuestButton(GameObject target)
    {
        if (target == m_questButton.gameObject)
        {
            QuestionInfoDialog();
        }
    }

    private void QuestionInfoDialog()
    {
        HelpDialogDialog(HelpType.Help_hero, SubHelpType.Help_hero_1);    
    }

    /// <summary>
    /// Release closes whatever tooltip the press created.
    /// </summary>
    public void OnSkillButtonRelease(GameObject target)
    {
        DestroyTooltip();
    }

    /// <summary>
    /// Converts the button's world position into UI coordinates. x is first scaled by
    /// pixelHeight/pixelWidth, then both axes are multiplied by half the UIRoot manual size, and y
    /// is raised by ToolTipYPosFix. Example: x 0.5 on a 1920x1080 camera gives 0.28125, which times
    /// 640 for a manual width of 1280 is 180. y 0.2 with a manual height of 720 gives 72 + 70 =
    /// 142.
    /// </summary>
    private void ToolTipCreater(GameObject target , int buttonIndex)
    {
        //버튼의 중앙 좌표
        Vector3 targetPos = target.transform.position;

        // The float cast makes this a real division, so the ratio is not truncated to zero.
        float targetPosX = target.transform.position.x * (UICameraSingleton.Camera.pixelHeight / (float) UICameraSingleton.Camera.pixelWidth);
        //화면 가로 1/2 세로 1/2
        float screenWidthHalf = Assets.Script.Engine.Engine.Instance.UIRoot.GetComponent<UIRoot>().manualWidth / 2;
        float screenHeightHalf = Assets.Script.Engine.Engine.Instance.UIRoot.GetComponent<UIRoot>().manualHeight / 2;


        // Tooltip text comes from the selected slot's id for this button. For example, slot 1 with
        // button 2 looks up 21103.
        string desc = DialogTable.Get(classSkillDescs[resultInt][buttonIndex]).Desc;
        // Each press creates a new renderer and overwrites this reference. Both coordinates are
        // truncated to int.
        m_toolTipRenderer = Assets.Script.Engine.Engine.Instance.UIContainer.CreateTooltipRenderer(desc, (int)(screenWidthHalf * targetPosX), (int)(screenHeightHalf * targetPos.y + ToolTipYPosFix), true, false);
    }

    #region Character Info
    /// <summary>
    /// Writes the selected slot's level line and name. Levels up to Max_Class_Level show as LV.
    /// with one flat colour. Higher levels show the guardian text with the excess: with a maximum
    /// of 50, a level of 53 shows GuardianLevelText followed by 3.
    /// </summary>
    private void OnCharacterStringChange(int index)
    {
        string Level = null;
        // Being less than max + 1 means the level is at most the maximum, so a slot exactly at the
        // maximum still shows LV.
        if (m_LevelList[index] < FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value + 1)
        {
            // An empty name marks a slot with no character, which shows the create text instead of
            // a level.
            if(m_NamesList[index] == string.Empty)
            {
                Level = UIStringDatas.GetStringData(UIStringDatas.StringData.NewCharacterCreate);
            }
            else
            {
                Level = "LV." + m_LevelList[index].ToString();
            }
            m_GuardianLabel.text = Level;
            // Top and bottom use the same colour, giving a flat label. The guardian branch below
            // uses two different colours.
            m_GuardianLabel.gradientTop = Util.HexStringToColor("CBB4A1FF");
            m_GuardianLabel.gradientBottom = Util.HexStringToColor("CBB4A1FF");
            m_NameLabel.text = m_NamesList[index];
        }
        else
        {
            if (m_NamesList[index] == string.Empty)
            {
                Level = UIStringDatas.GetStringData(UIStringDatas.StringData.NewCharacterCreate);
            }
            else
            {
                // Only the part of the level above the maximum class level is shown after the
                // guardian text.
                Level = UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianLevelText)+(m_LevelList[index] - FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value).ToString();
            }
            m_GuardianLabel.text = Level;
            m_GuardianLabel.gradientTop = Util.HexStringToColor("FFEABBFF");
            m_GuardianLabel.gradientBottom = Util.HexStringToColor("BD8745FF");
            m_NameLabel.text = m_NamesList[index];
        }
    }
    #endregion
    private void OnCreateLimitState(bool state)
    {
        if(!state)
        {
        }
    }
    /// <summary>
    /// 캐릭터 정보 뷰에 정보를 업데이트하는 함수.
    /// </summary>
    #region Create Character Data
    private void OnCreateSelectState()
    {
        // The branches are tried in order. A slot for which both CreatePossible and
        // CreateLimitPossible are true gets start disabled, the impossible label and the creation
        // condition text.
        if(CharacterSlots[resultInt].CreatePossible() && CharacterSlots[resultInt].CreateLimitPossible())
        {
            _startButton.isEnabled = false;
            m_startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.CreateImpossible);
            m_limitInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.NewCharacterCreateCondition);
        }
        else if(m_isDispatchList[resultInt] && !CharacterSlots[resultInt].CreatePossible())
        {
            // A dispatched slot that holds a character cannot start. The label shows finished or
            // in progress depending on CheckDispatchNewBad.
            _startButton.isEnabled = false;
            if (Assets.Script.Engine.Engine.Instance.DispatchManager.CheckDispatchNewBad()) {
                m_startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchFinish);
            } else {
                m_startButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.DispatchProgress);
            }
        }
        else
        {
            // Every other case, including an ordinary existing character, enables start and clears
            // the limit text.
            _startButton.isEnabled = true;
            m_limitInfoLabel.text = string.Empty;
        }
    }
    /// <summary>
    /// Does nothing before the first tooltip exists. Otherwise it asks the tooltip to close through
    /// the tooltip's own OnButtonClick.
    /// </summary>
    private void DestroyTooltip()
    {
        if (null == m_toolTipRenderer)
            return;
        m_toolTipRenderer.OnButtonClick();
    }
    #endregion
    /// <summary>
    /// Handles a slot tap. Slots 0 to 4 are matched by reference and any other target becomes 5, so
    /// CharacterSlots needs at least five entries and the tables need a sixth.
    /// </summary>
    public void OnButtonClick( GameObject _target )
    {
        int changeValue = -1;
        #region 캐릭터 버튼 체크
        if( object.ReferenceEquals( CharacterSlots[0].gameObject, _target ) ){    changeValue = 0;    }
        else if( object.ReferenceEquals( CharacterSlots[1].gameObject, _target ) ){    changeValue = 1;    }
        else if( object.ReferenceEquals( CharacterSlots[2].gameObject, _target ) ){    changeValue = 2;    }
        else if( object.ReferenceEquals( CharacterSlots[3].gameObject, _target ) ){    changeValue = 3;    }
        else if( object.ReferenceEquals( CharacterSlots[4].gameObject, _target ) ){    changeValue = 4;    }
        else{    changeValue = 5;    }
        #endregion

        

        // Runs before the same-slot check, so tapping the current slot still refreshes its level
        // and name labels but nothing else.
        OnCharacterStringChange(changeValue);
        if( resultInt == changeValue ){    return;    }
        else
        {
             // Every read from here on uses the new slot. OnCharacterSelect fires only when the
             // slot actually changes.
             resultInt = changeValue;
            if (null != OnCharacterSelect)
                OnCharacterSelect(resultInt);        
        }
        
        
        #region 텍스트 체크
        // CreatePossible being true means the slot is empty, so the label offers name creation;
        // otherwise it offers game start.
        bool isNameEmpty = !CharacterSlots[resultInt].CreatePossible();
        m_startButtonLabel.text = isNameEmpty ? UIStringDatas.GetStringData(UIStringDatas.StringData.GameStart ) : UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterNameCreate);
        #endregion

        // Has to follow the resultInt change because it reads the slot and dispatch list at
        // resultInt. It may also overwrite the label that was just set.
        OnCreateSelectState();
     
        // Particles are cleared now and relit by OnSelctParticle after the fade-in delay.
        for (int i = 0; i < m_SelectParticle.Length; i++)
        {
            m_SelectParticle[i].SetActive(false);
        }
        m_StarParticle.SetActive(false);
        // Fades out over 0.3 seconds. callWhenFinished calls VisibleComplete by its name string,
        // so renaming that method stops the fade-in.
        TweenAlpha visibleParent = TweenAlpha.Begin(parentObject, 0.3f, 0);
        visibleParent.delay = 0.0f;
        visibleParent.eventReceiver = gameObject;
        visibleParent.callWhenFinished = "VisibleComplete";
        m_skillBackGroundObject.SetActive(changeValue == -1 ? false : true);
    }

    /// <summary>
    /// 캐릭터 스킬 정보들을 갱신하는 함수.
    /// </summary>
    private void SetCharacterInfoData()
    {
        // Reads every table at resultInt, so the panel content follows whichever slot is selected
        // when this runs.
        m_classNameLabel.text = m_classNames[resultInt];
        m_classNameEngLabel.text = m_classEngNamges[resultInt];
        m_classDescLabel.text = m_classDescs[resultInt];
        m_classInformationLabel.text = m_classInformation[resultInt];
        for (int i = 0; i < m_skillSprites.Length; ++i)
        {
            m_skillTitleLabels[i].text = classSkillNames[resultInt][i];
            m_skillSprites[i].spriteName =  classSkillIcons[resultInt][i];
        }
    }
    /// <summary>
    /// On each call every slot is tweened over 0.05 seconds: the toggled one to 1.05 scale and the
    /// rest back to 1.
    /// </summary>
    public void ToggleValueChange()
    {
        for (int i = 0; i < CharacterSlots.Length; i++)
        {
            if (CharacterSlots[i].GetToggleState())
            {
                TweenScale.Begin(CharacterSlots[i].gameObject, 0.05f, new Vector3(1.05f, 1.05f,1.05f));
            }
            else
            {
                TweenScale.Begin(CharacterSlots[i].gameObject, 0.05f, new Vector3(1.0f, 1.0f, 1.0f));
            }
        }
    }
    /// <summary>
    /// 캐릭터 선택 화면에서 맨 처음에 보이는 캐릭터의 번호를 설정하는 함수.
    /// 새로운 캐릭터를 생성할 때 사용함.
    /// </summary>
    /// <param name="classIndex">캐릭터 슬롯 중 설정할 캐릭터</param>
    private void SetCurrentClassIndex(int classIndex)
    {
        // Sets the initial selection and marks that slot's toggle to start active. It then runs
        // the same label, state and fade steps as a click, but without raising OnCharacterSelect.
        resultInt = classIndex;
        if (classIndex != -1)
        {
            UIToggle thisToggle = CharacterSlots[classIndex].GetComponent<UIToggle>();
            thisToggle.startsActive = true;
        }
        bool isNameEmpty = !CharacterSlots[resultInt].CreatePossible();
        m_startButtonLabel.text = isNameEmpty ? UIStringDatas.GetStringData(UIStringDatas.StringData.GameStart ) : UIStringDatas.GetStringData(UIStringDatas.StringData.CharacterNameCreate);
        OnCharacterStringChange(resultInt);

        // With this local setting at 0, the guardian flag from setData is cleared before
        // OnCreateLimitState reads it.
        if (LocalFormulaTable.Get(LocalFormulaDataTitle.UIControl_CharacterSelect_Button).Value == 0)
            m_GuardianType = false;
        OnCreateLimitState(m_GuardianType);
        OnCreateSelectState();

        for (int i = 0; i < m_SelectParticle.Length; i++)
        {
            m_SelectParticle[i].SetActive(false);
        }
        m_StarParticle.SetActive(false);

        // Same fade-out and VisibleComplete callback as in OnButtonClick.
        TweenAlpha visibleParent = TweenAlpha.Begin(parentObject, 0.3f, 0);
        visibleParent.eventReceiver = gameObject;
        visibleParent.callWhenFinished = "VisibleComplete";
    }

    /// <summary>
    /// Runs once the fade-out finishes, so the text swap in SetCharacterInfoData happens while the
    /// panel is transparent.
    /// </summary>
    private void VisibleComplete()
    {
        TweenAlpha visibleParent = TweenAlpha.Begin(parentObject, 0.5f, 1);
        SetCharacterInfoData();
        // The fade-in is held for 4 seconds, and Invoke uses the same 4 seconds so the particles
        // appear as the panel starts to show. Invoke also calls its method by name string.
        visibleParent.delay = 4.0f;
        this.Invoke("OnSelctParticle", 4.0f);
    }

    /// <summary>
    /// Lights the selected slot's particle, and shows the start particle only if the start button
    /// is enabled at that moment.
    /// </summary>
    private void OnSelctParticle()
    {
        if (resultInt != -1)
        {
            m_SelectParticle[resultInt].SetActive(true);
        }
        if (_startButton.isEnabled)
        {
            m_StarParticle.SetActive(true);
        } 
        else
        {
            m_StarParticle.SetActive(false);
        }
    }

    #region Create Dialog
    /// <summary>
    /// Builds the dialog only while m_createCharacter is null. Later calls do nothing, so classID
    /// and the SendCharacterData callback are passed only at creation.
    /// </summary>
    public void CreateCharacterDialog(int classID)
    {
        if (null == m_createCharacter)
        {
            m_createCharacter = Instantiate(m_createCharacterDialog) as CreateCharacterDialog;
            // Scale is reset after parenting under this object so the instance shows at unit size.
            m_createCharacter.transform.parent = transform;
            m_createCharacter.transform.localScale = Vector3.one;
            m_createCharacter.SetData(classID, SendCharacterData);
        }
    }
    /// <summary>
    /// Creates the help instance on first use, reuses it afterwards, and updates its content on
    /// every call.
    /// </summary>
    public void HelpDialogDialog(HelpType type, SubHelpType subType, Transform parent = null)
    {
        if (null == m_help)
        {
            m_help = Instantiate(m_helpDialog) as HelpDialog;
            m_help.transform.parent = transform;
            m_help.transform.localScale = Vector3.one;
        }
        m_help.SetData(type, subType, true);
    }
     #endregion
    
    //캐릭터 생성에 대한 패킷 처리
    #region CharacterCreatePacket
    private void SendCharacterData(int classID, string name)
    {
        // Called back by the create dialog with the chosen class and name. The boomerang coroutine
        // runs on this object, sends the request and hands the reply to
        // OnRecieveCreateCreatureConfirmPacket.
        var CreateCreatureRequest = new CreateCreatureRequestPacket();
        CreateCreatureRequest.ClassID = new ClassID(classID);
        CreateCreatureRequest.CreatureName = name;

        var boomerang = new PacketBoomerangForGameServer<CreateCreatureRequestPacket, CreateCreatureConfirmPacket>(CreateCreatureRequest);
        StartCoroutine(boomerang.Go(this, OnRecieveCreateCreatureConfirmPacket));


    }

    /// <summary>
    /// On success, updates player info, gold and mail from the reply before raising the confirm
    /// event with the new creature's ClassID. On failure, shows an error notice whose text comes
    /// from ErrorTable by MessageIndex.
    /// </summary>
    private void OnRecieveCreateCreatureConfirmPacket(CreateCreatureConfirmPacket packet)
    {
        if (packet.IsSuccess)
        {
            // Logs a CreateCharacter analytics event with an empty second argument.
            SingletonMonoBehaviour<AnalyticsSingleton>.Instance.SendLogEvent("CreateCharacter", "");
            Assets.Script.Engine.Engine.Instance. SetPlayerInfo(packet.CreatureInfo);

            Assets.Script.Engine.Engine.Instance.InventoryManager.CurrentGold = packet.RemainGold;

            Assets.Script.Engine.Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);

            OnCharacterSelectConfirm(packet.CreatureInfo.ClassID);
        }
        else
        {
            Assets.Script.Engine.Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Error),
                                                                  UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm),
                                                                  ErrorTable.Get(packet.MessageIndex), null);
        }
        
    }
    #endregion

    #region QuitDeviceButtonBack
    /// <summary>
    /// Checks the back key every frame. The quit dialog opens only when DialogManager.PopList
    /// returns true.
    /// </summary>
    void Update()
    {
        if (!IsPressBackButton()) return;

        // PopList is called on every press, before deciding whether to open the quit dialog.
        bool hasDialog = DialogManager.PopList();
        if (hasDialog)
            m_quitDialog = Assets.Script.Engine.Engine.Instance.UIContainer.CreateConfirmCancelNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.GameEndBtn),
                                                              UIStringDatas.GetStringData(UIStringDatas.StringData.EndText),
                                                                UIStringDatas.GetStringData(UIStringDatas.StringData.GameEndNotice), OnQuitConfirmByBackButton, OnQuitCancelByBackButton);
    }

    // Android에서 Back 버튼 감지
    protected bool IsPressBackButton()
    {
        // Unity reports the Android back button as KeyCode.Escape, so this also catches Escape on
        // other platforms.
        return Input.GetKeyDown(KeyCode.Escape);
    }

    /// <summary>
    /// Clears the reference after destroying it, so later calls skip the destroy.
    /// </summary>
    void CloseQuitDialog()
    {
        if (m_quitDialog != null)
        {
            Destroy(m_quitDialog.gameObject);
            m_quitDialog = null;
        }
    }

    /// <summary>
    /// Closes the dialog first, then quits. Application.Quit has no effect in the Unity editor.
    /// </summary>
    void OnQuitConfirmByBackButton()
    {
        CloseQuitDialog();
        Application.Quit();
    }

    void OnQuitCancelByBackButton()
    {
        CloseQuitDialog();
    }
    #endregion
}
