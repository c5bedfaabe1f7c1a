using UnityEngine;

namespace Assets.Script.Engine
{
	/// <summary>
	/// ロック判定と、ロック要求者の登録・解除を行います。
	/// </summary>
	public static class CameraAttachmentLockChecker
	{
		/// <summary>
		/// ロック要求者
		/// </summary>
		public static ICameraAttachmentLocker Locker = null;

		/// <summary>
		/// ロック要求者の優先度
		/// </summary>
		public static int LockedPriority = int.MinValue;

		/// <summary>
		/// ロック要求中かどうか
		/// </summary>
		/// <param name="locker">判定対象</param>
		/// <returns>ロック要求者 == 判定対象：true / ロック要求者 != 判定対象:false</returns>
		public static bool IsLocker(ICameraAttachmentLocker locker)
		{
			// A null argument never counts as the locker, even when no locker is set.
			return Locker != null && object.ReferenceEquals(Locker, locker);
		}


		/// <summary>
		/// ロック要求者の登録
		/// 被占有状態から、本メソッドで、占有状態に移行する
		/// </summary>
		/// <param name="locker">新規登録者</param>
		/// <param name="priority">新規登録者の占有優先度(高い方の値が、優先される)</param>
		public static void SetLocker(ICameraAttachmentLocker locker, int priority)
		{
			// Overwrites the current locker with no priority comparison. Callers must check
			// LockedPriority themselves.
			Locker = locker;
			LockedPriority = priority;
		}

		/// <summary>
		/// ロック要求者の登録解除
		/// 占有状態から、本メソッドで、被占有状態に移行する
		/// </summary>
		public static void ReleaseLocker()
		{
			Locker = null;
			// The minimum value lets any later priority outrank the empty state.
			LockedPriority = int.MinValue;
		}
	}
}
