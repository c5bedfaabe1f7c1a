using System;

namespace ResourceProcessScript {
	/// <summary>
	/// 등록해야되는 하위 컴포넌트의 공통 인터페이스.
	/// </summary>
	public interface IRegisteredComponent {
		/// <summary>
		/// 해당 IRegisteredComponent의 등록될 때 기준이 될 클래스 타입을 반환합니다.
		/// </summary>
		/// <returns>
		/// 해당 IRegisteredComponent의 등록될 때 기준이 될 클래스 타입.
		/// </returns>
		Type GetRegisteredComponentBaseClassType ();
	}
}
