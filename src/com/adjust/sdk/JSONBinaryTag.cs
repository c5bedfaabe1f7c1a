/*
 * JSON binary node tags from Array 1 to FloatValue 7; 0 is unnamed.
 */
using System;

namespace com.adjust.sdk
{
	public enum JSONBinaryTag
	{
		Array = 1,
		Class,
		Value,
		IntValue,
		DoubleValue,
		BoolValue,
		FloatValue
	}
}
