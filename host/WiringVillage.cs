// The wiring the camp and the village need of the prefabs (see Wiring.cs).
namespace GameHost
{
    public static partial class Wiring
    {
        // An uncreated character (in the camp, at character select) wears its class's best parts. There is no art, so
        // they are the naked parts (-1, which EquipmentScript shows as nothing), which the parts table holds with no
        // prefab; a blank best part (0) is in no table and the camp's InitInherit threw before it connects to the
        // village server.
        static readonly bool s_bestParts = For("DataManager", dataManager =>
        {
            foreach (BestPartsInfos best in SceneKit.Get<BestPartsInfos[]>(dataManager, "m_bestPartsInfos"))
                best.BestHead = best.BestArmor = best.BestGlove = best.BestBoots = best.BestWeapon = best.BestCloak = -1;
            SceneKit.Get<PartsTable>(dataManager, "m_partsTable").m_parts = new[] { new PartsInfo { Name = "Naked", m_id = -1 } };
        });
    }
}
