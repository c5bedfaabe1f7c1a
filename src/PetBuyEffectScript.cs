/*
 * Plays a pet purchase card animation with a sound, then calls back once the animator's state has
 * run for its length.
 */
using UnityEngine;
using System.Collections;
using ServerLibrary.Packets;
using Assets.Script.Engine;

public class PetBuyEffectScript : MonoBehaviour
{
    const int LAYER_INDEX = 0;
    const string ANIMATOR_PLAY_STATE = "Entry";

    [SerializeField]
    Animator m_animator = null;
    [SerializeField]
    UITextureLoaderFromAssetBundle m_icon = null;

	/// <summary>
	/// The callback is reached only through the coroutine, so it needs an assigned animator. The
	/// sound and card image are set either way, and the image here is always grade B.
	/// </summary>
	public void Play(InventoryItem item, System.Action callBack)
	{
        if (m_animator != null)
        {
            m_animator.Play(ANIMATOR_PLAY_STATE);
            StartCoroutine(OnChecker(callBack));
        }

        AudioController.Play("UI_consolidation");
        SetCardImage(GradeType.B);
	}

    IEnumerator OnChecker(System.Action callBack)
    {
        // Waits one frame so that the state info reflects the state just played rather than the
        // previous one.
        yield return null;

        AnimatorStateInfo stateInfo = m_animator.GetCurrentAnimatorStateInfo(LAYER_INDEX);
        // Waits for the length of that state, read once and not checked again.
        yield return new WaitForSeconds(stateInfo.length);
        if (callBack != null)
        {
            callBack();
        }
    }

    /// <summary>
    /// SS and all SSS grades share one texture. Grades not listed leave the texture unchanged.
    /// </summary>
    void SetCardImage(GradeType type)
    {
        if (type == GradeType.D)
        {
            m_icon.SetTextureName("shop_pet_d_1");
        }
        else if (type == GradeType.C)
        {
            m_icon.SetTextureName("shop_pet_c_1");
        }
        else if (type == GradeType.B)
        {
            m_icon.SetTextureName("shop_pet_b_1");
        }
        else if (type == GradeType.A)
        {
            m_icon.SetTextureName("shop_pet_a_1");
        }
        else if (type == GradeType.S)
        {
            m_icon.SetTextureName("shop_pet_s_1");
        }
        else if (type == GradeType.SS)
        {
            m_icon.SetTextureName("shop_pet_ss_1");
        }
        else if (type == GradeType.SSS)
        {
            m_icon.SetTextureName("shop_pet_ss_1");
        }
        else if (type == GradeType.SSS_2)
        {
            m_icon.SetTextureName("shop_pet_ss_1");
        }
        else if (type == GradeType.SSS_3)
        {
            m_icon.SetTextureName("shop_pet_ss_1");
        }
	}
}
