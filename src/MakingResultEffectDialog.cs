using System;

/// <summary>
/// 제작 After 이팩트
/// </summary>
public class MakingResultEffectDialog : DialogComponent
{
	/// <summary>
	/// 인벤토리 표시용 렌더러
	/// </summary>
	public InventoryRenderer m_inventoryRenderer;

	/// <summary>
	/// 끝났을때 호출할 함수
	/// </summary>
	private Action m_onFinishedEvent;

	/// <summary>
	/// Awake에서는 아무 처리도 하지 않도록 재정의
	/// </summary>
	protected override void Awake() { }

	/// <summary>
	/// Start에서는 추가 연출 보여주기
	/// </summary>
	protected override void Start()
	{
		AudioController.Play("UI_Effect_produced_magicsquare");
	}

	/// <summary>
	/// 설정하기
	/// </summary>
	/// <param name="onFinished">끝났을때 호출할 함수</param>
	public void SetData(Action onFinished)
	{
		m_onFinishedEvent = onFinished;
	}

	/// <summary>
	/// 애니메이션 재생이 끝났을 때 호출하는 함수
	/// </summary>
	public void OnFinishedEvent()
	{
		// The animation event may fire before SetData, so a missing callback is ignored.
		if(null != m_onFinishedEvent)
		{
			m_onFinishedEvent();
		}
	}

	/// <summary>
	/// 이펙트 삭제하기
	/// </summary>
	public void DestroyEffect()
	{
		// This destroys the whole effect object, not just this component.
		UnityEngine.Object.Destroy(gameObject);
	}
}
