/*
 * Applies the bloom option when the credit scene starts and, on exit, loads the village scene or
 * the campfire map depending on the stored village state.
 */
using UnityEngine;
using Assets.Script.Engine;

public class CreditScene : MonoBehaviour
{
    public UIButton m_exitButton; //버튼

    public void Start()
    {
        Options.ApplyBloom();
    }
   

    void AlphaCheck()
    {
    }

    /// <summary>
    /// 크레딧 종료 버튼 
    /// </summary>
    public void OnClickExit()
    {
        if(LocalDataContainer.IsVillageState)
            Engine.Instance.LoadPeaceLevel("SceneVillage_R", true);
        else
            Engine.Instance.LoadPeaceLevel("Campfire_Map_R", true);
    }
}
