/*
 * Holds build and connection settings as static fields with built-in defaults, which LoadFromData
 * can override from a key=value text file in Unity's persistent data folder. SetUdwResult later
 * replaces the server URL, the patch server URL and UdwData from a Result. Every patch server URL
 * passes through GetPatchLocalPath, which turns the value "local" into a platform-specific path.
 * Whichever of LoadFromData or SetServerURL runs last decides the server URL.
 */
using System;
using System.IO;
using Assets.Script.Engine;
using static UDW;
using UnityEngine;

/// <summary>
/// 빌드시 설정 관련
/// </summary>
public static class Config
{
    //접속 환경에대한 상수
    public const int UdwLive = 0; //실서버
    public const int UdwQA = 1; //QA서버
    public const int UdwNoUse = 2; //사용 안함
    public const int PcLogin = 0;
    public const int MobileLogin = 2;
    /// <summary>
    /// Stays null until the config file or SetServerURL supplies a value, so PatchServerURL returns
    /// null before then.
    /// </summary>
    private static string m_patchServerUrl = null; //패치 서버 URL
    private static readonly string ConfigDataPath = Application.persistentDataPath + "/Config.dat";

    /// <summary>
    /// ReadArgument matches these keys exactly, case-sensitively, against the text before '=' on
    /// each line of the config file.
    /// </summary>
    private const string UdwStateString = "UdwState";
    private const string ServerURLString = "ServerURL";
    private const string LoginServerPortString = "LoginServerPort";
    private const string PatchServerURLString = "PatchServerURL";
    private const string LoginStateString = "LoginState";
    private const string FrameStateString = "FrameState";
    private const string CanSkipLogoString = "CanSkipLogo";
    private const string IOSReviewServerSetting = "IOSReviewSetting";
    private const string MailServerURLString = "MailServerURL";
    private const string MailServerPortString = "MailServerPort";
    //lang 관련 상수
    public const int SSN = 48; //주민번호
    public const int Zone = 1; //1:서버, 2:클라이언트 편의성을 위해 사용 안함.
    public const int LangCodeID = 2; //언어코드 국가번호
    public const string Language = "ko"; //언어

    //로그인 상수
    public static int UdwState { get { return m_udwState; } set { m_udwState = value; } }
    private static int m_udwState = UdwLive;

    public static string ServerURL { get { return m_serverUrl; } }
    private static string m_serverUrl = "gs01.game-server.example";
    
    public static int LoginServerPort { get { return m_loginServerPort; } set { m_loginServerPort = value; } }
    private static int m_loginServerPort = 8898;

    public static string PatchServerURL { get { return m_patchServerUrl; } }

    public static string MailServerURL { get { return m_mailServerUrl; } }
    private static string m_mailServerUrl = "smtp.gmail.com";

    public static int MailServerPort { get { return m_mailServerPort; } }
    private static int m_mailServerPort = 587;

    public static Result.UdwData UdwData { get { return m_udwData; } }
    private static Result.UdwData m_udwData;

    //빌드 환경에 대한 상수
    public static int LoginState { get { return m_loginState; } }
    private static int m_loginState = MobileLogin;

    public static int FrameStatus { get { return m_frameStatus; } set { m_frameStatus = value; } }
    private static int m_frameStatus = 0;

    public static int CanSkipLogo { get { return m_canSkipLogo; } set { m_canSkipLogo = value; } }
    private static int m_canSkipLogo = 0; //장면전환의 스킵 기능.

    public static bool IOSReviewSetting {
        get { return m_iosReviewSetting; }
        // Setting true also switches Engine.ServerType to IosReview, while setting false leaves
        // Engine.ServerType unchanged.
        set {
            if (value) {
                Engine.ServerType = ServerLibrary.Packets.LoginConfirmPacket.ServerTypeEnum.IosReview;
            }
            m_iosReviewSetting = value;
        }
    }

    private static bool m_iosReviewSetting = false;

    public static int Market { get { return 12; } }

    public static string BundleID { get { return "com.example.game"; } }

    /// <summary>
    /// A missing file leaves the defaults. Any exception, such as a non-numeric port, stops
    /// reading: values parsed before the bad line keep their new settings, and later lines are
    /// skipped without notice.
    /// </summary>
    public static void LoadFromData()
    {
        Stream stream = null;

        try
        {
            if (File.Exists(ConfigDataPath))
            {
                stream = File.OpenRead(ConfigDataPath);
                StreamReader streamReader = new StreamReader(stream);

                while (!streamReader.EndOfStream)
                {
                    string line = streamReader.ReadLine();
                    // A value that itself contains '=' yields three or more parts, and
                    // ReadArgument ignores that line.
                    string[] args = line.Split('=');
                    ReadArgument(args);
                }

                // Closing the reader also closes the stream. The finally block still closes the
                // stream when an exception skips this line.
                streamReader.Close();
            }
        }
        catch (Exception)
        {
            // 읽다가 에러가 났으면 무시.
        }
        finally
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
    }

    /// <summary>
    /// Ext is the value stored as the patch server URL, after the "local" check.
    /// </summary>
    public static void SetUdwResult(Result udwResult)
    {
        // Url 갱신
        SetServerURL(udwResult.Url, udwResult.Ext);

        // UDW canvas 갱신
        SetUdwData(udwResult.Data);
    }

    public static void SetServerURL(string serverUrl, string patchServerUrl)
    {
        m_serverUrl = serverUrl;
        m_patchServerUrl = GetPatchLocalPath(patchServerUrl);
    }

    public static void SetUdwData(Result.UdwData udwData)
    {
        m_udwData = udwData;
    }


    /// <summary>
    /// 설정 인자에 대한 처리.
    /// </summary>
    /// <param name="args">설정 인자 배열</param>
    private static void ReadArgument(string[] args)
    {
        // An empty line or a line with no '=' gives one part and is skipped silently, as are
        // unknown keys.
        if (args.Length != 2)
        {
            return;
        }

        switch (args[0])
        {
            case UdwStateString:
                // int.Parse throws on bad text, and that exception ends LoadFromData's loop.
                m_udwState = int.Parse(args[1]);
                break;
            case ServerURLString:
                m_serverUrl = args[1];
                break;
            case LoginServerPortString:
                m_loginServerPort = int.Parse(args[1]);
                break;
            case PatchServerURLString:
                m_patchServerUrl = GetPatchLocalPath(args[1]);
                break;
            case LoginStateString:
                m_loginState = int.Parse(args[1]);
                break;
            case FrameStateString:
                m_frameStatus = int.Parse(args[1]);
                break;
            case CanSkipLogoString:
                m_canSkipLogo = int.Parse(args[1]);
                break;
            case IOSReviewServerSetting:
                // Writes the field directly, bypassing the property setter, so a true value read
                // from the file does not change Engine.ServerType. bool.Parse accepts "true" or
                // "false" in any letter case.
                m_iosReviewSetting = bool.Parse(args[1]);
                break;
            case MailServerURLString:
                m_mailServerUrl = args[1];
                break;
            case MailServerPortString:
                m_mailServerPort = int.Parse(args[1]);
                break;
            default:
                return;
        }
    }

    private static string GetPatchLocalPath(string url)
    {
        // Only the exact string "local" is converted, and any other value, including null, is
        // returned unchanged.
        if (url != "local")
        {
            return url;
        }

        if (Application.isEditor)
        {
            return "file://" + Directory.GetCurrentDirectory().Replace("\\", "/");
        }

        if (Application.isWebPlayer)
        {
            string path = Path.GetDirectoryName(Application.absoluteURL).Replace("\\", "/") + "/StreamingAssets";
            return path;
        }

        if (Application.isMobilePlatform || Application.isConsolePlatform)
        {
            return Application.streamingAssetsPath;
        }

        return "file://" + Application.streamingAssetsPath;
    }
}
