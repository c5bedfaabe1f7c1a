/*
 * Counts independent locks: each Lock adds a fresh Handle, IsLocked holds while any remain, Unlock
 * removes one (a null or unknown handle does nothing), and ForceBreakLock drops them all.
 */
using System.Collections.Generic;

namespace Assets.Script.Engine
{
	// 여러대상으로부의 Lock과 Unlock을 처리한다.
	public class MultipleLocker
	{
		// Lock / UnLock 시 키값으로 사용한다.
		private readonly Dictionary<Handle, Handle> m_lockHandle = new Dictionary<Handle, Handle>();
		
		public bool IsLocked
		{
			get
			{
				return m_lockHandle.Count > 0;
			}
		}

		public Handle Lock()
		{
			Handle handle = new Handle();
			m_lockHandle.Add( handle, handle );
			return handle;
		}

		public void Unlock( Handle handle )
		{
		    if (handle == null)
		    {
		        return;
		    }
		    m_lockHandle.Remove( handle );
		}

		public void ForceBreakLock()
		{
			m_lockHandle.Clear();
		}
	}
}
