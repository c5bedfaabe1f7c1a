using UnityEngine;

public class GuildWarfareInGameDialog : DialogComponent
{
}
