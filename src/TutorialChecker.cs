using System;
using System.Collections.Generic;

/// <summary>
/// Watches the taps of identified buttons for the tutorial on screen: a tutorial event step
/// (StartTutorialEvent) goes on when one of its buttons is tapped; otherwise a tap on a button of
/// the guide's current step moves the guide on.
/// </summary>
public class TutorialChecker
{
	private readonly TutorialGuideManager m_guideManager;
	private HashSet<int> m_eventButtonIdentifiers;
	private Action m_onEvent;

	public TutorialChecker(TutorialGuideManager guideManager)
	{
		m_guideManager = guideManager;
	}

	public void StartTutorialEvent(HashSet<int> buttonIdentifiers, Action onEvent)
	{
		m_eventButtonIdentifiers = buttonIdentifiers;
		m_onEvent = onEvent;
	}

	public void EndTutorialEvent()
	{
		m_eventButtonIdentifiers = null;
		m_onEvent = null;
	}

	public void Reset()
	{
		EndTutorialEvent();
	}

	/// <summary>
	/// A step's event fires once, for the first of its buttons tapped.
	/// </summary>
	public void OnEvent(int buttonIdentifier)
	{
		if (m_eventButtonIdentifiers != null)
		{
			if (!m_eventButtonIdentifiers.Contains(buttonIdentifier))
				return;

			Action onEvent = m_onEvent;
			EndTutorialEvent();
			if (onEvent != null)
				onEvent();
			return;
		}

		if (m_guideManager != null && m_guideManager.TutorialStarted && m_guideManager.CurrentInfo != null
			&& m_guideManager.CheckButtonIdentifier(buttonIdentifier))
		{
			m_guideManager.PlayNext();
		}
	}
}
