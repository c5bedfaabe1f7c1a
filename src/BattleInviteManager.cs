/*
 * Declares BattleInviteManager as an empty class with no members.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;

public class BattleInviteManager
{
}
