/*
 * Shared compile-time constants: class count, shader names, camera target names, scale divisors, a
 * memory threshold and seconds per minute. Const values are copied into callers when they compile.
 */
using System;

public static class GlobalDefine
{
    public const int PlayerClassCount = 3;

    public const string ObjectCutoffNoBranchShaderName = "RPG/Object/Object cutoff no branch(Transparent)";
    public const string ObjectGrassNoBranchShaderName = "RPG/Object/Object Grass no branch(Transparent)";
    public const string ObjectSignalCutoffShaderName = "RPG/Object/Object Signal cutoff(Transparent)";
    public const string SeeThroughShaderName = "RPG/Object/See though Object";
    public const string CreatureFlexibleShaderName = "RPG/Creature/Creature Flexible";
    public const string CreatureFlexible2ShaderName = "RPG/Creature/Creature Flexible2";
    public const string SeeThroughCreatureFlexible2ShaderName = "RPG/Creature/Creature Flexible2 Seethrough";
    public const string CreatureFlexibleDiffuseControlShaderName = "RPG/Creature/Creature Flexible Diffuse Control";
    public const string CreatureFlexible2DiffuseControlShaderName = "RPG/Creature/Creature Flexible2 Diffuse Control";
    public const string CreatureFlexibleNoDiffuseShaderName = "RPG/Creature/Creature Flexible No Diffuse";

    public const string BottomCameraTarget = "__BOTTOM__";
    public const string RootCameraTarget = "__ROOT__";

    /// <summary>
    /// Divisors for scaled integers: 2500 divided by PerTenThousand as a float gives 0.25, and so
    /// does 25 divided by Percent.
    /// </summary>
    public const int PerTenThousand = 10000;
    public const int Percent = 100;

    public const int LowMemoryThreshold = 1300;

    /// <summary>
    /// In integer division, 150 seconds divided by 60 gives 2 whole minutes.
    /// </summary>
    public const int TIME_SECONDS_MINUTE = 60;
}
