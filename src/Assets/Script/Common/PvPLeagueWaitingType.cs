/*
 * PvP league wait states: None, Waiting, then Success or Fail.
 */
namespace Assets.Script.Common
{
    public enum PvPLeagueWaitingType
    {
        None,
        Waiting,
        Success,
        Fail
    }
}
