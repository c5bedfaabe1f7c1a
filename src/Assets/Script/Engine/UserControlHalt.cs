/*
 * Keeps user control halted while any lock handle is outstanding. LockHalt registers a new Handle
 * and returns it, and UnlockHalt removes it. Halt stays true until every handle is released or
 * ForceBreakHalt drops them all.
 */
using System.Collections.Generic;

namespace Assets.Script.Engine
{
    public class UserControlHalt
    {
        private readonly Dictionary<Handle, Handle> m_lockUserControlHandles = new Dictionary<Handle, Handle>();

        public bool Halt
        {
            get { return m_lockUserControlHandles.Count > 0; }
        }
        public Handle LockHalt()
        {
            var newHandle = new Handle();
            m_lockUserControlHandles.Add(newHandle, newHandle);
            return newHandle;
        }

        public void UnlockHalt(Handle handle)
        {
            // A null handle is ignored. An unknown handle is also harmless, since Remove just
            // returns false.
            if (handle == null)
            {
                return;
            }
            m_lockUserControlHandles.Remove(handle);
        }

        public void ForceBreakHalt()
        {
            m_lockUserControlHandles.Clear();
        }
    }
}
