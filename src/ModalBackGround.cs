using UnityEngine;

/// <summary>
/// 모달백 오브젝트
/// </summary>
public class ModalBackGround : MonoBehaviour
{
    [Header("Back")]
    public UITextureLoaderFromAssetBundle m_backGroundTexture;  /// 백그라운드 텍스쳐
    public string m_textureName;
    // Use this for initialization
    void Start()
    {
        /// 텍스쳐 설정 세팅
        m_backGroundTexture.SetTextureName(m_textureName);

    }
}
