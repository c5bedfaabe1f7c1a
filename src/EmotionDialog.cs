/*
 * Shows a row of emote buttons near a screen point and plays the chosen emote on the local player
 * before fading out.
 */
using UnityEngine;

using Assets.Script.Engine;

public class EmotionDialog : DialogComponent
{
	public UIButton m_hellotButton;
	public UIButton m_clappingButton;
	public UIButton m_smileButton;
	public UIButton m_modalButton;

	public GameObject m_buttonsContainer;


	public void SetData(int xPos, int yPos)
	{
		Reposition(xPos, yPos);
	}

	public void OnButtonClick(GameObject target) {
		if ( target == m_hellotButton.gameObject ) {
			Engine.Instance.Player.Activicon(ActiviconState.nonbattle_hello);
		}
		else if ( target == m_clappingButton.gameObject ) {
			Engine.Instance.Player.Activicon(ActiviconState.nonbattle_applause);
		}
		else if ( target == m_smileButton.gameObject ) {
			Engine.Instance.Player.Activicon(ActiviconState.nonbattle_smile);
		}

		// Every click ends here, so the modal button closes the dialog without playing an emote.
		fadeOutEffect(0f);
	}

	void Reposition(int xPos, int yPos)
	{
		// The buttons sit 100 screen pixels right of the given point, converted to UI space.
		Vector3 uiPos = Engine.Instance.GetScreenToUIPosition(xPos + 100, yPos);
		m_buttonsContainer.transform.localPosition	=	uiPos;
	}
}
