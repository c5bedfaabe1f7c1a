using UnityEngine;

public class GuildBattleInGameDialog : DialogComponent
{
}
