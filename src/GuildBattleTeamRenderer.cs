using UnityEngine;

public class GuildBattleTeamRenderer : MonoBehaviour
{
}
