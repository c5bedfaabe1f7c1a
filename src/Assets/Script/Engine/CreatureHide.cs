/*
 * Flags for the parts of a creature to hide. Combined members OR single bits, so All is 0x3F and
 * EffectAll is 0xC.
 */
using System;

namespace Assets.Script.Engine
{
	[Flags]
	public enum CreatureHide
	{
		None       = 0x0,
		Body       = 0x1,
		Shadow     = 0x2,
		Effect     = 0x4,
		EternalEffect = 0x8,
		UI		   = 0x10,
		Pet 	   = 0x20,
		BodyAndShadow = Body | Shadow,
		All        = Body | Shadow | Effect | EternalEffect | UI | Pet,
		EffectAll = Effect | EternalEffect,
	}
}
