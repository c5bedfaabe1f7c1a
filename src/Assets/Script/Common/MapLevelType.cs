using UnityEngine;


namespace Assets.Script.Common
{
    /// <summary>
    /// 맵 난이도
    /// EasyMap : 일반모드
    /// NormalMap : 심화모드
    /// HardMap : 악몽모드
    /// </summary>
    public enum MapLevelType
    {
        /// <summary>
        /// Easy, Normal and Hard are 0, 1 and 2, the same numbers they have in MapLevel.
        /// </summary>
        Easy,
        Normal,
        Hard,
    }
}
