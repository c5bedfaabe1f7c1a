using UnityEngine;

public class GuildWarfareRankingRenderer : MonoBehaviour
{
}
