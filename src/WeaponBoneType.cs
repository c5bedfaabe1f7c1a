public enum WeaponBoneType
{
    /// <summary>
    /// Only two attachment bones exist; their values are 0 and 1 by position.
    /// </summary>
    WeaponBone1, WeaponBone2
}
