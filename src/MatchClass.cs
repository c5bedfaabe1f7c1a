/*
 * Tests targets against a stored value, calling the optional comparer as (stored, target) or else
 * stored.Equals(target), which throws when the stored value is a null reference.
 */
using System;

public class MatchClass<T>
{
	private readonly T m_matchCase;
	private readonly Func<T, T, bool> m_overrideMatchMethod;
	
	public	MatchClass(T matchCase, Func<T, T, bool> overrideMatchMethod = null)
	{
		m_matchCase = matchCase;
		m_overrideMatchMethod = overrideMatchMethod;
	}
	
	public bool MatchMethod(T target)
	{
		
		if (m_overrideMatchMethod == null)
		{
			return m_matchCase.Equals(target);
		}
		else
		{
			return m_overrideMatchMethod(m_matchCase, target);
		}
		
	}
}
