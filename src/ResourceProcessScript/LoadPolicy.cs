namespace ResourceProcessScript {
	/// <summary>
	/// 로딩 정책.
	/// </summary>
	public enum LoadPolicy {
		/// <summary>
		/// 일괄 블락킹 로딩.
		/// </summary>
		Block,
		/// <summary>
		/// 일부(Asset) 비동기 로딩.
		/// </summary>
		AsyncAsset,
		/// <summary>
		/// 전부(Bundle&amp;Asset) 비동기 로딩.
		/// </summary>
		AsyncAll,
	}
}
