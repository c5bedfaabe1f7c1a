/*
 * Floating combat number that is recycled through GameObjectPool. Each setData or SetData call
 * picks one child label, sets its text, a random offset of up to 40 units and an animation clip,
 * and arms a 1 second timer. Each frame, Update projects the stored world position to UI space,
 * hides the object while interactive UI is hidden, and counts the timer down. When the timer
 * reaches zero, or the object is disabled, ReturnHandle gives the object back to the pool once. An
 * m_time of float.MaxValue means no timer is running.
 */
using Assets.Script.Engine;
using UnityEngine;

// 전투열에서 출력되는 Number Label에 설정되는 컴포넌트
public class DamageMark : MonoBehaviour
{
    private const float m_interpolationTime = 1.0f;              // 타임 1.0초당의 기준.

    /// <summary>
    /// Indexed by AnimationTypeCheck: index 3 is critical, 4 heal, 5 point and 6 miss, and the
    /// default case picks 0 or 1 at random. Reordering the entries changes which clip each type
    /// plays.
    /// </summary>
    private string[] animationLists = new string[]       // 스킬 Arr 애니메이션 리스트. (기타 상세 애니메이션을 통해 새로 추가하기.)
        {
            "01_Enemy_Nomal1",
            "01_Enemy_Nomal2",
            "01_Enemy_Nomal3",
            "01_Enemy_Critical",
            "02_Heal",
            "01_Enemy_PointAni",
            "02_MissAni"
        };

    private Vector3 _worldPosition;                     // 시전자의 기준의 세상의 위치.
    private Vector3 RandomPosition = Vector3.zero;      // 위치 값에 추가로 적용되는 ( +,- ) 랜덤 값.
    private float m_time = float.MaxValue;                              // 종료까지의 남은 시간.
    public UILabel[] m_labels;                      // 라벨의 종류가 각각 추가될 배열.
    private UILabel _damageLabel;                   // 라벨 컴포넌트 , 반환된 정보를 보여줄 UILabel

    private Animator m_animator;                    // 애니메이션 컨포넌트.

    /// <summary>
    /// Guards ReturnHandle so the pool receives the object only once, even when both the timer and
    /// OnDisable fire.
    /// </summary>
    private bool m_returned = false;

    private void Awake()
    {
        m_animator = gameObject.GetComponent<Animator>();
    }

    private void Update()
    {
        if (Engine.Instance == null)
        {
            return;
        }

        Vector3 position = Engine.Instance.GetWorldToUIPosition(_worldPosition);

        transform.localPosition = position + RandomPosition;             // 키 오브젝트의 위치 지정.

        if (Engine.Instance.HideInteractiveUI)
        {
            // Deactivating here fires OnDisable, which returns the mark to the pool, so a mark
            // does not outlive a UI hide.
            if (gameObject.activeSelf)
                gameObject.SetActive(false);
        }
        else if (false == gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        // Marks that have not been given data only follow their position and never time out.
        if (m_time == float.MaxValue)
            return;

        m_time -= Engine.Instance.UnscaledDeltaTime;
        if (m_time <= 0.0f)
        {
            ReturnHandle();
        }
    }

    private void OnDisable()
    {
        ReturnHandle();
    }

    #region SETTING_VALUE

    // 전투 타입 결정 값 설정.
    public void setData(bool _critical, string _value, bool isEnemy, Vector3 worldPosition, float speed = 1.0f, bool isMiss = false)
    {
        m_returned = false;

        // Only a leading "+" marks a heal, as in "+120". _value must be non-empty, because
        // Substring(0, 1) needs one character.
        bool isHeal = _value.Substring(0, 1).Equals("+");

        // Miss outranks heal, and heal outranks the enemy and critical split. For example, a
        // critical "+50" on an enemy becomes Heal.
        DamageType type = ToDamageType(_critical, isEnemy, isHeal, isMiss);

        // SetLabelType must run before the text is set, because it chooses which label
        // _damageLabel points at.
        SetLabelType(LabelTypeCheck(type));

        _worldPosition = worldPosition;

        m_time = m_interpolationTime;                       // 시간 기준 초기화.
        string criticalValue = string.Empty;

        if (_critical)      // 치명타 라벨 수정.
            criticalValue = UIStringDatas.GetStringData(UIStringDatas.StringData.Critical);

        // Critical values get the localized critical string on the line above the number. Both
        // paths append the NGUI closing tag "[-]".
        if (!criticalValue.Equals(string.Empty))
            criticalValue = criticalValue + "\n" + _value + "[-]";             // 치명타의 다음줄.
        else
            criticalValue = _value + "[-]";

        _damageLabel.text = criticalValue;        // 값 전달.

        RandomPosition = MakeRandomPosition();              // 랜덤성의 부여.

        string animationName = animationLists[AnimationTypeCheck(type)];
        m_animator.StopPlayback();
        m_animator.Play(animationName);            // 스킬 Arr에 따른 애니메이션 적용. 
        m_animator.speed = speed;                           // 스피드의 적용.
    }

    private DamageType ToDamageType(bool critical, bool isEnemy, bool isHeal, bool isMiss)
    {
        if (isMiss)
        {
            return DamageType.Miss;
        }
        else if (isHeal)
        {
            return DamageType.Heal;
        }
        else if (isEnemy && critical)
        {
            return DamageType.EnemyCriticalDamage;
        }
        else if (isEnemy)
        {
            return DamageType.EnemyDamage;
        }
        else if (critical)
        {
            return DamageType.AllieCriticalDamage;
        }

        return DamageType.AllieDamage;
    }

    /// <summary>
    /// Maps each type to a slot in m_labels, and unlisted types fall back to slot 1. Miss uses slot
    /// 6, so it only shows when m_labels has at least seven entries.
    /// </summary>
    private int LabelTypeCheck(DamageType type)
    {
        switch (type)
        {
            case DamageType.EnemyDamage:
                return 0;
            case DamageType.AllieDamage:
                return 1;
            case DamageType.EnemyCriticalDamage:
                return 2;
            case DamageType.Heal:
                return 3;
            case DamageType.AllieCriticalDamage:
                return 4;
            case DamageType.EarnedPoint:
                return 5;
            case DamageType.Miss:
                return 6;
            default:
                break;
        }

        return 1;
    }

    /// <summary>
    /// EnemyDamage takes the default path and gets clip 0 or 1 at random, because the int overload
    /// of Range excludes its upper bound. The three listed damage types share clip 3.
    /// </summary>
    private int AnimationTypeCheck(DamageType type)
    {
        switch (type)
        {
            case DamageType.AllieDamage:
            case DamageType.EnemyCriticalDamage:
            case DamageType.AllieCriticalDamage:
                return 3;
            case DamageType.Heal:
                return 4;
            case DamageType.EarnedPoint:
                return 5;
            case DamageType.Miss:
                return 6;
            default:
                break;
        }

        return UnityEngine.Random.Range(0, 2);
    }
    #endregion

    #region SETTING_HEAL_VALUE

    // 힐 수치 설정.
    public void setData(string _value, Vector3 worldPosition, bool random = true, float speed = 1.0f)
    {
        m_returned = false;

        // Substring(0) returns the whole string, so only a value of exactly "+" selects slot 1,
        // and any other value selects slot 3.
        SetLabelType(((_value.Substring(0) == "+") ? 1 : 3));

        _worldPosition = worldPosition;

        m_time = m_interpolationTime;                       // 시간 기준 초기화.

        _damageLabel.text = _value;        // 값 전달.

        if (random)
        {
            RandomPosition = MakeRandomPosition();              // 랜덤성의 부여.
        }
        else
        {
            RandomPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }

        // The clip is drawn from indices 0 to 5, because the int Range excludes its upper bound of
        // Length - 1 (6). The miss clip is never chosen here.
        m_animator.Play(animationLists[UnityEngine.Random.Range(0, animationLists.Length - 1)]);            // 스킬 Arr에 따른 애니메이션 적용. 
        m_animator.speed = speed;                           // 스피드의 적용.
    }

    #endregion

    /// <summary>
    /// Activates only the slot at index and points _damageLabel at it. An index past the array
    /// leaves every label inactive and _damageLabel unchanged.
    /// </summary>
    private void SetLabelType(int index)
    {
        for (int i = 0; i < m_labels.Length; i++)
        {
            if (i == index)
            {
                _damageLabel = m_labels[i];
                m_labels[i].gameObject.SetActive(true);
            }
            else
            {
                m_labels[i].gameObject.SetActive(false);
            }
        }
    }

    private void ReturnHandle()
    {
        if (m_returned == true)
            return;

        m_returned = true;
        // Resetting m_time stops Update from counting down while the object sits in the pool.
        m_time = float.MaxValue;
        GameObjectPool.Destroy(gameObject, false, false);
    }

    private Vector3 MakeRandomPosition()
    {
        Vector3 position = new Vector3();

        // Offsets are whole numbers from -40 to 39 on x and y, because the int overload of Range
        // excludes 40. z stays 0.
        position.x = UnityEngine.Random.Range(-40, 40);
        position.y = UnityEngine.Random.Range(-40, 40);

        return position;
    }
    
    /// <summary>
    /// Point variant: always uses label slot 5 and clip 5, at speed 1.
    /// </summary>
    public void SetData(int _value, Vector3 worldPosition)
    {
        m_returned = false;

        SetLabelType(5);

        _worldPosition = worldPosition;

        m_time = m_interpolationTime;                       // 시간 기준 초기화.

        _damageLabel.text = _value.ToString();        // 값 전달.

        RandomPosition = MakeRandomPosition();              // 랜덤성의 부여.

        string animationName = animationLists[AnimationTypeCheck(DamageType.EarnedPoint)];
        m_animator.Play(animationName);            // 스킬 Arr에 따른 애니메이션 적용. 
        m_animator.speed = 1;                           // 스피드의 적용.
    }
}
