public enum WeaponBoneType
{
    /// <summary>
    /// The two attachment bones are 0 and 1 by position; the other kinds follow them.
    /// </summary>
    WeaponBone1, WeaponBone2,
    None,
    Main,
    Back,
    Weapon1Trail,
    Weapon1 = WeaponBone1,
}
