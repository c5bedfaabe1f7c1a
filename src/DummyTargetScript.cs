using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

/// <summary>
/// 약식 Monster
/// </summary>
public class DummyTargetScript : MonoBehaviour, ITransform, ITarget
{
    /// <summary>
    /// RootPosition and the camera target sit this many units above the transform position.
    /// </summary>
    public float m_height = 1;
    /// <summary>
    /// NetID(아직 구현되지 않음)
    /// </summary>
    public NetID NetID { get { return NetID.Invalid; } }

    /// <summary>
    /// 서버 설정의 NetID를 설정(아직 구현되지 않음)
    /// </summary>
    /// <param name="netID">배치 몬스터에 대한 NetID</param>
    public void SetNetID(int netID)
    {
    }

    /// <summary>
    /// 게임 오브젝트 이름
    /// </summary>
    public string Name { get { return name; } }

    /// <summary>
    /// 위치
    /// </summary>
    public Vector3 Position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    /// <summary>
    /// Root 위치
    /// </summary>
    public Vector3 RootPosition { get { return Position + Vector3.up * m_height; } }

    /// <summary>
    /// Start 위치
    /// </summary>
    public Vector3 StartPosition { get { return Position; } }


    /// <summary>
    /// Y축 회전값
    /// </summary>
    public float RotationY
    {
        get
        {
            return transform.eulerAngles.y;
        }
        set
        {
            var eulerAngles = transform.eulerAngles;
            eulerAngles.y = value;
            transform.eulerAngles = eulerAngles;
        }
    }

    /// <summary>
    /// 키
    /// </summary>
    public float Height { get { return m_height; } }

    public float OriginalHeight { get { return m_height; } }

    /// <summary>
    /// 활성화 상태
    /// </summary>
    public bool Activate
    {
        get { return true; }
        set
        {
        }
    }

    /// <summary>
    /// 연결된 트랜스폼
    /// </summary>
    public Transform Transform { get { return transform; } }

    /// <summary>
    /// 현재 레이어(레이어 체크를 위해 같이 밀어넣음)
    /// </summary>
    public int Layer { get { return gameObject.layer; } }

    public bool IsMySelf { get { return false; } set { } }
    public void SetCameraTargetBone(string boneName, float heightOffset, float interpolationTime
        , int entryPriority = 0, int changePriority = 0)
    {
        // Nothing to do
    }

    /// <summary>
    /// 카메라 타겟 위치
    /// </summary>
    public Vector3 CameraTargetPosition { get { return RootPosition; } }


    #region PvP properties
    /// <summary>
    /// 캡슐의 반지름
    /// </summary>
    public float Radius { get; private set; }

    /// <summary>
    /// 캡슐의 객체를 감싸는 구의 반지름
    /// </summary>
    public float Volume { get { return Radius; } }

    public void OnAttackDetected(CreatureScript attacker, bool guardBreakable) { }

    /// <summary>
    /// Creature 종류
    /// </summary>
    public CreatureType CreatureType { get; private set; }

    /// <summary>
    /// Creature 사망 여부
    /// </summary>
    public bool IsDead { get; set; }
    public bool IsFalling { get { return false; } }
    #endregion

    public void ChangeLimitLightQuality(CreatureShaderUtil.LightQuality limitLightQuality)
    {
    }

    /// <summary>
    /// 동상 위치
    /// </summary>
    /// <param name="netID"></param>
    /// <returns>동상 위치</returns>
    public Vector3 GetStatuePosition(NetID netID)
    {
        return Position;
    }

    /// <summary>
    /// 자동 타겟 선정 우선순위
    /// </summary>
    public int TargetPriority { get; set; }

    /// <summary>
    /// 공격하려는 순간을 알림
    /// </summary>
    /// <param name="attacker">공격을 시도하려는 캐릭터</param>
    public void NotifyIamAttackingWaiting(CreatureScript attacker)
    {

    }

    /// <summary>
    /// 공격자를 알림
    /// </summary>
    /// <param name="attacker">공격자</param>
    public void NotifyIamAttackingMore(CreatureScript attacker)
    {
    }


    /// <summary>
    /// PvP 중심
    /// </summary>
    public Vector3 Center { get; private set; }


    /// <summary>
    /// FPS 대상 스킵 여부
    /// </summary>
    public bool SkipFpsCamera { get; set; }

    void OnTriggerEnter(Collider other)
    {
        // NOTE : 오브젝트 서버를 Mock처리하기 위함
        CreatureScript monster = GetMonster(other);
        // Only colliders tagged Creature whose creature type counts as a monster pass GetMonster.
        if (Util.IsNull(monster))
        {
            return;
        }

        // The monster's own trigger handler is called with its own NetID and this target.
        monster.OnTriggerEnterMonster(monster.NetID, this);
    }

    CreatureScript GetMonster(Collider other)
    {
        CreatureScript monster = null;
        if (other.CompareTag("Creature"))
        {
            monster = other.gameObject.GetComponent<CreatureScript>();
        }

        if (Util.IsNull(monster))
        {
            return null;
        }

        if (!CreatureTypeHelper.IsMonsterType(monster.CreatureType))
        {
            return null;
        }

        return monster;
    }
}
