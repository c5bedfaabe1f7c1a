/*
 * Keeps the device's settings in static fields, stores them as key=value lines in a file, and
 * pushes them into Unity and the audio engine. LoadFromData first records the screen's native
 * resolution, then runs each line through ReadArgument. SaveData rewrites the whole file from the
 * fields. Setters only change stored values, and nothing takes effect until Apply, ApplyCoroutine
 * or ApplyBloom runs. ApplyResolution sizes the screen relative to the native resolution that
 * ReadMaxResolution captures once. Hidden equipment is kept as one bit set per class index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Assets.Script.Common;
using UnityEngine;
using Engine = Assets.Script.Engine.Engine;

/// <summary>
/// The player's settings on this device: sound, push alarms, graphics, terms agreed and which
/// equipment each class hides. LoadFromData reads Options.dat under persistentDataPath (one
/// key=value a line), SaveData writes it back, and Apply puts the settings into effect.
/// </summary>
public static class Options
{
    /// <summary>
    /// The rows of the settings dialog, by index. GraphicQuality, Resolution and FrameRate have
    /// high/middle/low rows and take the first three indices; from DispatchPush on, each row is
    /// one LocalPushType bit in order.
    /// </summary>
    public enum LotionSwitch
    {
        /// <summary>
        /// Members take values from 0 in declaration order, so GraphicQuality is 0, Resolution 1,
        /// FrameRate 2 and BackGroundSound 3. Inserting a member shifts every index after it, which
        /// moves the dialog rows and the push bits they stand for.
        /// </summary>
        GraphicQuality,
        Resolution,
        FrameRate,
        BackGroundSound,
        EffectSound,
        PushAlarm,
        NightPushAlarm,
        Bloom,
        BattleVibration,
        /// <summary>
        /// DispatchPush is 9 and TreasurePush is 16, so there are eight push rows, indices 9
        /// through 16.
        /// </summary>
        DispatchPush,
        ConquestPush,
        RadePush,
        LeaguePush,
        FFAPush,
        AbyssPush,
        GuildPush,
        TreasurePush,
    }

    /// <summary>
    /// Each member is a single bit, so one int per class can hold any mix. Helmet with Pet is 1 |
    /// 32 = 33, and that number is what SaveData writes.
    /// </summary>
    [Flags]
    enum InvisibleEquip
    {
        Helmet = 1 << 0,
        Cloak = 1 << 1,
        CostumeWeapon = 1 << 2,
        CostumeArmor = 1 << 3,
        CostumeUnderwear = 1 << 4,
        Pet = 1 << 5,
    }

    /// <summary>
    /// Built once, when the class is first used. Unity's persistentDataPath is read at that moment.
    /// </summary>
    private static readonly string OptionsDataPath = Application.persistentDataPath + "/Options.dat";

    /// <summary>
    /// Each string is the left side of one file line. If one is renamed, lines written under the
    /// old name reach the default branch of ReadArgument and are ignored, so that setting falls
    /// back to its default.
    /// </summary>
    private const string BgmVolumeString = "BgmVolume";
    private const string SfxVolumeString = "SfxVolume";
    private const string PushAlarmString = "PushAlarm";
    private const string SmsAlarmString = "SmsAlarm";
    private const string GraphicQualityString = "GraphicQuality";
    private const string ResolutionString = "Resolution";
    private const string FrameRateString = "FrameRate";
    private const string EnableBloomString = "EnableBloom";
    private const string EnableVibrateString = "EnableVibrate";
    private const string AgreeTermString = "AgreeTerm";
    private const string ServiceTransferAgreeTermString = "ServiceTransferAgreeTerm";
    /// <summary>
    /// Written as InvisibleEquip_{classIndex}={bits}.
    /// </summary>
    private const string InvisibleEquipString = "InvisibleEquip_";

    /// <summary>
    /// The initializers are the defaults. They stay in force when the file is missing, and for any
    /// key the file lacks or fails to parse.
    /// </summary>
    private static float m_bgmVolume = 1f;
    private static float m_sfxVolume = 1f;
    /// <summary>
    /// Stored as the byte of an AlarmInfo value. The setters and ReadArgument accept any byte
    /// without checking it against that enum.
    /// </summary>
    private static byte m_pushAlarm = (byte)ServerLibrary.Packets.AlarmInfo.Always_Reception;
    private static byte m_smsAlarm = (byte)ServerLibrary.Packets.AlarmInfo.Always_Reception;
    private static GraphicQualityOption m_graphicQuality = GraphicQualityOption.High;
    private static ResolutionOption m_resolution = ResolutionOption.High;
    private static FramerateOption m_frameRate = FramerateOption.High;
    private static bool m_enableBloom = true;
    private static bool m_enableVibrate = true;
    private static bool m_agreeTerm = false;
    private static bool m_serviceTransferAgreeTerm = false;
    /// <summary>
    /// A class index with no entry hides nothing. SetInvisible creates an entry on first use, and
    /// SaveData writes every entry present, even one whose bits are 0.
    /// </summary>
    private static readonly Dictionary<int, InvisibleEquip> m_invisibleEquips = new Dictionary<int, InvisibleEquip>();

    /// <summary>
    /// Set on the first ReadMaxResolution call. m_maxResolution is never read again after that, so
    /// it keeps the size the screen had before ApplyResolution changed it.
    /// </summary>
    private static bool m_maxResolutionRead = false;
    /// <summary>
    /// Stays the default Resolution, with zero width and height, until it is captured.
    /// ApplyResolution does nothing while either value is 0 or less.
    /// </summary>
    private static Resolution m_maxResolution;

    #region values
    /// <summary>
    /// The music switch, 0 (off) to 1 (on).
    /// </summary>
    public static float BgmVolume { get { return m_bgmVolume; } set { m_bgmVolume = Mathf.Clamp01(value); } }

    /// <summary>
    /// The effect sound switch, 0 (off) to 1 (on).
    /// </summary>
    public static float SfxVolume { get { return m_sfxVolume; } set { m_sfxVolume = Mathf.Clamp01(value); } }

    /// <summary>
    /// The volume the music and other sound categories play at.
    /// </summary>
    public static float BgmSoundVolume { get { return m_bgmVolume; } }

    /// <summary>
    /// The volume the effect and voice categories play at.
    /// </summary>
    public static float SfxSoundVolume { get { return m_sfxVolume; } }

    /// <summary>
    /// A ServerLibrary.Packets.AlarmInfo value.
    /// </summary>
    public static byte PushAlarm { get { return m_pushAlarm; } set { m_pushAlarm = value; } }

    /// <summary>
    /// A ServerLibrary.Packets.AlarmInfo value.
    /// </summary>
    public static byte SmsAlarm { get { return m_smsAlarm; } set { m_smsAlarm = value; } }

    /// <summary>
    /// Texture detail: High is full size, Middle half, Low a quarter. Textures already loaded keep
    /// theirs, so a change shows fully after a restart.
    /// </summary>
    public static GraphicQualityOption GraphicQuality { get { return m_graphicQuality; } set { m_graphicQuality = value; } }

    /// <summary>
    /// Setting this only stores the choice. The screen changes when ApplyResolution runs through
    /// Apply or ApplyCoroutine.
    /// </summary>
    public static ResolutionOption Resolution { get { return m_resolution; } set { m_resolution = value; } }

    /// <summary>
    /// Takes effect through ApplyFrameRate, which turns it into Application.targetFrameRate.
    /// </summary>
    public static FramerateOption FrameRate { get { return m_frameRate; } set { m_frameRate = value; } }

    /// <summary>
    /// Takes effect only when ApplyBloom runs, and only for the bloom components present at that
    /// time.
    /// </summary>
    public static bool EnableBloom { get { return m_enableBloom; } set { m_enableBloom = value; } }

    public static bool EnableVibrate { get { return m_enableVibrate; } set { m_enableVibrate = value; } }

    /// <summary>
    /// Stored and saved, false by default. Nothing in this class acts on it.
    /// </summary>
    public static bool AgreeTerm { get { return m_agreeTerm; } set { m_agreeTerm = value; } }

    public static bool ServiceTransferAgreeTerm { get { return m_serviceTransferAgreeTerm; } set { m_serviceTransferAgreeTerm = value; } }

    /// <summary>
    /// The screen's own resolution, read once before any lower Resolution option is applied.
    /// </summary>
    public static Resolution MaxResolution
    {
        // The first read captures Screen.currentResolution. Later reads return that same value
        // even if the display changes.
        get
        {
            ReadMaxResolution();
            return m_maxResolution;
        }
    }
    #endregion

    #region invisible equipment
    /// <summary>
    /// Each getter tests one InvisibleEquip bit for the class index as given. There is no range
    /// check on the index.
    /// </summary>
    public static bool GetInvisibleHelmet(int classIndex) { return GetInvisible(classIndex, InvisibleEquip.Helmet); }
    public static bool GetInvisibleCloak(int classIndex) { return GetInvisible(classIndex, InvisibleEquip.Cloak); }
    public static bool GetInvisibleCostumeWeapon(int classIndex) { return GetInvisible(classIndex, InvisibleEquip.CostumeWeapon); }
    public static bool GetInvisibleCostumeArmor(int classIndex) { return GetInvisible(classIndex, InvisibleEquip.CostumeArmor); }
    public static bool GetInvisibleCostumeUnderwear(int classIndex) { return GetInvisible(classIndex, InvisibleEquip.CostumeUnderwear); }
    public static bool GetInvisiblePet(int classIndex) { return GetInvisible(classIndex, InvisibleEquip.Pet); }

    /// <summary>
    /// Each setter sets or clears one bit for the class and leaves the other bits as they were.
    /// </summary>
    public static void SetInvisibleHelmet(int classIndex, bool invisible) { SetInvisible(classIndex, InvisibleEquip.Helmet, invisible); }
    public static void SetInvisibleCloak(int classIndex, bool invisible) { SetInvisible(classIndex, InvisibleEquip.Cloak, invisible); }
    public static void SetInvisibleCostumeWeapon(int classIndex, bool invisible) { SetInvisible(classIndex, InvisibleEquip.CostumeWeapon, invisible); }
    public static void SetInvisibleCostumeArmor(int classIndex, bool invisible) { SetInvisible(classIndex, InvisibleEquip.CostumeArmor, invisible); }
    public static void SetInvisibleCostumeUnderwear(int classIndex, bool invisible) { SetInvisible(classIndex, InvisibleEquip.CostumeUnderwear, invisible); }
    public static void SetInvisiblePet(int classIndex, bool invisible) { SetInvisible(classIndex, InvisibleEquip.Pet, invisible); }

    private static bool GetInvisible(int classIndex, InvisibleEquip equip)
    {
        InvisibleEquip bits;
        if (!m_invisibleEquips.TryGetValue(classIndex, out bits))
        {
            // A class that was never set reports every item as visible.
            return false;
        }
        // With bits 33 (Helmet and Pet), asking for Cloak gives 33 & 2 = 0, so the result is
        // false.
        return (bits & equip) != 0;
    }

    private static void SetInvisible(int classIndex, InvisibleEquip equip, bool invisible)
    {
        InvisibleEquip bits;
        // When the class has no entry, TryGetValue leaves bits at 0, so the first change starts
        // from nothing hidden.
        m_invisibleEquips.TryGetValue(classIndex, out bits);
        // Starting from 1 (Helmet), hiding Cloak gives 1 | 2 = 3. Then showing Helmet gives 3 & ~1
        // = 2.
        bits = invisible ? (bits | equip) : (bits & ~equip);
        m_invisibleEquips[classIndex] = bits;
    }
    #endregion

    #region file
    /// <summary>
    /// A missing file leaves every setting at its default; a line that can't be read is skipped.
    /// </summary>
    public static void LoadFromData()
    {
        // Captures the native resolution before anything here can shrink the screen, and does so
        // even when there is no file.
        ReadMaxResolution();

        if (!File.Exists(OptionsDataPath))
        {
            return;
        }

        try
        {
            // ReadAllLines reads the whole file before the loop starts, so a read failure reaches
            // the outer handler before any line has been applied.
            foreach (var line in File.ReadAllLines(OptionsDataPath))
            {
                // Splits on every '=', so "BgmVolume=0.5" gives two parts. A blank line gives one
                // part and a value containing '=' gives three, and both are skipped without a
                // warning.
                var args = line.Split('=');
                if (args.Length != 2)
                {
                    continue;
                }

                // A line whose value fails to parse is logged and skipped. The lines before and
                // after it still apply.
                try
                {
                    ReadArgument(args[0], args[1]);
                }
                catch (Exception)
                {
                    Debug.LogWarningFormat("Options: {0} is not read.", line);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogWarningFormat("Options: {0}", e.Message);
        }
    }

    private static void ReadArgument(string key, string value)
    {
        // Checked before the switch because these keys carry a class number: "InvisibleEquip_3"
        // gives class index 3. The ordinal comparison keeps the match independent of the device
        // culture.
        if (key.StartsWith(InvisibleEquipString, StringComparison.Ordinal))
        {
            // A non-numeric suffix such as "InvisibleEquip_x" throws here, and LoadFromData's
            // per-line handler skips the line.
            var classIndex = int.Parse(key.Substring(InvisibleEquipString.Length));
            // Any int is cast as it is, so bits outside the six members survive loading and
            // SaveData writes them back.
            m_invisibleEquips[classIndex] = (InvisibleEquip)int.Parse(value);
            return;
        }

        // Keys must match exactly, including case, so "bgmvolume" is ignored.
        switch (key)
        {
            case BgmVolumeString:
                // The invariant culture matches SaveData, so "0.5" reads back as 0.5 on a device
                // whose culture uses a decimal comma. Going through the property clamps the value,
                // so "1.5" loads as 1.
                BgmVolume = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                break;
            case SfxVolumeString:
                SfxVolume = float.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                break;
            case PushAlarmString:
                // "300" overflows a byte and throws, so the line is skipped and the earlier value
                // stays.
                m_pushAlarm = byte.Parse(value);
                break;
            case SmsAlarmString:
                m_smsAlarm = byte.Parse(value);
                break;
            case GraphicQualityString:
                // Enum.Parse reads the member name that SaveData writes, and the match is
                // case-sensitive. It also accepts a number string, even one that no member has.
                m_graphicQuality = (GraphicQualityOption)Enum.Parse(typeof(GraphicQualityOption), value);
                break;
            case ResolutionString:
                m_resolution = (ResolutionOption)Enum.Parse(typeof(ResolutionOption), value);
                break;
            case FrameRateString:
                m_frameRate = (FramerateOption)Enum.Parse(typeof(FramerateOption), value);
                break;
            case EnableBloomString:
                // bool.Parse accepts "True" and "False" in any letter case, as SaveData writes
                // them. "1" or "yes" throws and the line is skipped.
                m_enableBloom = bool.Parse(value);
                break;
            case EnableVibrateString:
                m_enableVibrate = bool.Parse(value);
                break;
            case AgreeTermString:
                m_agreeTerm = bool.Parse(value);
                break;
            case ServiceTransferAgreeTermString:
                m_serviceTransferAgreeTerm = bool.Parse(value);
                break;
            // Unknown keys are ignored.
            default:
                break;
        }
    }

    /// <summary>
    /// Rewrites the whole file from the fields, so every setting is saved each time, not only the
    /// changed ones. On failure the error is logged, the fields are left untouched, and nothing is
    /// retried.
    /// </summary>
    public static void SaveData()
    {
        try
        {
            // File.Create truncates an existing file. Disposing the writer flushes and closes the
            // underlying stream.
            using (var sw = new StreamWriter(File.Create(OptionsDataPath)))
            {
                // The invariant culture writes 0.5 as "0.5" whatever the device culture, matching
                // the parse in ReadArgument.
                sw.WriteLine("{0}={1}", BgmVolumeString, m_bgmVolume.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sw.WriteLine("{0}={1}", SfxVolumeString, m_sfxVolume.ToString(System.Globalization.CultureInfo.InvariantCulture));
                sw.WriteLine("{0}={1}", PushAlarmString, m_pushAlarm);
                sw.WriteLine("{0}={1}", SmsAlarmString, m_smsAlarm);
                // Enums are written by member name, which is what Enum.Parse reads back.
                sw.WriteLine("{0}={1}", GraphicQualityString, m_graphicQuality);
                sw.WriteLine("{0}={1}", ResolutionString, m_resolution);
                sw.WriteLine("{0}={1}", FrameRateString, m_frameRate);
                sw.WriteLine("{0}={1}", EnableBloomString, m_enableBloom);
                sw.WriteLine("{0}={1}", EnableVibrateString, m_enableVibrate);
                sw.WriteLine("{0}={1}", AgreeTermString, m_agreeTerm);
                sw.WriteLine("{0}={1}", ServiceTransferAgreeTermString, m_serviceTransferAgreeTerm);
                // Dictionary order is not fixed, but ReadArgument accepts lines in any order.
                foreach (var pair in m_invisibleEquips)
                {
                    // The prefix and the class index form the key, and the bits go out as a
                    // number, for example "InvisibleEquip_2=33".
                    sw.WriteLine("{0}{1}={2}", InvisibleEquipString, pair.Key, (int)pair.Value);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogErrorFormat("Options: not saved. {0}", e.Message);
        }
    }
    #endregion

    #region apply
    /// <summary>
    /// Puts every setting into effect at once.
    /// </summary>
    public static void Apply()
    {
        // The resolution goes first. Here the remaining steps run in the same frame, unlike
        // ApplyCoroutine.
        ApplyResolution();
        ApplyFrameRate();
        ApplyGraphicQuality();
        ApplySoundVolume();
        ApplyBloom();
    }

    /// <summary>
    /// Apply over two frames: the screen size first, the rest once the screen has changed.
    /// </summary>
    public static IEnumerator ApplyCoroutine()
    {
        // Must run as a Unity coroutine. Called as a plain method, nothing happens until the
        // enumerator is advanced.
        ApplyResolution();
        // Waits one frame so the new screen size is in place before the frame rate, textures,
        // sound and bloom are set.
        yield return null;

        ApplyFrameRate();
        ApplyGraphicQuality();
        ApplySoundVolume();
        ApplyBloom();
    }

    /// <summary>
    /// Turns the bloom effect of the cameras in the loaded scenes on or off.
    /// </summary>
    public static void ApplyBloom()
    {
        // FindObjectsOfType returns only components that exist now. Bloom components created later
        // keep their own enabled state until this runs again.
        var blooms = UnityEngine.Object.FindObjectsOfType<FactorialBloomScript>();
        for (int i = 0; i < blooms.Length; ++i)
        {
            blooms[i].enabled = m_enableBloom;
        }
    }

    private static void ApplySoundVolume()
    {
        var engine = Engine.Instance;
        if (engine == null)
        {
            // Without an engine the stored volumes are not pushed anywhere. A later Apply pushes
            // them.
            return;
        }

        ApplySoundVolume(engine.AudioController);
        ApplySoundVolume(engine.AdditionalAudioController);
    }

    private static void ApplySoundVolume(AudioController audioController)
    {
        Util.SetBgmSoundVolume(audioController, BgmSoundVolume);
        Util.SetEtcSoundVolume(audioController, BgmSoundVolume);
        Util.SetSfxSoundVolume(audioController, SfxSoundVolume);
    }

    /// <summary>
    /// High keeps the screen's own size, Middle is three quarters of it, Low half.
    /// </summary>
    private static void ApplyResolution()
    {
        // This may be the first read, in which case it captures the current resolution now.
        var max = MaxResolution;
        if (max.width <= 0 || max.height <= 0)
        {
            return;
        }

        float scale;
        switch (m_resolution)
        {
            case ResolutionOption.Middle:
                scale = 0.75f;
                break;
            case ResolutionOption.Low:
                scale = 0.5f;
                break;
            default:
                scale = 1f;
                break;
        }

        // The size is scaled from the native size, never from the current one, so repeated calls
        // do not shrink it further. 1920x1080 gives 1440x810 at Middle and 960x540 at Low, and
        // 1125 * 0.75 = 843.75 rounds to 844.
        var width = Mathf.RoundToInt(max.width * scale);
        var height = Mathf.RoundToInt(max.height * scale);
        // Skips SetResolution when the screen already has that size, which is the usual case for
        // High on an unchanged screen.
        if (Screen.width != width || Screen.height != height)
        {
            // Keeps the current full-screen state.
            Screen.SetResolution(width, height, Screen.fullScreen);
        }
    }

    /// <summary>
    /// High 60, Middle 45, Low 30 frames a second.
    /// </summary>
    private static void ApplyFrameRate()
    {
        // Any value other than Middle or Low, High included, ends at 60.
        switch (m_frameRate)
        {
            case FramerateOption.Middle:
                Application.targetFrameRate = 45;
                break;
            case FramerateOption.Low:
                Application.targetFrameRate = 30;
                break;
            default:
                Application.targetFrameRate = 60;
                break;
        }
    }

    private static void ApplyGraphicQuality()
    {
        // The enum's numeric value goes straight through as masterTextureLimit, so its numbers,
        // not its names, decide how much textures are reduced.
        QualitySettings.masterTextureLimit = (int)m_graphicQuality;
    }

    private static void ReadMaxResolution()
    {
        // Returns early after the first call, so the capture happens at most once.
        if (m_maxResolutionRead)
        {
            return;
        }
        m_maxResolutionRead = true;
        // currentResolution is the display's own resolution, not the game window's size.
        m_maxResolution = Screen.currentResolution;
    }
    #endregion
}
