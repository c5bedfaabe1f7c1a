/*
 * Audio category name strings, grouped by leading "1" or "2" prefixes. Being const, they are
 * compiled into each caller, so a change needs callers rebuilt.
 */
using UnityEngine;

public static class AudioDefine
{
    public const string MusicCategory     = "1_MUSIC";
    public const string EtcCategory = "1.ETC";
    public const string SfxCategory = "1_SFX";
    public const string VoiceCategory     = "1_VOICE";
    public const string CharacterCategory = "2_CHARACTER";
    public const string ImpactCategory    = "2_IMPACT";
}
