/*
 * Tracks which skill growth locks, defined by SkillGrownLockTable, are still locked. Init must run
 * first: it rebuilds every lock in the locked state and then opens the IDs the caller supplies.
 */
using System;
using System.Collections.Generic;

using ServerLibrary.Packets;

public class SkillGrownLockManager
{
	private readonly Dictionary<SkillGrownLockID, GrownLock> m_grownLocks = new Dictionary<SkillGrownLockID, GrownLock>();

	public void Init(SkillGrownLockID[] unlockIDs)
	{
		Create();
		InitUnlock(unlockIDs);
	}
	
	private void Create()
	{
		m_grownLocks.Clear();
		SkillGrownLockTable.LockInfo[] infos = SkillGrownLockTable.GetAll();

		if (infos == null)
			return;

		foreach (var info in infos)
		{
			// Dictionary.Add throws if the table contains the same ID twice.
			m_grownLocks.Add(info.ID, new GrownLock(info));
		}
	}

	private void InitUnlock(SkillGrownLockID[] unlockIDs)
	{
		// Unknown IDs are skipped silently.
		foreach (SkillGrownLockID id in unlockIDs)
		{
			GrownLock grown;
            
            if (!m_grownLocks.TryGetValue(id, out grown))
				continue;

			grown.UnLock();
		}
	}

	public bool Locked(SkillGrownLockID id)
	{
		GrownLock info;

		// An ID that is not in the table is treated as unlocked.
		if (!m_grownLocks.TryGetValue(id, out info))
			return false;

		return info.Locked;
	}

	public bool CheckLocked(SkillGrownLockID id, int currentLevel)
	{
		GrownLock info;

		if (!m_grownLocks.TryGetValue(id, out info))
			return false;

		return info.CheckLocked(currentLevel);
	}

	public void Unlock(SkillGrownLockID id)
	{
		GrownLock info;

		if (!m_grownLocks.TryGetValue(id, out info))
			return;

		info.UnLock();
	}

	public List<GrownLock> GetByTabIndex(int tabIndex)
	{
		var results = new List<GrownLock>();

		foreach (var grownLock in m_grownLocks.Values)
		{
			if (grownLock.Info.TabIndex == tabIndex)
			{
				results.Add(grownLock);
			}
		}

		// Sorts the results by Info.Index, since the dictionary's enumeration order is not
		// guaranteed.
		results.Sort((x, y) => { return x.Info.Index.CompareTo(y.Info.Index); });
		return results;
	}

	public class GrownLock
	{
		private bool m_locked;
		private readonly SkillGrownLockTable.LockInfo m_info;

		public GrownLock(SkillGrownLockTable.LockInfo info)
		{
			m_info = info;
			m_locked = true;
		}

		public bool Locked
		{
			get { return m_locked; }
		}

		public void UnLock()
		{
			m_locked = false;
		}

		public bool CheckLocked(int level)
		{
			if (!Locked)
				return false;

			// A lock that is still in place only blocks when the level is below the requirement:
			// with a RequireLevel of 10, a level of 9 gives true and a level of 10 gives false.
			return level < Info.RequireLevel;
		}

		public SkillGrownLockTable.LockInfo Info
		{
			get { return m_info; }
		}
	}
}
