/*
 * Shows tinted text on a label and plays one of three fade clips on the animator, chosen by
 * animationType.
 */
using Assets.Script.Common;
using UnityEngine;

public class StageDisplayComponent : MonoBehaviour
{
    public UILabel m_displayTarget;
    public Animator m_animator;

    public void SetData(int animationType, int color = -1, string data = "")
    {
        string colorCode = "[FFFFFF]";
        string animation = string.Empty;

        // Colors 0, 1 and 2 pick a tint; any other value keeps white.
        if (color == 0)
        {
            colorCode = "[AABB00]";
        }
        else if (color == 1)
        {
            colorCode = "[4422AA]";
        }
        else if (color == 2)
        {
            colorCode = "[AA1100]";
        }

        if (animationType == 0)
        {
            animation = "fadeInAnimation";
        }

        if (animationType == 1)
        {
            animation = "fadeOutAnimation";
        }
        
        if (animationType == 2)
        {
            animation = "fadeInAnimationAndStay";
        }

        // With no color and no text the call changes nothing, not even the animation.
        if (color == -1 && data == string.Empty)
        {
            return;
        }
        
        // The trailing [-] closes the color tag, so the tint covers only this text.
        m_displayTarget.text = colorCode + data + "[-]";
        m_animator.Play(animation);
    }
}
