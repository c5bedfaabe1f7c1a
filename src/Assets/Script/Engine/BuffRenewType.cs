/*
 * Five ways to renew a buff that is already present, numbered 0 to 4.
 */
using System;

namespace Assets.Script.Engine
{
	public enum BuffRenewType
	{
		Add,
		GreaterEqual,
		PlusOne,
		MinusOne,
		Half,
	}
}
