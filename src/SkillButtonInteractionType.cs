/*
 * Names the three skill-button input kinds: press, release and double click.
 */
using Assets.Script;
using Assets.Script.Common;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;

public enum SkillButtonInteractionType
{
	Press,
	Release,
	DoubleClick
}
