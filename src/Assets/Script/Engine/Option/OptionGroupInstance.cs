/*
 * Keeps the option instances applied to one creature, each stored under a fresh Handle. Add builds
 * an instance and returns an OptionHandle whose Dispose disposes the instance and removes it from
 * this group. Start, End and HideEffect forward to every instance. Hit and deal mask levels are
 * derived from the instances and cached; the cache is rebuilt only after an Add or a Dispose marks
 * it dirty.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Script.Engine.Option
{
	class OptionGroupInstance
	{
		class OptionHandle : IOptionHandle
		{
			private readonly Handle m_handle;
			private readonly OptionGroupInstance m_optionGroupInstance;
			private readonly OptionInstance m_instance;
			private bool m_disposed = false;
			
			public OptionHandle( Handle handle, OptionGroupInstance optionGroupInstance, OptionInstance instance )
			{
				m_handle = handle;
				m_optionGroupInstance = optionGroupInstance;
				m_instance = instance;
			}

			// ~OptionHandle()를 호출 하지 않으려면 아래처럼 GC.SuppressFinalize를 추가한다.
			// GC.SuppressFinalize : https://msdn.microsoft.com/ko-kr/library/h63865cs.aspx
			// Dispose pattern : https://msdn.microsoft.com/ko-kr/library/System.IDisposable.aspx
			// Finalize and Dispose : https://msdn.microsoft.com/en-us/library/ff361574
			public void Dispose()
			{
				// Marked disposed before any work, so a second Dispose returns at once instead of
				// disposing or removing twice.
				if( m_disposed )
					return;
				m_disposed = true;

				System.GC.SuppressFinalize( this );

				m_instance.Dispose();
				m_optionGroupInstance.m_optionInstances.Remove(m_handle);
				// Removal changes the mask set, so the next Start/EndHitAndDealMasks rebuilds it.
				m_optionGroupInstance.m_maskIsDirty = true;
			}
		}

		private readonly Dictionary<Handle, OptionInstance> m_optionInstances = new Dictionary<Handle, OptionInstance>();
		private readonly CreatureScript m_creature;
		private bool m_maskIsDirty = false;
		private AttackTable.Mask[] m_maxLevelHitMasks = new AttackTable.Mask[0];		// 캐리커쳐가 이 옵션그룹으로부터 얻을 수 있는 maxlevel일 때의 hitmasks
		private AttackTable.Mask[] m_maxLevelDealMasks = new AttackTable.Mask[0];		// 캐리커쳐가 이 옵션그룹으로부터 얻을 수 있는 maxlevel일 때의 dealmasks
		
		public OptionGroupInstance( CreatureScript creature )
		{
			m_creature = creature;
		}

		public void Start()
		{
			foreach (OptionInstance instance in m_optionInstances.Values)
			{
				instance.Start();
			}
		}

		public void End()
		{
			foreach (OptionInstance instance in m_optionInstances.Values)
			{
                instance.End();
			}
		}

		public void StartHitAndDealMasks()
		{
			// Rebuilds first so the levels applied come from the current option set; when nothing
			// changed, the cached arrays are reused.
			RefreshHitAndDealMasks();
			
			for( int i = 0; i < m_maxLevelHitMasks.Length; ++i )
			{
				AttackTable.Mask mask = m_maxLevelHitMasks[i];
				m_creature.HitMaskCondition.ChangeLevel( mask.Index, mask.Level );
			}

			for( int i = 0; i < m_maxLevelDealMasks.Length; ++i )
			{
				AttackTable.Mask mask = m_maxLevelDealMasks[i];
				m_creature.DealMaskCondition.ChangeLevel( mask.Index, mask.Level );
			}
		}

		/// <summary>
		/// Resets the masks as the last start applied them, also those of an option removed since,
		/// and only then rebuilds for the current option set.
		/// </summary>
		public void EndHitAndDealMasks()
		{
			for( int i = 0; i < m_maxLevelHitMasks.Length; ++i )
			{
				AttackTable.Mask mask = m_maxLevelHitMasks[i];
				m_creature.HitMaskCondition.ResetLevel(mask.Index);
			}

			for( int i = 0; i < m_maxLevelDealMasks.Length; ++i )
			{
				AttackTable.Mask mask = m_maxLevelDealMasks[i];
				m_creature.DealMaskCondition.ResetLevel(mask.Index);
			}

			RefreshHitAndDealMasks();
		}

		private void RefreshHitAndDealMasks()
		{
			if( false == m_maskIsDirty )
				return;
			
			// Every instance writes into the same two maps keyed by int, so the cached arrays hold
			// at most one mask per key.
			Dictionary<int, AttackTable.Mask> hitMasks = new Dictionary<int, AttackTable.Mask>();
			Dictionary<int, AttackTable.Mask> dealMasks = new Dictionary<int, AttackTable.Mask>();
			
			foreach( OptionInstance instance in m_optionInstances.Values )
			{
				instance.RefreshMaxLevelHitAndDealMasks( hitMasks, dealMasks );
			}
			
			m_maxLevelHitMasks = hitMasks.Values.ToArray();
			m_maxLevelDealMasks = dealMasks.Values.ToArray();
			
			m_maskIsDirty = false;
		}

		public IOptionHandle Add( OptionTableInfo info, bool startWhenCreate)
		{
			Handle handle = new Handle();

			// With startWhenCreate false, the instance is stored unstarted until the group's Start
			// runs.
			OptionInstance instance = new OptionInstance(m_creature, info);
			// ApplyWhenEquip에 의존하지 않고 옵션의 스타트 조건을 설정할 수 있다.
		    if (startWhenCreate)
		    {
		        instance.Start();
		    }

		    m_optionInstances.Add( handle, instance );
			m_maskIsDirty = true;
			// The returned handle's Dispose is the only path that removes this instance from the
			// group.
			return new OptionHandle( handle, this, instance );
		}
		
		public void HideEffect(bool hide)
		{
			// 아이템옵션이 작동하여 일어나는 이펙트들을 숨기거나 표시한다.
			foreach( OptionInstance instance in m_optionInstances.Values )
			{
				instance.HideEffect(hide);
			}
		}
	}
}
