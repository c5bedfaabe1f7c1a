/*
 * Automatic play modes: none, repeat the current level, or advance to the next.
 */
using UnityEngine;

public enum AutoGameMode
{
	None,
	RepeatCurrentLevel,
	ProcessNextLevel,
}
