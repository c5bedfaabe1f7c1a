using UnityEngine;
using ServerLibrary.Packets;

/// <summary>원소코어 정보 다이얼로그.</summary>
public class ElementalInfoPopUpDialog : DialogComponent
{
	/// <summary>종료버튼.</summary>
	[SerializeField] private UIButton m_closeButton;
	
	/// <summary>불 속성 원소 코어 이미지 에셋 번들 로더.</summary>
	[SerializeField] private UITextureLoaderFromAssetBundle m_fireTexture;
	/// <summary>물 속성 원소 코어 이미지 에셋 번들 로더.</summary>
	[SerializeField] private UITextureLoaderFromAssetBundle m_waterTexture;
	/// <summary>나무 속성 원소 코어 이미지 에셋 번들 로더.</summary>
	[SerializeField] private UITextureLoaderFromAssetBundle m_woodTexture;	
	
	/// <summary>불 원소 코어 이미지 이름.</summary>
	public string m_fireName = "FireElementalCore"; 
	/// <summary>물 원소 코어 이미지 이름.</summary>
	public string m_waterName = "WaterElementalCore";
	/// <summary>나무 원소 코어 이미지 이름.</summary>
	public string m_woodName = "WoodElementalCore";
	
	/// <summary>Awake 함수.</summary>
	protected override void Awake()
	{
		// Texture names are applied in Awake, so changes to the public names made after the object
		// awakens do not take effect.
		m_fireTexture.SetTextureName(m_fireName);
		m_waterTexture.SetTextureName(m_waterName);
		m_woodTexture.SetTextureName(m_woodName);
	}
	
	/// <summary>다이얼로그 정리.</summary>
	protected override void Dispose()
	{
		base.Dispose();
	}
	
	public void OpenElementalInfo()
	{
	}

	/// <summary>버튼 입력 이벤트.</summary>
	/// <param name="target">버튼 입력을 받을 대상.</param>
	public void OnButtonClick(GameObject target)
	{
		if(target == m_closeButton.gameObject)
		{
			// The close button disposes the dialog directly, with no fade or callback.
			Dispose();
		}
	}
}
