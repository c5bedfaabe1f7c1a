using UnityEngine;

public class GuildWarFareInfoDialog : DialogComponent
{
}
