using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using Assets.Script;
using Assets.Script.Engine;
using Assets.Script.Engine.Effect;
using Assets.Script.Engine.Option;

using ServerLibrary.Packets;

using UnityEngine;
using Assets.Script.Common;

using SysMath = System.Math;

using Assets.Script.Common;
using ResourceProcessScript;

public static class Util
{
    public const string CASH_CURRENCY_MARK = "\\";

    public static readonly DateTime UNIX_TIME_EPOCH = new DateTime(1970, 1, 1).ToLocalTime();

    private static DateTime m_serverTime;
    private static long m_diffTime;
    private static double m_gameSinceTime;
    private static Light[] m_lightObjects = null;

    public static bool g_showLoading = false;

    #region [ 전투중 순위 표시 ]
    public class abyssPlayerRankingInfos
    {
        public string creatureName;
        public int damagePercent;
    }
    
    public static List<abyssPlayerRankingInfos> AbyssPlayersRankingList = null;
    #endregion

    #region 클라이언트 디버그 UI 로그 기능
    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void EditorDebugModeLog(object msg)
    {
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void EditorDebugModeLogFormat(string format, params object[] args)
    {
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void EditorLog(object msg)
    {
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void EditorLog(object msg, UnityEngine.Object context)
    {
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void EditorLogWarning(object msg)
    {
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void EditorLogWarningFormat(string format, params object[] args)
    {
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void EditorLogError(object msg)
    {
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void EditorLogErrorFormat(string msg, params object[] args)
    {
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void DevLog(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void DevLog(object msg, UnityEngine.Object context)
    {
        UnityEngine.Debug.Log(msg, context);
    }

    [System.Diagnostics.Conditional("ENABLE_LOG")]
    public static void DevLogFormat(string format, params object[] args)
    {
        UnityEngine.Debug.LogFormat(format, args);
    }
    #endregion      // 클라이언트 디버그 UI 로그 기능

    public static IEffectHandle CreateGroggyEffect(CreatureScript creature, GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }

        var attachInfo = new EffectAttachInfo(prefab);

        Vector3 attachPosition = creature.RootPosition + new Vector3(0.0f, creature.Height * 0.5f + 1.0f, 0.0f);
        attachInfo.SetWorldCoordTransform(attachPosition);
        attachInfo.Dettach = false;

        return creature.AttachEffect(attachInfo);
    }

    public static void UpdateGroggyEffect(CreatureScript creature, IEffectHandle groggyEffectHandle)
    {
        if (groggyEffectHandle == null || Util.IsNull(creature))
        {
            return;
        }

        Vector3 attachPosition = creature.RootPosition + new Vector3(0.0f, creature.Height * 0.5f + 1.0f, 0.0f);
        groggyEffectHandle.Position = attachPosition;
    }

    public static Vector2 GetUIToWebviewMargin(GameObject uiRoot, Vector3 uiPos, bool isLeftTop)
    {
        var margin = GetUIToWebview(uiRoot, uiPos);
        if (isLeftTop)
        {
            margin.x = Mathf.Max(0, margin.x);
            margin.y = Mathf.Max(0, margin.y);
        }
        else
        {
            margin.x = Mathf.Max(0, GetWebviewWidth() - margin.x);
            margin.y = Mathf.Max(0, GetWebviewHeight() - margin.y);
        }

        return margin;
    }

    public static Vector2 GetUIToWebview(GameObject uiRoot, Vector3 uiPos)
    {
        var camera = uiRoot.GetComponentInChildren<Camera>();
        var viewportCoord = UIPositionToViewport(uiRoot, camera, uiPos);

        return ViewportToWebview(viewportCoord);
    }

    public static Vector2 GetUIToWebviewSize(GameObject uiRoot, Vector3 uiSize)
    {
        var camera = uiRoot.GetComponentInChildren<Camera>();
        var viewportCoord = UISizeToViewport(uiRoot, camera, uiSize);

        return ViewportToWebview(viewportCoord);
    }


    /// <summary>
    /// UI Width/Heigth 1280x720 로 입력해주면 된다. 그 이외는 지원하지 않는다.
    /// </summary>
    /// <param name="uiRoot">해당 UI의 Root GameObject</param>
    /// <param name="url"></param>
    /// <param name="uiCoordMarginLT"></param>
    /// <param name="uiCoordMarginRB"></param>
    /// <returns></returns>
    public static Webview CreateWebView(GameObject uiRoot, string url, Vector2 uiCoordMarginLT, Vector2 uiCoordMarginRB, Action<bool> loadFinishedCallback = null)
    {
        var webview = new Webview();

        var webviewCoordMarginLT = GetUIToWebviewSize(uiRoot, uiCoordMarginLT);
        var webviewCoordMarginRB = GetUIToWebviewSize(uiRoot, uiCoordMarginRB);

        webview.Open(url, (int)webviewCoordMarginLT.x, (int)webviewCoordMarginLT.y, (int)webviewCoordMarginRB.x, (int)webviewCoordMarginRB.y, loadFinishedCallback);

        return webview;
    }

    public static Webview CreateWebViewRect(GameObject uiRoot, string url, Vector3 uiStart, Vector3 uiSize, Action<bool> loadFinishedCallback = null)
    {
        var webviewStart = GetUIToWebviewMargin(uiRoot, uiStart, true);
        var webviewEnd = GetUIToWebviewMargin(uiRoot, uiStart + uiSize, false);

        var webview = new Webview();
        webview.Open(url, (int)webviewStart.x, (int)webviewStart.y, (int)webviewEnd.x, (int)webviewEnd.y, loadFinishedCallback);
        return webview;
    }

    private static int GetWebviewWidth()
    {
        return Options.MaxResolution.width;
    }

    private static int GetWebviewHeight()
    {
        return Options.MaxResolution.height;
    }

    private static Vector2 ViewportToWebview(Vector2 viewport)
    {
        var x = viewport.x * GetWebviewWidth();
        var y = viewport.y * GetWebviewHeight();
        Vector2 webview = new Vector2(x, y);
        return webview;
    }

    private static Vector2 UIPositionToViewport(GameObject uiRoot, Camera uiCamera, Vector2 uiPos)
    {
        Vector2 viewport = uiPos;
        viewport.x = viewport.x * (0.5f * uiRoot.transform.localScale.x / uiCamera.aspect);
        viewport.y = viewport.y * (0.5f * uiRoot.transform.localScale.y);
        viewport.x += 0.5f;
        viewport.y += 0.5f;
        return viewport;
    }

    private static Vector2 UISizeToViewport(GameObject uiRoot, Camera uiCamera, Vector2 uiSize)
    {
        Vector2 viewport = uiSize;
        viewport.x = viewport.x * (0.5f * uiRoot.transform.localScale.x / uiCamera.aspect);
        viewport.y = viewport.y * (0.5f * uiRoot.transform.localScale.y);
        return viewport;
    }


    #region Array 관련

    public static void AddToArray<T>(ref T[] array, T item)
    {
        if (array == null)
        {
            array = new T[] { item };
        }
        else
        {
            var tempArray = new T[(array.Length + 1)];

            Array.Copy(array, tempArray, array.Length);
            tempArray[tempArray.Length - 1] = item;

            array = tempArray;
        }
    }

    public static T[] GetAddedArray<T>(T[] array, T item)
    {
        AddToArray(ref array, item);
        return array;
    }

    #endregion

    #region 개발빌드, 에디터 체크

    /// <summary>
    /// 개발빌드시에 true
    /// </summary>
    public static bool IsEditMode
    {
        get
        {
            return false;
        }
    }

    public static bool IsEditor
    {
        get
        {
            return false;
        }
    }

    public static bool IsMapManagerMode
    {
        get
        {
            #if UNITY_EDITOR
            var loadDevAssembly = UnityEditor.EditorPrefs.GetBool("Is_Load_Development_Assembly");
            return UnityEditor.EditorApplication.isPlaying && loadDevAssembly;
            #else
            return false;
            #endif
        }
    }
    #endregion

    public static bool IsStandalone
    {
        get
        {
#if UNITY_STANDALONE
            return true;
#else
			return false;
#endif
        }
    }


    #region 로딩창

    public static bool ShowLoading
    {
        get
        {
            if (!IsEditor)
                return true;

            return g_showLoading;
        }
        set
        {
            g_showLoading = value;
        }
    }

    #endregion


    #region NavMesh 관련

    public static Vector3 GetValidWalkablePosition(Vector3 destination)
    {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(destination, out hit, 20f, 65))
            destination = hit.position;

        return destination;
    }

    public static Vector3 GetValidPosition(this Vector3 destination, int areaMask)
    {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(destination, out hit, 20f, areaMask))
            destination = hit.position;

        return destination;
    }

    public static bool IsValidPosition(Vector3 destination, int areaMask)
    {
        NavMeshHit hit;
        if (NavMesh.SamplePosition(destination, out hit, 20f, areaMask))
            return true;
        else
            return false;
    }

    public static Vector3 SampleWarpPosition(Vector3 position, Vector3 offset)
    {
        Vector3[] checkPositions = new Vector3[6]
        {
        offset,
        Vector3.right,
        Vector3.left,
        Vector3.forward,
        Vector3.back,
        Vector3.zero
        };

        foreach (var checkPosition in checkPositions)
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(position + checkPosition, out hit, 1f, NavMesh.AllAreas))
                return hit.position;
        }

        return position;
    }

    public static Vector3 SampleWarpPositionDecreasingOffset(Vector3 position, Vector3 offset)
    {
        for (int i = 0; i < 10; ++i)
        {
            NavMeshHit hit;
            if (NavMesh.SamplePosition(position + offset, out hit, 1f, NavMesh.AllAreas))
            {
                return hit.position;
            }

            offset *= 0.9f;
        }

        return position;
    }

    public static bool SamplePosition(Vector3 position)
    {
        NavMeshHit hit;
        return UnityEngine.NavMesh.SamplePosition(position, out hit, 1, NavMesh.AllAreas);
    }

    public static void SetLayerRecursively(GameObject gameobject, int newLayer)
    {
        gameobject.layer = newLayer;

        foreach (Transform child in gameobject.transform)
        {
            SetLayerRecursively(child.gameObject, newLayer);
        }
    }

    public static int GetUnixTimeNow()
    {
        return (int)(DateTime.Now.Subtract(UNIX_TIME_EPOCH).TotalSeconds);
    }

    #endregion

    #region 시간 관련
    public static string MakeReadableDateTime(TimeSpan t)
    {
        t += new TimeSpan(0, 0, 60);
        return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TimesetDayHourMinSec), t.Days, t.Hours, t.Minutes);
    }

    public static string GetString(this DateTime target, DateTimeFormatType type)
    {
        switch (type)
        {
            case DateTimeFormatType.Day:
                return target.ToString(UIStringDatas.GetStringData(UIStringDatas.StringData.TimesetdDay));
            case DateTimeFormatType.MonthDay:
                return target.ToString(UIStringDatas.GetStringData(UIStringDatas.StringData.TimesetMMonthdDay));
            case DateTimeFormatType.MonthDayHourMinute:
                return target.ToString(UIStringDatas.GetStringData(UIStringDatas.StringData.TimesetMMonthdDaymmMin));
            default:
                return string.Empty;
        }
    }

    public static string GetString(this TimeSpan target, DateTimeFormatType type)
    {
        switch (type)
        {
            case DateTimeFormatType.Day:
                return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetDayMode3), (int)target.TotalDays);

            case DateTimeFormatType.MonthDay:
                return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TimesetMonDay), (int)(target.TotalDays / 30), (int)(target.TotalDays % 30));

            case DateTimeFormatType.MonthDayHourMinute:
                var month = (int)(target.TotalDays / 30);
                var date = (int)(target.TotalDays % 30);
                return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.TimesetMonDayHouMin), month, date, target.Hours, target.Minutes);

            default:
                return string.Empty;
        }
    }

    public static DateTime ConvertUnix2DateTime(int unixTimeSecs)
    {
        return UNIX_TIME_EPOCH.AddSeconds(unixTimeSecs);
    }

    /// <summary>
    /// 초를 text로 변환해서 반환 - ex)'xx분 yy초'
    /// </summary>
    /// <returns></returns>
    public static string GetTimeStringWithFormat(int seconds)
    {
        if (seconds > 3600)
        {
            return UIStringDatas.GetStringData(UIStringDatas.StringData.Timeset1HourMore);
        }
        else
        {
            int min = seconds / 60;
            int sec = seconds % 60;

            if (min == 0)
            {
                return sec.ToString("00") + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetSecMode1);
            }
            else
            {
                return min.ToString("00") + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetMinMode1) + " " + sec.ToString("00") + UIStringDatas.GetStringData(UIStringDatas.StringData.TimeSetSecMode1);
            }
        }
    }

    /// <summary>
    /// 초를 text로 변환해서 반환 - ex)'xx:yy'
    /// </summary>
    /// <returns></returns>
    public static string GetTimeString(int seconds)
    {
        if (seconds > 3600)
        {
            return "----";
        }
        else
        {
            int min = seconds / 60;
            int sec = seconds % 60;

            return min.ToString("00") + ":" + sec.ToString("00");
        }
    }

    #endregion

    public static string GetCurrencyFormat(long amount, bool isCash = false)
    {
        //현재 원화기호는 Arial에 없다고 한다. \로 대신.
        string cashMark = isCash ? CASH_CURRENCY_MARK : string.Empty;

        //현재 한국어지원 폰트가 2종만 있는 상황이므로, esc_make_alldata 에서 쓰던 숫자 표기 1종류로 통일
        return cashMark + amount.ToString("##,##0");
    }

    #region 몬스터 닉네임

    public static string MakeCreatureName(CreatureInfo creatureInfo, bool withKnightage)
    {
        if (creatureInfo == null)
            return string.Empty;

        if (withKnightage)
        {
            return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.CreatureNameDefaultWithKnightageFormat), MakeReadableLevel(creatureInfo.Level), creatureInfo.CreatureName, creatureInfo.UserName);
        }
        else
        {
            return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.CreatureNameDefaultFormat), MakeReadableLevel(creatureInfo.Level), creatureInfo.CreatureName);
        }
    }

    public static string MakeReadableLevel(Level level)
    {
        return MakeReadableLevel(level.m_value);
    }

    public static string MakeReadableLevel(int level)
    {
        if (level <= 0)      //레벨이 0이하면 표시가 잘못된것
        {
            return UIStringDatas.GetStringData(UIStringDatas.StringData.ReadableLevelInvalid);
        }

        if (level > FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
        {
            int grandeDelta = level - FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value;
            return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.GuardianLevelText) + "{0}", grandeDelta);
        }

        return string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReadableLevel), level);
    }
    #endregion

    public static string MakePercentString(int value, int total, int digitAfterDecimal = 0)
    {
        if (total == 0)
            total = 1;

        return ((float)Mathf.Clamp(value, 0, total) / (float)total * 100f).ToString("F" + digitAfterDecimal);
    }

    #region 랜덤

    public static int RandomPlusMinusMan(int original, int plusMinusMan = 500)
    {
        int percent = UnityEngine.Random.Range(-plusMinusMan, plusMinusMan + 1);
        return original * percent / CommonMath.PERCENT_DIVIDER_MAN;
    }

    /// <summary>
    /// Retruns random value which -plusMinus~plusMinus percent + original.
    /// </summary>	
    /// <param name="original"> 100%.</param>	
    /// <param name="plusMinus">range (0~)</param>
    /// <returns>original value ± percent value.</returns>
    public static float RandomPlusMinus(float original, float plusMinus)
    {
        float percent = UnityEngine.Random.Range(-plusMinus, plusMinus);
        return CommonMath.PercentValue(original, percent);
    }

    /// <summary>
    /// 주어진 확률로 랜덤하게 true반환
    /// </summary>
    /// <param name="probability"></param>
    /// <returns></returns>
    public static bool RandomSuccess(int probability)
    {
        if (probability <= 0)
            return false;
        if (probability >= 100)
            return true;
        return UnityEngine.Random.Range(0, 100) < probability;
    }

    /// <summary>
    /// 주어진 만분률 확률로 랜덤하게 true반환
    /// </summary>
    /// <param name="probability"></param>
    /// <returns></returns>
    public static bool RandomSuccessMan(int probability)
    {
        if (probability <= 0)
            return false;
        if (probability >= 10000)
            return true;
        return UnityEngine.Random.Range(0, 10000) < probability;
    }

    /// <summary>
    /// 주어진 만분률 확률로 랜덤하게 true반환
    /// </summary>
    /// <param name="probability"></param>
    /// <returns></returns>
    public static bool RandomSuccessMan(long probability)
    {
        if (probability <= 0)
            return false;
        if (probability >= 10000)
            return true;
        return UnityEngine.Random.Range(0, 10000) < probability;
    }
    #endregion

    public static Transform FindTransform(this Transform parent, string name)
    {
        if (string.IsNullOrEmpty(name))
            return null;

        if (parent.name == name)
            return parent;

        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i).transform.FindTransform(name);
            if (child != null)
                return child;
        }

        return null;
    }

    #region 디버그 컬라이더 표시

    public static GameObject CreateDrawCapsule(CapsuleCollider capsule, GameObject prefab)
    {
        if (!Engine.Instance.IsDebugMode)
            return null;

        if (capsule == null)
            return null;

        if (!capsule.enabled)
            return null;

        GameObject instance = null;

        //마름모 형태
        float radius = capsule.radius * 2f;
        float height = capsule.height * 0.5f;

        instance = GameObject.Instantiate(prefab, capsule.transform.position, capsule.transform.rotation) as GameObject;
        instance.transform.parent = capsule.transform;
        instance.transform.localPosition = capsule.center;
        instance.transform.localScale = new Vector3(radius, height, radius);

        switch (capsule.direction)
        {
            case 0: // X 축
                instance.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
                break;
            case 1: // Y 축
                instance.transform.localRotation = Quaternion.identity;
                break;
            case 2: // Z 축
                instance.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
                break;
        }

        return instance;
    }

    public static GameObject CreateDrawSphere(SphereCollider sphere, GameObject prefab, float radiusOverride = -1f)
    {
        if (!Engine.Instance.IsDebugMode)
            return null;

        if (sphere == null)
            return null;

        if (!sphere.enabled)
            return null;

        GameObject instance = GameObject.Instantiate(prefab, sphere.transform.position, sphere.transform.rotation) as GameObject;
        instance.transform.parent = sphere.transform;
        instance.transform.localPosition = sphere.center;
        float scale = radiusOverride < 0f ? sphere.radius : radiusOverride;
        scale *= 2f;
        instance.transform.localScale = new Vector3(scale, scale, scale);

        return instance;
    }

    public static GameObject CreateDrawBox(BoxCollider box, GameObject prefab)
    {
        if (!Engine.Instance.IsDebugMode)
            return null;

        if (box == null)
            return null;

        if (!box.enabled)
            return null;

        GameObject instance = GameObject.Instantiate(prefab, box.transform.position, box.transform.rotation) as GameObject;
        instance.transform.parent = box.transform;
        instance.transform.localPosition = box.center;
        instance.transform.localScale = box.size;

        return instance;
    }

    #endregion

    public static void PresetBeforeClimbingSpawn(CreatureScript creature)
    {
        creature.SetEnableNavMeshAgent(false);

        if (creature.m_climbingSpawnInfo.IsRandom)
        {
            creature.m_climbingSpawnInfo.ClimbingBelow = UnityEngine.Random.Range(creature.m_climbingSpawnInfo.ClimbingBelowMinMax.x, creature.m_climbingSpawnInfo.ClimbingBelowMinMax.y);
        }

        var y = creature.Position.y;
        var position = creature.Position;
        position.y = y - creature.m_climbingSpawnInfo.ClimbingBelow;
        creature.Position = position;
    }

    public static void HideSceneLights()
    {
        m_lightObjects = GameObject.FindObjectsOfType<Light>();
        foreach (var light in m_lightObjects)
        {
            light.enabled = false;
        }
    }

    public static void RestoreSceneLights()
    {
        if (m_lightObjects == null)
            return;

        foreach (var light in m_lightObjects)
        {
            light.enabled = true;
        }

        m_lightObjects = null;
    }

    public static void NullifyLightObjects()
    {
        m_lightObjects = null;
    }

    /// <summary>
    /// null or destroyed(Unity Object Only)
    /// </summary>
    public static bool IsNull(object obj)
    {
        if (obj == null)
            return true;

        UnityEngine.Object unityObject = obj as UnityEngine.Object;
        return unityObject == null;
    }

    public static bool IsNull(UnityEngine.Object unityObject)
    {
		return unityObject == null;
    }

    public static Color FromByteColor(byte r, byte g, byte b)
    {
        return new Color(r / 255.0f, g / 255.0f, b / 255.0f);
    }

    public static CreatureScript GetCreatureFromCollider(Collider other)
    {
        if (!other.CompareTag("Creature"))
        {
            return null;
        }

        var creature = other.gameObject.GetComponent<CreatureScript>();
        if (Util.IsNull(creature))
        {
            return null;
        }

        if (creature.IsRiderOn)
        {
            return creature.Rider;
        }

        return creature;
    }

    //아크메이지 오브 용
    public static CreatureScript GetPcFromCollider(Collider other, bool checkArchmageOrb)
    {
        if (checkArchmageOrb && other.CompareTag("ArchmageOrb"))
        {
            return other.gameObject.GetComponent<ArchmageOrbCollider>().Owner;
        }

        if (!other.CompareTag("Creature"))
        {
            return null;
        }

        var creature = other.gameObject.GetComponent<CreatureScript>();
        if (Util.IsNull(creature))
        {
            return null;
        }

        if (creature.CreatureType == CreatureType.Player)
        {
            return creature;
        }

        if (creature.IsRiderOn)
        {
            return creature.Rider;
        }

        return null;
    }

    public static CreatureScript GetExplorationPcFromCollider(Collider other)
    {
        if (!other.CompareTag("ExplorationPc"))
        {
            return null;
        }

        var creature = other.gameObject.GetComponentInParent<CreatureScript>();
        if (Util.IsNull(creature))
        {
            return null;
        }

        if (creature.CreatureType == CreatureType.Player)
        {
            return creature;
        }

        if (creature.IsRiderOn)
        {
            return creature.Rider;
        }

        return null;
    }

    public static void CreatureInitAction(CreatureScript creature, bool isUnderMyControl, bool spawn, bool spawnStandAnimation, [Optional][DefaultParameterValue(false)]bool doNotSendPacket, [Optional][DefaultParameterValue(ElementalType.None)]ElementalType elementalType, ElementalInfo[] elementalInfos = null)
    {
        Level creatureLevel = Level.Invalid;
        var mapInfo = MapTable.Get(Engine.Instance.MapID);
        if (mapInfo != null)
        {
            creatureLevel = mapInfo.CreatureLevel;
        }

        CreatureInfo creatureInfo = new CreatureInfo
            (
                creature.CreatureType,
                string.Empty,
                Assets.Script.Engine.NameTable.Get(creature.m_nameID),
                creature.ClassID,
                creature.NetID,
                creature.Stat.m_maxHp,
                creatureLevel,
				new Exp(0),
                null,
                new SkillGrownID[0],
                new TimeOptionInfo[0],
                elementalType,
                ((elementalInfos == null || elementalInfos.Length <= 0) ? new ElementalInfo[0] : elementalInfos)
            );

        creature.InitCreature(creatureInfo, isUnderMyControl, false, !CreatureTypeHelper.IsEnemyType(creature.CreatureType));

        if (creature.m_isSpawnClimbing)
        {
            creature.Spawn(creature.Position, creature.RotationY, creature.DealsWhenSpawn);
        }
        else
        {
            if (spawn)
            {
                creature.Spawn(creature.Position, creature.RotationY, creature.DealsWhenSpawn, null, doNotSendPacket, spawnStandAnimation);
            }
            else
            {
                creature.Stand();
            }
        }

        //HP게이지 groggy시에 체력바 안보이는 문제 해결을 위해 코드 추가 
        creature.ShouldShowHpGauge = true;
    }

    /// <summary>
    /// 카메라에 연동되는 라이트를 만든다.
    /// </summary>
    /// <param name="enableCameraLight">라이트를 만들지 여부</param>
    /// <param name="intensity">라이트에 적용할 intensity값</param>
    /// <param name="cameraTransform">연동할 카메라</param>
    public static void CreateCameraLight(bool enableCameraLight, float intensity, bool applyToBg, ref Light camerLight, Transform cameraTransform)
    {
        DestroyCameraLight(ref camerLight);
        if (!enableCameraLight)
        {
            return;
        }


        if (Engine.Instance.DataManager.m_cutSceneCameraLight == null)
        {
            return;
        }

        camerLight = GameObject.Instantiate(Engine.Instance.DataManager.m_cutSceneCameraLight);
        camerLight.transform.parent = cameraTransform;
        camerLight.transform.localPosition = Vector3.zero;
        camerLight.transform.localRotation = Quaternion.identity;

        if (applyToBg)
        {
            var baseCullingMask = 1 << (LayerMask.NameToLayer("LightmapObject") & 31);
            camerLight.cullingMask |= baseCullingMask;
        }

        camerLight.intensity = intensity;
    }

    public static void DestroyCameraLight(ref Light camerLight)
    {
        if (camerLight == null)
        {
            return;
        }

        GameObject.Destroy(camerLight.gameObject);
        camerLight = null;
    }

    public static void ShowDamageInfo()
    {
    }

    public static void ShowDamageMeter(List<CreatureScript> players)
    {
        if (Engine.Instance.UIContainer.CombatHUDScene == null)
            return;

        players = GetMySidePlayers(players);

        players.Sort((left, right) => { return right.AccDamageToMonsters.CompareTo(left.AccDamageToMonsters); });

        #region [ 전투중 순위 표시 ]
        if (AbyssPlayersRankingList == null)
            AbyssPlayersRankingList = new List<abyssPlayerRankingInfos>();
        #endregion

		int rank = 1;
		int totalDamage = 0;

		for (int i = 0; i < players.Count; i++)
		{
			totalDamage += players[i].AccDamageToMonsters;
		}

        for (int i = 0; i < players.Count; i++)
        {
            int classID = players[i].ClassID;
            bool isMySelf = players[i].IsMySelf;
            int level = players[i].Stat.Level.RawValue;
            string name = players[i].Name;
            float hpRate = players[i].HpRate;
            NetID netID = players[i].NetID;
			int damage = players[i].AccDamageToMonsters;
			ElementalType elementalType = players[i].ElementalType;

			//같은 값이면 이전 랭킹과 크기.
			if (i > 0 && players[i - 1].AccDamageToMonsters != players[i].AccDamageToMonsters)
			{
			    rank++;
			}

			int percent = DamageToPercent(damage, totalDamage);

            Engine.Instance.UIContainer.CombatHUDScene.SetPartyData(i, netID, true, isMySelf, netID == Engine.Instance.CurrentTargetNetID, rank, classID, level, name, hpRate, percent, elementalType);


            #region [ 전투중 순위 표시 ]
            //리스트 카운트가 순회값보다 작으면, 초기화가 안됬다고 판단
            if (AbyssPlayersRankingList.Count < (i + 1))
            {
                abyssPlayerRankingInfos playerRankingInfo = new abyssPlayerRankingInfos();
                playerRankingInfo.creatureName = name;
                playerRankingInfo.damagePercent = percent;

                AbyssPlayersRankingList.Add(playerRankingInfo);
            }
            //초기화 완료시 갱신
            else
            {
                AbyssPlayersRankingList[i].creatureName = name;
                AbyssPlayersRankingList[i].damagePercent = percent;
            }
            #endregion
        }
    }

    public static void OnAbyssListClear()
    {
        if (AbyssPlayersRankingList != null)
            AbyssPlayersRankingList.Clear();
        AbyssPlayersRankingList = null;
    }

    public static int DamageToPercent(int damage, int totalDamage)
    {
        if (totalDamage == 0)
        {
            return 0;
        }

        return (int)System.Math.Round(damage * 100f / totalDamage);
    }

	public static List<CreatureScript> GetMySidePlayers(IList<CreatureScript> players)
	{
		var mySidePlayers = new List<CreatureScript>();

		if (players != null)
		{
			for (int i = 0; i < players.Count; ++i)
			{
				CreatureScript player = players[i];
				if (IsNull(player))
					continue;

				if (player.CreatureType == CreatureType.Player || player.ShowPartyIcon)
				{
					mySidePlayers.Add(player);
				}
			}
		}

		return mySidePlayers;
	}

    private static IList<CreatureScript> FindAllCreaturesInScene(System.Predicate<CreatureScript> predicate, int needCount)
    {
		IList<CreatureScript> foundCreatures = new List<CreatureScript>();

		var objects = GameObject.FindGameObjectsWithTag("Stage");
		if (objects != null)
        {

			for (int i = objects.Length - 1; i >= 0; --i)
			{
				var stage = objects[i].GetComponent<Assets.Script.Logic.Stage.StageManagerScript>();
				if (stage == null)
					continue;

				stage.FindMonsters(ref foundCreatures, predicate, needCount);
				if (needCount <= foundCreatures.Count)
				{
					return foundCreatures;
				}
			}
        }

		var spawnningObjects = GameObject.FindGameObjectsWithTag("SpawnManager");
		if (spawnningObjects != null)
		{
			for(int i = spawnningObjects.Length - 1; i >= 0; --i)
			{
				var monsterSpawnManager = spawnningObjects[i].GetComponent<MonsterSpawnManagerScript>();
				if (monsterSpawnManager == null)
					continue;

				monsterSpawnManager.FindMonsters(ref foundCreatures, predicate, needCount);
				if (needCount <= foundCreatures.Count)
				{
					return foundCreatures;
				}
			}
		}

        return foundCreatures;
    }

    public static CreatureScript FindBossMonster()
    {
        IList<CreatureScript> foundCreatures = FindAllCreaturesInScene(creature => { return CreatureTypeHelper.IsBoss(creature.CreatureType); }, 1);
        return foundCreatures.Count > 0 ? foundCreatures[0] : null;
    }

    public static CreatureScript FindStatue()
    {
        foreach (var target in Engine.Instance.CreatureRepository.Targets)
        {
            if (IsNull(target))
                continue;

            if (target.CreatureType == CreatureType.Statue)
            {
                return target;
            }
        }

        return null;
    }

    public static void CreateLevelUpEffect(int level)
    {
        if (Engine.Instance.UIContainer.CombatHUDScene != null)
            Engine.Instance.UIContainer.CombatHUDScene.LevelUpEvent(level);


        if (Engine.Instance.IsCombatLevel)
            Engine.Instance.Player.PlayLevelUpEffect();
    }

    public static string MakeExpPercentString(float expPerCent)
    {
        return expPerCent.ToString("#0.##%");
    }

    public static int GetSkillPointByLevel(int level)
    {
        return Mathf.Clamp(level - 1, 0, level);
    }

    public static string ColorToStirng(Color32 color)
    {
        return string.Format("{0:X2}{1:X2}{2:X2}", color.r, color.g, color.b);
    }

    public static string ColorToString(Color color)
    {
        return ColorToStirng(color);
    }

    public static Color HexStringToColor(string hex)
    {
        Color col = new Color();
        hex = hex.Replace("0x", "");
        hex = hex.Replace("#", "");
        ColorUtility.TryParseHtmlString(string.Format("#{0}", hex), out col);

        return col;
    }

    public static int ColorToInt(Color col)
    {
        int colorInt = Int32.Parse(ColorUtility.ToHtmlStringRGB(col), System.Globalization.NumberStyles.HexNumber);
        return colorInt;
    }

    public static Color IntToColor(int val)
    {
        Color col = new Color();
        ColorUtility.TryParseHtmlString(string.Format("#{0}", NGUIMath.DecimalToHex24(val)), out col);

        return col;
    }

    public static string EscapeBBCode(string text)
    {
        if (string.IsNullOrEmpty(text))
            return text;

        return text.Replace("[", "[ ").Replace("]", " ]");
    }


    private static readonly char[] TRIM_ALL_CHARACTERS = { ' ', '\n', '\r' };
    public static string TrimAll(string str)
    {
        return string.IsNullOrEmpty(str) ? str : str.Trim(TRIM_ALL_CHARACTERS);
    }

    #region 문자열 Token 치환
    private static readonly Regex SUBSTITUTION_REGEX = new Regex("{(\\w+)}", RegexOptions.IgnoreCase);
    public class SubstitutionString
    {
        string substitution;
        Func<string> SubstitutionCreatorDelegate;

        public SubstitutionString()
        {
            throw new ArgumentException();
        }

        public SubstitutionString(string substitution_)
        {
            this.substitution = substitution_;
        }

        public SubstitutionString(Func<string> substitutionCreator_)
        {
            this.SubstitutionCreatorDelegate = substitutionCreator_;
        }

        public override string ToString()
        {
            if (this.substitution == null && this.SubstitutionCreatorDelegate != null)
            {
                this.substitution = this.SubstitutionCreatorDelegate();
            }

            return this.substitution ?? string.Empty;
        }

        public void Clear()
        {
            substitution = null;
        }

        public static implicit operator SubstitutionString(Func<string> func)
        {
            return new SubstitutionString(func);
        }

        public static implicit operator SubstitutionString(string str)
        {
            return new SubstitutionString(str);
        }
    }
    private static readonly Dictionary<string, SubstitutionString> COMMON_SUBSTITUTIONS = new Dictionary<string, SubstitutionString>()
    {
        {"royalrank", new Func<string>(MissionTable.GetMyRoyalRankName)},
        {"usernickname", new Func<string>(GetUserNickName)},
    };

    public static string GetUserNickName()
    {
        if (Engine.Instance != null && Engine.Instance.PlayerInfo != null)
            return Engine.Instance.PlayerInfo.CreatureName;
        else
            return string.Empty;
    }

    public static string ReplaceCommonSubstitutions(string src)
    {
        return ReplaceAll(src, COMMON_SUBSTITUTIONS);
    }

    public static void ClearSubstitutions()
    {
        foreach (var pair in COMMON_SUBSTITUTIONS)
        {
            pair.Value.Clear();
        }
    }

    public static string ReplaceAll(string src, IDictionary<string, SubstitutionString> substitutions)
    {
        if (string.IsNullOrEmpty(src))
            return src;

        return SUBSTITUTION_REGEX.Replace(src, match => { return substitutions.ContainsKey(match.Groups[1].Value) ? substitutions[match.Groups[1].Value].ToString() : match.Value; });
    }
    #endregion

    /// <summary>
    /// Sample the specified UITweener and interpolation method.
    /// </summary>
    public static float Sample(UITweener.Method method, float factor, bool steeperCurves = false)
    {
        float val = Mathf.Clamp01(factor);

        if (method == UITweener.Method.EaseIn)
        {
            val = 1.0f - Mathf.Sin(0.5f * Mathf.PI * (1.0f - val));
            if (steeperCurves) val *= val;
        }
        else if (method == UITweener.Method.EaseOut)
        {
            val = Mathf.Sin(0.5f * Mathf.PI * val);

            if (steeperCurves)
            {
                val = 1f - val;
                val = 1f - val * val;
            }
        }
        else if (method == UITweener.Method.EaseInOut)
        {
            const float pi2 = Mathf.PI * 2f;
            val = val - Mathf.Sin(val * pi2) / pi2;

            if (steeperCurves)
            {
                val = val * 2f - 1f;
                float sign = Mathf.Sign(val);
                val = 1f - Mathf.Abs(val);
                val = 1f - val * val;
                val = sign * val * 0.5f + 0.5f;
            }
        }
        else if (method == UITweener.Method.BounceIn)
        {
            val = BounceLogic(val);
        }
        else if (method == UITweener.Method.BounceOut)
        {
            val = 1.0f - BounceLogic(1.0f - val);
        }

        return val;
    }

    /// <summary>
    /// 공간 5 넓이에 공 출발 높이 1현 통통튕기는 logic
    /// </summary>
    /// <param name="val"></param>
    /// <returns></returns>
    private static float BounceLogic(float val)
    {
        //최대폭에 표준값
        const float coefficient = 7.5625f;

        //1각 높이를 1로 봤을때 각 단계별 가로 비율
        const float flatLVal1 = 0.363636f;
        const float flatLVal2 = 0.727272f;
        const float flatLVal3 = 0.90909f;

        // 높이에 따른 현구간 다항식값 
        float multiLVal1 = 0.545454f;
        float multiLVal2 = 0.818181f;
        float multiLVal3 = 0.9545454f;

        if (val < flatLVal1)          // 0.4전테 중에 제일 첫구간. 
        {
            val = 7.5685f * val * val;
        }
        else if (val < flatLVal2)     //0.37 구간
        {
            val -= multiLVal1;
            val = coefficient * val * val + 0.75f;
        }
        else if (val < flatLVal3)     //0.181 구간
        {
            val -= multiLVal2;
            val = coefficient * val * val + 0.9375f;
        }
        else                          // 마지막구간(0.0861이려나)
        {
            val -= multiLVal3;
            val = coefficient * val * val + 0.984375f;
        }
        return val;
    }

    /// <summary>
    /// msg 없이 호출시 isBottom false, time 2f를 적용한다.
    /// </summary>
    /// <param name="msg">msg to show</param>
    /// <param name="isBottom">show msg only bottom</param>
    /// <param name="time">msg hold time</param>
    /// <param name="type">message type</param>
    public static void ShowRaidMessage(string msg, [Optional][DefaultParameterValue(false)]bool isBottom, [Optional][DefaultParameterValue(2f)]float time, [Optional][DefaultParameterValue(NoticeDialogType.Type4)]NoticeDialogType dialogType, int ypos = -1)
    {
        if (Engine.Instance.CombatType != CombatType.Coop && Engine.Instance.CombatType != CombatType.EliteRaid
             && Engine.Instance.CombatType != CombatType.Exploration)
            return;
        if (Engine.Instance.CombatType == CombatType.Exploration && dialogType != NoticeDialogType.Type4)
            return;

        if (Engine.Instance.UIContainer.CombatHUDScene == null)
            return;

        switch (dialogType)
        {
            case NoticeDialogType.Type1:
                Engine.Instance.UIContainer.CreateNotice(true, msg, null, string.Empty, NoticeWindow.CloseType.Timer, time);
                break;

            case NoticeDialogType.Type2:
                Engine.Instance.ChatManager.OnNoticeMessage(msg);
                break;

            case NoticeDialogType.Type3:
                Engine.Instance.UIContainer.CreateStorytellingDialog(msg, time, 0f);
                break;

            case NoticeDialogType.Type4:
                if (ypos == -1)
                    Engine.Instance.UIContainer.CreateIngameNotice(true, msg, null, string.Empty, NoticeWindow.CloseType.Timer, time, isBottom);
                else
                    Engine.Instance.UIContainer.CreateNotice(true, msg, null, string.Empty, NoticeWindow.CloseType.Timer, time, ypos);
                break;

            default:
                throw new ArgumentOutOfRangeException("dialogType");
        }
    }

    public static void SetBgmSoundVolume(AudioController audioController, float volume)
    {
        if (audioController == null)
        {
            return;
        }

        var category = audioController._GetCategory("1_MUSIC");
        if (category == null)
        {
            return;
        }

        category.Volume = volume;
    }

    public static void SetEtcSoundVolume(AudioController audioController, float volume)
    {
        if (audioController == null)
        {
            return;
        }

        var category = audioController._GetCategory("1.ETC");
        if (category == null)
        {
            return;
        }

        category.Volume = volume;
    }

    public static void SetSfxSoundVolume(AudioController audioController, float volume)
    {
        if (audioController == null)
        {
            return;
        }

        var categoryName1 = "1_SFX";
        var categoryName2 = "1_VOICE";
        var categoryName3 = "2_CHARACTER";
        var categoryName4 = "2_IMPACT";
        var category1 = audioController._GetCategory(categoryName1);
        var category2 = audioController._GetCategory(categoryName2);
        var category3 = audioController._GetCategory(categoryName3);
        var category4 = audioController._GetCategory(categoryName4);
        if (category1 != null)
        {
            category1.Volume = volume;
        }
        if (category2 != null)
        {
            category2.Volume = volume;
        }
        if (category3 != null)
        {
            category3.Volume = volume;
        }
        if (category4 != null)
        {
            category4.Volume = volume;
        }
    }

    public static void ApplyMissionReward(MissionRewardConfirmPacket packet, Queue<RewardInfo> rewardElements)
    {
        if (packet.DeletedMissions.Length != 0)
            MissionTable.DeleteSyncData(packet.DeletedMissions);

        if (packet.UpdatedMissions.Length != 0)
            MissionTable.AppendOrRefreshSyncData(packet.UpdatedMissions);

        var rewardExp = packet.Exp.RawValue;
        rewardExp -= Engine.Instance.PlayerInfo.Exp.RawValue;

        if (packet.RewardGold.RawValue > 0)
            rewardElements.Enqueue(new RewardInfo(RewardType.Gold, (int)packet.RewardGold.RawValue));
        if (packet.RewardGem.RawValue > 0)
            rewardElements.Enqueue(new RewardInfo(RewardType.Gem, (int)packet.RewardGem.RawValue));
        if (packet.RewardHonorPoint > 0)
            rewardElements.Enqueue(new RewardInfo(RewardType.Honor, packet.RewardHonorPoint));
        if (packet.RewardRoyalRankExp > 0)
            rewardElements.Enqueue(new RewardInfo(RewardType.RewardRoyalRankExp, (int)packet.RewardRoyalRankExp));
        if (rewardExp > 0)
            rewardElements.Enqueue(new RewardInfo(RewardType.RewardExp, (int)rewardExp));

        if (packet.MailBoxInfos.Length > 0)
        {
            Engine.Instance.MailBoxManager.Refresh(packet.MailBoxInfos);
            Engine.Instance.UIContainer.CreateNoticeDialog(0, UIStringDatas.GetStringData(UIStringDatas.StringData.Notice), UIStringDatas.GetStringData(UIStringDatas.StringData.Confirm), UIStringDatas.GetStringData(UIStringDatas.StringData.RewardSendToMailBox));
        }
        
        Engine.Instance.InventoryManager.CurrentGem = packet.Gem;
        Engine.Instance.InventoryManager.CurrentGold = packet.Gold;
        Engine.Instance.InventoryManager.CurrentHonor = packet.HonorPoint;

        Engine.Instance.RoyalRankExp = packet.RoyalRankExp;

        UserTicketInfo ticketInfo = new UserTicketInfo();
        ticketInfo.UserTicketType = UserTicketType.PVE;
        ticketInfo.TicketCount = packet.NormalTicketCount;
        ticketInfo.RemainSec = packet.NormalTicketRemainSec;
        Engine.Instance.TicketManager.Set(ticketInfo.UserTicketType, ticketInfo);

        if (packet.Exp == Exp.Invalid)
            return;

        Engine.Instance.SetCreatureLevelExp(packet.Level, packet.Exp);

        Engine.Instance.Player.Stat.DecideLevelAndExp(packet.Level, packet.Exp);
    }

    public static IEnumerable<T> FindObjectsOfTypeInScene<T>() where T : MonoBehaviour
    {
        T[] behaviors = Resources.FindObjectsOfTypeAll<T>();

        foreach (T behavior in behaviors)
        {
            if (!IsInScene(behavior.gameObject))
            {
                continue;
            }

            yield return behavior;
        }
    }

    public static IEnumerable<GameObject> FindGameObjectsOfTypeInScene()
    {
        GameObject[] gos = Resources.FindObjectsOfTypeAll<GameObject>();

        foreach (GameObject go in gos)
        {
            if (!IsInScene(go))
            {
                continue;
            }

            yield return go;
        }
    }

    public static bool IsInScene(GameObject go)
    {
        GameObject rootObject = go.transform.root.gameObject;
        if (rootObject == null)
        {
            return false;
        }

        //activeSelf의 경우 부모가 활성화 되어있지 않아도 self가 활성화 되어있으면 true가 된다. Util_IngameUI의 20170816 수정사항 참고
        if (!rootObject.activeInHierarchy && rootObject.activeSelf)
        {
            return false;
        }

        return true;
    }

    //명예의 전당 랭크에 따른 옵션 부여
    public static void ApplyHallOfFameOption(CreatureScript player, CreatureScript[] members, int bestHallOfFameRank)
    {
        if (bestHallOfFameRank == -1)
        {
            return;
        }

        var optionTableID = FormulaTable.GetHallOfFameStageOptionID(bestHallOfFameRank);
        if (optionTableID == OptionTableID.Invalid)
        {
            return;
        }

        AddHallOfFameIconURLs(optionTableID);

        for (var i = 0; i < members.Length; ++i)
        {
            var member = members[i];
            if (member == null)
            {
                continue;
            }

            member.OptionManager.Add(OptionGroup.None, optionTableID);

            member.FillHpToMax();
        }
    }

    private static void AddHallOfFameIconURLs(OptionTableID optionTableID)
    {
        var iconUrls = GetHallOfFameIconURLs(optionTableID);
        for (var i = 0; i < iconUrls.Count; ++i)
        {
            var url = iconUrls[i];
            Engine.Instance.UIContainer.CombatHUDScene.AddUniqueBuffIcon(url);
        }
    }

    private static List<string> GetHallOfFameIconURLs(OptionTableID optionTableID)
    {
        var iconUrls = new List<string>();
        if (optionTableID == OptionTableID.Invalid)
        {
            return iconUrls;
        }


        var info = OptionTable.GetInfo(optionTableID);
        if (info == null)
        {
            return iconUrls;
        }

        var url1 = GetHallOfFameIconURL(info.OptionValue1);
        if (url1 != null)
        {
            iconUrls.Add(url1);
        }

        var url2 = GetHallOfFameIconURL(info.OptionValue2);
        if (url2 != null)
        {
            iconUrls.Add(url2);
        }

        var url3 = GetHallOfFameIconURL(info.OptionValue3);
        if (url3 != null)
        {
            iconUrls.Add(url3);
        }

        var url4 = GetHallOfFameIconURL(info.OptionValue4);
        if (url4 != null)
        {
            iconUrls.Add(url4);
        }

        return iconUrls;
    }

    private static string GetHallOfFameIconURL(OptionValue optionValue)
    {
        if (optionValue.Type == OptionType.None)
        {
            return null;
        }

        var timeOptionIconInfo = TimeOptionIconTable.Get(optionValue.Type, TimeOptionStamp.LeagueRanker_Party, optionValue.IntValue);
        if (timeOptionIconInfo == null)
        {
            return null;
        }

        return timeOptionIconInfo.IconURL;
    }

    public static int GetBestHallOfFameRank(CreatureInfo playerInfo, CreatureInfo[] members)
    {
        int bestHallOfFameRank = playerInfo.HallOfFameRank;
        for (var i = 0; i < members.Length; ++i)
        {
            if (members[i] == null)
            {
                continue;
            }

            if (members[i].HallOfFameRank == -1 || members[i].HallOfFameRank == 0)
            {
                continue;
            }

            if (bestHallOfFameRank <= 0)
            {
                bestHallOfFameRank = members[i].HallOfFameRank;
            }
            else
            {
                bestHallOfFameRank = UnityEngine.Mathf.Min(members[i].HallOfFameRank, bestHallOfFameRank);
            }
        }

        return bestHallOfFameRank;
    }

    #region 로그
    public static void ShowDamageLog(CreatureScript attacker, CreatureScript target, AttackTable.AttackPriority attackPriority, bool isBuff, int damage, bool isCritical, DefeatType defeatType)
    {
        if (!IsEditor)
            return;

        if (!Engine.Instance.IsDebugMode)
            return;


        string attackerName = string.Empty;
        string targetName = target.Name;
        string type = attackPriority.ToString();
        if (isBuff)
            type = "Buff";

        if (attacker != null)
            attackerName = attacker.Name;

        string msg = string.Format("[전투] {0}->{1} ({2}공격) damage:{3} defeat:{4} ", attackerName, targetName, type, damage, defeatType);
        if (isCritical)
            msg += " 치명타O ";

        msg += Time.unscaledTime;
    }

    public static void ShowDamageInfoLog(CreatureScript attacker, CreatureScript target, float totalValue, float basicValue, float incDamage, float decDamage, float decLongDamage, float decShortDamage, bool isCritical, long criticalHitPercent, long criticalResistPercent)
    {
        if (!IsEditor)
            return;

        if (!Engine.Instance.IsDebugMode)
            return;


        string attackerName = string.Empty;
        string targetName = target.Name;
        if (attacker != null)
            attackerName = attacker.Name;

        string msg = string.Format("[데미지] {0}->{1} 총피해:{2}% 기본피해량:{3}% 스탯증가:{4}% 피해감소:{5}% 원거리감소:{6}% 근거리감소:{7}%", attackerName, targetName,
                                                                                                                        totalValue, basicValue, incDamage, decDamage, decLongDamage, decShortDamage);
        if (isCritical)
        {
            msg += string.Format(" 치명타 공격성공:{0}% 치명타 저항성공:{1}%", criticalHitPercent / 100f, criticalResistPercent / 100f);
        }
    }

    public static void ShowGroggyDownLog(string creatureName, float groggyDownGroundTime, float downTime, float incGroggyDownTimePercent, float randomValue)
    {
        if (!IsEditor)
            return;

        if (!Engine.Instance.IsDebugMode)
            return;
    }

    public static void ShowGroggyLog(string creatureName, float creatureGroggyTime, float groggyTime, float incGroggyTimePercent)
    {
        if (!IsEditor)
            return;

        if (!Engine.Instance.IsDebugMode)
            return;
    }

    public static void ShowDeadLog(string creatureName)
    {
        if (!Engine.Instance.IsDebugMode)
            return;

        if (IsEditor)
        { }
    }

    public static void ShowFallLog(string creatureName)
    {
        if (!Engine.Instance.IsDebugMode)
            return;

        if (IsEditor)
        { }
    }

    /// <summary>
    /// Logs message as an error when condition does not hold; play goes on.
    /// </summary>
    public static void HackAndSlashAssert(bool condition, string message)
    {
        if (!condition)
            Debug.LogError(message);
    }

    #endregion
    #region MOVIE (Intro movie 5.4 MS3)

    public static void PlayIntroMovie()
    {
        Handheld.PlayFullScreenMovie("intro.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
    }
    #endregion

    #region ETC
    public static Vector3 Viewport16x9ToCurrent(Camera camera, Vector3 p)
    {
        Vector3 ret = p;
        float fViewPort16x9to41Delta = (camera.aspect / (16.0f / 9.0f));
        ret.x *= fViewPort16x9to41Delta;

        return ret;
    }

    public static void SetShowWindowCameraClearFlag(Camera camera)
    {
        if (camera == null)
            return;

        camera.clearFlags = CameraClearFlags.SolidColor;
        camera.backgroundColor = Color.black;
    }

    #endregion

    #region DateTime
    public static DateTime GetNextWeekDay(DateTime startDay, DayOfWeek weekDay, int offsetWeek = 0)
    {
        int start = (int)startDay.DayOfWeek;
        int end = (int)weekDay;
        if (end <= start)
            end += 7;

        return startDay.AddDays(end - start + offsetWeek * 7);
    }

    public static DateTime GetWeekDay(DateTime startDay, DayOfWeek weekDay)
    {
        int start = (int)startDay.DayOfWeek;
        int end = (int)weekDay;

        return startDay.AddDays(end - start);
    }
    #endregion

    public static bool CombatTypeIsOn(uint applyGame, CombatType combatType)
    {
        return ((long)applyGame & (1 << (int)combatType)) > 0;
    }

    public static bool AllCombatTypeIsOn(uint applyGame)
    {
        if (applyGame == UInt32.MaxValue >> 4)
        {
            return true;
        }

        foreach (var type in (CombatType[])Enum.GetValues(typeof(CombatType)))
        {
            if (!CombatTypeIsOn(applyGame, type))
            {
                return false;
            }
        }

        return true;
    }

    public static void SetServerTime(long serverTime)
    {
        m_gameSinceTime = Time.realtimeSinceStartup;
        m_diffTime = serverTime - GetUnixTimeNow();
        m_serverTime = UNIX_TIME_EPOCH;
        m_serverTime = m_serverTime.AddSeconds(serverTime);
    }

    public static DateTime GetServerTime()
    {
        return m_serverTime;
    }

    public static DateTime GetGameTimeDiff()
    {
        return DateTime.Now.AddSeconds(m_diffTime);
    }

    public static DateTime GetGameTimeSince()
    {
        double realtimeSinceStartup = Time.realtimeSinceStartup;
        return m_serverTime.AddSeconds(realtimeSinceStartup - m_gameSinceTime).ToLocalTime();
    }

    public static DateTime GetGameTimeToday()
    {
        DateTime now = GetGameTimeSince();
        return new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
    }

    public static double UnixTimeStamp
    {
        get
        {
            return GetGameTimeSince().Subtract(UNIX_TIME_EPOCH).TotalSeconds;
        }
    }

    private static double m_realtimeSinceStartup;
    private static int m_accrueSyncTime;

    //  accrue time use for Anything
    public static void SetAccrueTime(int serverConnectedTime = 0)
    {
        m_realtimeSinceStartup = Time.realtimeSinceStartup;
        m_accrueSyncTime = serverConnectedTime;
    }

    public static int GetAccrueTimeMinute()
    {
        int minute = 60;
        return GetAccrueTimeSecond() / minute;
    }

    public static int GetAccrueTimeSecond()
    {
        double realtimeSinceStartup = Time.realtimeSinceStartup - m_realtimeSinceStartup ;
        return m_accrueSyncTime + (int)realtimeSinceStartup;
    }

    #region Expand

    public static string GetGameObjectPath(this GameObject self)
    {
        var transform = self.transform;
        var path = transform.name;

        while (transform.parent != null)
        {
            transform = transform.parent;
            path = transform.name + "/" + path;
        }

        return path;
    }

    public static TValue TryGetValue<TKey, TValue>(this Dictionary<TKey, TValue> self, TKey key)
    {
        TValue value;
        return self.TryGetValue(key, out value) ? value : default(TValue);
    }

    public static void Fire(this Action self)
    {
        if (self == null)
            return;

        self();
    }

    public static void Fire<T1>(this Action<T1> self, T1 t1)
    {
        if (self == null)
            return;

        self(t1);
    }

    public static void Fire<T1, T2>(this Action<T1, T2> self, T1 t1, T2 t2)
    {
        if (self == null)
            return;

        self(t1, t2);
    }

    public static void Fire<T1, T2, T3>(this Action<T1, T2, T3> self, T1 t1, T2 t2, T3 t3)
    {
        if (self == null)
            return;

        self(t1, t2, t3);
    }

    public static CreatureScript SpawnPlayer(CreatureInfo playerInfo, DummyItem[] equipItems = null)
    {
        Engine.Instance.Player.CreateSpeechBubble("분신 소환", 5f);

        var maxIndex = -1;
        foreach (var t in Engine.Instance.CreatureRepository.Targets)
        {
            if (IsNull(t))
                continue;

            if (t.CreatureType == CreatureType.Player)
                maxIndex = System.Math.Max(maxIndex, t.NetID.RawValue);
        }
        ++maxIndex;
        playerInfo.NetID = new NetID(maxIndex);
        playerInfo.CreatureName = playerInfo.CreatureName + maxIndex;

        var player = Engine.Instance.InstantiateCreature(playerInfo.ClassID, Engine.Instance.Player.Position, Engine.Instance.Player.RotationY);
        player.HasNameMark = true;
        player.InitCreature(playerInfo, true, false, true);

        foreach (var trailDrawer in player.TrailDrawers.Values)
        {
            trailDrawer.TryReset();
        }

        player.Stat.m_maxHp = Engine.Instance.Player.Stat.m_maxHp;
        player.FillHpToMax();
        player.Stat.m_offence = Engine.Instance.Player.Stat.m_offence;
        player.Stat.m_defence = Engine.Instance.Player.Stat.m_defence;

        if (equipItems != null)
        {
            player.EquipItems(DummyItem.GetParts(equipItems, StackItemTableID.Invalid), LoadPolicy.Block);
        }

        player.Spawn(player.Position, player.RotationY, null);

        return player;
    }

    public static string GetPackageItemLineSpriteName(GradeType grade)
    {
        string spriteName = null;

        switch (grade)
        {
            case GradeType.None:
                spriteName = "small_item_01";
                break;
            case GradeType.D:
                spriteName = "small_item_01";
                break;
            case GradeType.C:
                spriteName = "small_item_02";
                break;
            case GradeType.B:
                spriteName = "small_item_03";
                break;
            case GradeType.A:
                spriteName = "small_item_04";
                break;
            case GradeType.S:
                spriteName = "small_item_05";
                break;
            case GradeType.SS:
                spriteName = "small_item_06";
                break;
            case GradeType.X:
                spriteName = "small_item_06";
                break;
            default:
                spriteName = "small_item_01";
                break;
        }

        return spriteName;
    }

    public static TValue Find<TValue>(this TValue[] self, System.Predicate<TValue> match)
    {
        return Array.Find(self, match);
    }

    public static int FindIndex<TValue>(this TValue[] self, System.Predicate<TValue> match)
    {
        return Array.FindIndex(self, match);
    }

    public static bool Exists<TValue>(this TValue[] self, System.Predicate<TValue> match)
    {
        return Array.Exists(self, match);
    }

    public static void RemoveRange<TValue>(this List<TValue> self, List<TValue> removes)
    {
        if (removes == null)
            return;

        foreach (var remove in removes)
        {
            self.RemoveAll(it => it.Equals(remove));
        }
    }

    public static void RemoveRange<TValue>(this List<TValue> self, TValue[] removes)
    {
        if (removes == null)
            return;

        foreach (var remove in removes)
        {
            self.RemoveAll(it => it.Equals(remove));
        }
    }

    public static bool IsNullOrEmpty(this string self)
    {
        return string.IsNullOrEmpty(self);
    }

    public static bool IsNullOrEmpty<TValue>(this TValue[] self)
    {
        if (self == null) return true;
        return self.Length == 0;
    }

    public static float GetCameraDistanceOffset(int classID)
    {
        CombatType combatType = Engine.Instance.CombatType;
        if (combatType != CombatType.Exploration)
        { }
        else
            return 0;

        return Engine.Instance.DataManager.GetCameraDistanceOffset(classID);
    }

    public static float GetCameraFovOffset(int classID)
    {
        CombatType combatType = Engine.Instance.CombatType;
        if (combatType != CombatType.Exploration)
        { }
        else
            return 0;

        return Engine.Instance.DataManager.GetCameraFovOffset(classID);
    }

    public static void ChangeLayers(GameObject go, string name)
    {
        ChangeLayers(go, LayerMask.NameToLayer(name));
    }

    public static void ChangeLayers(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform childTransform in go.transform)
        {
            ChangeLayers(childTransform.gameObject, layer);
        }
    }

    public static int CalcOpenCost(float totalTime, float remainTime, int openCost)
    {
        var curTimeCost = openCost * remainTime / totalTime;
        return (int)curTimeCost + 1;
    }

    public static void ForEach<T>(this T[] self, Action<T> action)
    {
        Array.ForEach(self, action);
    }

    public static void AutoGoToPlayers(NetID netID, Vector3 position, bool showIndicator = true)
    {
        foreach (var player in Engine.Instance.Players)
        {
            player.AutoGoTo(netID, position, showIndicator);
        }
    }

    public static void StopGoToPlayers(NetID netID)
    {
        foreach (var player in Engine.Instance.Players)
        {
            player.StopGoTo(netID);
        }
    }

    public static Vector3 XZ(this Vector3 self)
    {
        return new Vector3(self.x, 0, self.z);
    }

    public static string GetLocalHTMLAddress(string fileName)
    {
        string srcPath = Path.Combine(Application.streamingAssetsPath, fileName);
        string dstPath = Application.persistentDataPath + "/" + fileName;

        if (srcPath.Contains("://"))
        {
            var web = new WWW(srcPath);
            while (!web.isDone)
            {
            }

            if (string.IsNullOrEmpty(web.error))
                File.WriteAllBytes(dstPath, web.bytes);

            srcPath = "file://" + dstPath;
        }

        return srcPath;
    }

    #endregion



}
