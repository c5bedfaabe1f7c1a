/*
 * Keeps one mark per NetID on the guild war minimap, creating marks on first use and placing them
 * from normalized map coordinates. Player and buff updates share one container, so a NetID holds a
 * single mark whichever method created it. RemoveMark destroys a mark, and the next update for
 * that NetID creates a fresh one. The relic and gate-effect calls only touch marks that already
 * exist.
 */
using UnityEngine;
using System.Collections.Generic;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class GuildWarFareMiniMapDialog : AbstractMapDialog
{
    [SerializeField]
    GuildWarFareMark m_markPrefab;                  //자신 미니맵 나타낼 마크.
    [SerializeField]
    Vector2 m_mapTextureSize = new Vector2();

    Dictionary<NetID, GuildWarFareMark> m_markContainer = new Dictionary<NetID, GuildWarFareMark>();

    void Start()
    {}

    public void UpdatePlayerMark(NetID netID, GuildWarFareMark.MarkType type, float x, float y, float rotationY, bool isMySelf, bool isMyTeam)
    {
        GuildWarFareMark mark = null;
        // The first sighting of a NetID creates the mark with the relic icon on; later calls reuse
        // it.
        if (m_markContainer.TryGetValue(netID, out mark) == false)
        {
            mark = CreateMarkInstance();
            mark.SetRelicEnable(true);
            m_markContainer.Add(netID, mark);
        }

        //텍스처 x,z가 0인 지점을 기준으로 마크 위치 변경. y는 뒤집혀 있으므로 부호를 뒤집어서 넣는다. 
        Vector2 baseDelta = new Vector2(m_mapTextureSize.x * 0.5f, (m_mapTextureSize.y * -0.5f));
        // The resulting position is (W*(0.5-x), H*(y-0.5)). With a 200 by 200 texture, x 0.25 and
        // y 0.75 give base (100,-100) minus delta (50,-150), which is (50, 50).
        Vector2 delta = new Vector2(m_mapTextureSize.x * x, m_mapTextureSize.y * -y);
        mark.transform.localPosition = baseDelta - delta; 

        // Only the local player's mark is rotated; other marks just get their type and team.
        if(isMySelf == true)
        {
            mark.SetPlayerMark(netID);
            mark.UpdatePlayerMarkRotation(GetRevisedRotation(rotationY));
        }
        else
        {
            mark.SetOtherMark(netID, type, isMyTeam);
        }
    }    
  

    public void UpdateBuffMark(NetID netID, Vector2 position, bool isEnable)
    {
        GuildWarFareMark mark = null;
        // Buff marks are created without turning the relic icon on.
        if (m_markContainer.TryGetValue(netID, out mark) == false)
        {
            mark = CreateMarkInstance();        
            m_markContainer.Add(netID,mark);   
        }

        Vector2 baseDelta = new Vector2(m_mapTextureSize.x * 0.5f, (m_mapTextureSize.y * -0.5f));
        Vector2 delta = new Vector2(m_mapTextureSize.x * position.x, m_mapTextureSize.y * -position.y);
        mark.transform.localPosition = baseDelta - delta;
        mark.SetBuffMark(isEnable);
    }

    GuildWarFareMark CreateMarkInstance()
    {        
        GuildWarFareMark mark = GameObject.Instantiate(m_markPrefab) as GuildWarFareMark;
        // Parented to the base class's texture, so local positions are relative to its transform.
        mark.transform.parent = texture.transform;
        mark.transform.localScale = Vector3.one;
        mark.transform.localPosition = Vector3.zero;

        return mark;
    }


    public void RemoveMark(NetID netID)
    {        
        if (m_markContainer.ContainsKey(netID) == true)
        {
            GuildWarFareMark targetMark = m_markContainer[netID];                   
            GameObject.Destroy(targetMark.gameObject);
            m_markContainer.Remove(netID);
        }
    }

    /// <summary>
    /// 유물 아이콘 표시 처리
    /// </summary>
    public void OnRelicEnable(NetID netID, bool isEnable)
    {        
        if (m_markContainer.ContainsKey(netID) == true)
        {            
            m_markContainer[netID].SetRelicEnable(isEnable);            
        }
    }

    /// <summary>
    /// 문의 수호신에 의해 파괴될 경우 보여주는 미니맵에 깜박임 효과.
    /// </summary>
    public void OnGateDamagedEffectEnable(NetID netID)
    {
        if (m_markContainer.ContainsKey(netID) == true)
        {
            m_markContainer[netID].SetGateDamagedEffectEnable();
        }
    }

    /// <summary>
    /// The base class's event and mark hooks have no work on this map; marks change only through
    /// the public methods above.
    /// </summary>
    protected override void SetEventImpl(int conditionID, bool isGrandEvent, float x, float y)
    { }

    protected override void DisposeEventImpl(int conditionID)
    {}

    protected override void UpdatePlayerMarkImpl(NetID netID,bool isMySelf, float rateX, float rateY, float rotationY, bool needHelp)
    {
        
    }

    protected override void SetEventMarkTweenImpl(ExplorationMark markInstance)
    {        
        
    }

    protected override Quaternion GetRevisedRotation(float rotationY)
    {
        // Z rotation is camera longitude plus 180 minus heading: longitude 90 and heading 30 give
        // 240 degrees.
        float zAxisRotationBaseAngle = Engine.Instance.Camera.Logitude;
        return Quaternion.Euler(0, 0, (zAxisRotationBaseAngle) + 180 - rotationY);        
    }

    protected override void SetMarkLocalScale(ExplorationMark markInstance)
    {   
    }

    protected override void SetUISpriteDepth(ExplorationMark markInstance, int addtionalDepth)
    {
    }

}
