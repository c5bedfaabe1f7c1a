namespace Assets.Script.Common
{
    public enum OldMissionType
    {
        /// <summary>
        /// Values are explicit, 0 to 3.
        /// </summary>
        CatchMonster = 0,   //지정된 몬스터를 몇 마리 잡아라.
        PVE = 1,            //지정된 스테이지를 클리어 해라.
        PVP = 2,            //지정된 PVP 모드를 플레이 해라.
        ITEM_LEVELUP = 3,   //지정된 아이템을 강화해라.
    }
}
