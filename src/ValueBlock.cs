/*
 * Holds a fixed-point number stored as value×100 and builds its effective value from layers: an
 * original value, stacked bases of which a StackedOrder selects one, summed appends, and summed
 * percentages whose total starts at 10000. A stacked overlap, when present, replaces the whole
 * result. Every Add or Stack call stores its contribution under a new Handle and returns an
 * IAttachValueHandle whose Dispose removes it again. Dirty bits record which parts changed, so Raw
 * and BaseRaw recompute the selection and total only after a change, and each mutator must raise
 * the matching bit.
 */
using UnityEngine;
using System.Collections.Generic;
using Assets.Script.Cripto;

public class ValueBlock
{
	private const long g_IntToRaw = 100l;
	private const float g_FloatToRaw = 100.0f;
	private const float g_RawToFloat = 0.01f;

	/// <summary>
	/// Total covers changes to the original, appends and percents, while Base and Overlap mark a
	/// stack whose selection must be redone; Raw rebuilds when any of the three is set.
	/// </summary>
	[System.Flags]
	private enum DirtyBit : byte
	{
		Total = 1,
		Base = (1 << 1),
		Overlap = (1 << 2),
		All = Total | Base | Overlap
	}

	private FLSecureLong m_originalRaw;
	private FLSecureLong m_totalRaw;

	private Dictionary<Handle, int> m_manPercent;
	private Dictionary<Handle, long> m_appends;

	/// <summary>
	/// The stacks are lists rather than dictionaries because First and Last select by insertion
	/// order.
	/// </summary>
	private List<KeyValuePair<Handle, long>> m_stackedBases;
	private List<KeyValuePair<Handle, long>> m_stackedOverlaps;

	/// <summary>
	/// Minimum and Maximum select by value, First and Last by position; with bases [300, 100, 200],
	/// Maximum picks 300 and Last picks 200.
	/// </summary>
	public enum StackedOrder
	{
		Minimum,
		Maximum,
		First,
		Last,
	}
	readonly private StackedOrder m_stackedBaseOrder;
	readonly private StackedOrder m_stackedOverlapOrder;
	private FLSecureLong m_selectedStackedBase;
	private FLSecureLong m_selectedStackedOverlap;

	private DirtyBit m_dirtyFlag;

	/// <summary>
	/// Total and original both start at initValue and every bit is dirty, so the first Raw read
	/// computes everything from scratch.
	/// </summary>
	private ValueBlock(long initValue, StackedOrder stackedOrder=StackedOrder.Maximum, StackedOrder stackedOverlapOrder=StackedOrder.Last)
	{
		m_totalRaw.Value = m_originalRaw.Value = initValue;
		m_stackedBaseOrder = stackedOrder;
		m_stackedOverlapOrder = stackedOverlapOrder;
		m_dirtyFlag = DirtyBit.All;
	}
	/// <summary>
	/// The collections are created on first insertion; readers test the fields for null instead, so
	/// a block that never receives a modifier allocates none.
	/// </summary>
	private Dictionary< Handle, int > LazyManPercent
	{
		get
		{
			if( null == m_manPercent ){ m_manPercent = new Dictionary<Handle, int>(); };
			return m_manPercent;
		}
	}
	private Dictionary< Handle, long > LazyAppends
	{
		get
		{
			if( null == m_appends ){ m_appends = new Dictionary<Handle, long>(); };
			return m_appends;
		}
	}
	private List< KeyValuePair<Handle, long> > LazyStackedBases
	{
		get
		{
			if( null == m_stackedBases ){ m_stackedBases = new List<KeyValuePair<Handle, long>>(); };
			return m_stackedBases;
		}
	}
	public List< KeyValuePair<Handle, long> > LazyStackedOverlaps
	{
		get
		{
			if( null == m_stackedOverlaps ){ m_stackedOverlaps = new List<KeyValuePair<Handle, long>>(); };
			return m_stackedOverlaps;
		}
	}
	/// <summary>
	/// Create starts from 0, CreateInt(3) stores 300 and CreateFloat(1.5f) stores 150; the default
	/// orders take the largest base and the most recent overlap.
	/// </summary>
	static public ValueBlock Create( StackedOrder stackedBaseOrder=StackedOrder.Maximum, StackedOrder stackedOverlapOrder=StackedOrder.Last ){ return new ValueBlock( 0, stackedBaseOrder,stackedOverlapOrder ); }
	static public ValueBlock CreateRaw( long rawValue, StackedOrder stackedBaseOrder=StackedOrder.Maximum, StackedOrder stackedOverlapOrder=StackedOrder.Last ){ return new ValueBlock( rawValue, stackedBaseOrder, stackedOverlapOrder ); }
	static public ValueBlock CreateInt( int intValue , StackedOrder stackedBaseOrder=StackedOrder.Maximum, StackedOrder stackedOverlapOrder=StackedOrder.Last ){ return new ValueBlock( IntToRaw( intValue ), stackedBaseOrder, stackedOverlapOrder ); }
	static public ValueBlock CreateFloat( float floatValue, StackedOrder stackedBaseOrder=StackedOrder.Maximum, StackedOrder stackedOverlapOrder=StackedOrder.Last ){ return new ValueBlock( FloatToRaw( floatValue ), stackedBaseOrder, stackedOverlapOrder ); }

	/// <summary>
	/// Drops every modifier but keeps the original; handles issued earlier can still be disposed,
	/// and their removal then finds nothing.
	/// </summary>
	public void Clear()
	{
		if( m_manPercent != null ){ m_manPercent.Clear();}
		if( m_appends != null ){ m_appends.Clear(); }
		if( m_stackedBases != null ){ m_stackedBases.Clear(); }
		if( m_stackedOverlaps != null ){ m_stackedOverlaps.Clear(); }
		m_dirtyFlag = DirtyBit.All;
	}

	private bool IsDirty( DirtyBit bit )
	{
		return ( 0 != (m_dirtyFlag & bit) );
	}
	private void DirtyOff( DirtyBit bit )
	{
		m_dirtyFlag &= ~bit;
	}

	/// <summary>
	/// Rounds up after scaling: 1.234f becomes 123.4 and then 124, while -1.234f becomes -123.
	/// </summary>
	static public long FloatToRaw( float f )
	{
		return Mathf.CeilToInt( f * g_FloatToRaw );
	}
	static public float RawToFloat( long v )
	{
		return v * g_RawToFloat;
	}
	static public long IntToRaw( int i )
	{
		return (long)i * g_IntToRaw;
	}
	/// <summary>
	/// Integer division truncates toward zero, so 199 gives 1 and -199 gives -1.
	/// </summary>
	static public int RawToInt( long v )
	{
		return (int)(v/g_IntToRaw);
	}

	public void TryChangeOriginalInt( int intValue )
	{
		long raw = ValueBlock.IntToRaw( intValue );
		this.TryChangeOriginal( raw );
	}
	public void TryChangeOriginalFloat( float floatValue )
	{
		long raw = ValueBlock.FloatToRaw( floatValue );
		this.TryChangeOriginal( raw );
	}
	public void TryChangeOriginal( long rawValue )
	{
		// An unchanged value returns early, so the cached total is not marked dirty.
		if( m_originalRaw.Value.Equals( rawValue ) ){ return; }
		m_originalRaw.Value = rawValue;
		m_dirtyFlag |= DirtyBit.Total;
	}

	/// <summary>小数扱いのデータを返す</summary>
	public long OriginalRaw { get { return m_originalRaw.Value; } }
	/// <summary>整数扱いのデータを返す<</summary>
	public int OriginalInt { get { return ValueBlock.RawToInt( m_originalRaw.Value ); } }
	/// <summary>Float扱いのデータを返す</summary>
	public float OriginalFloat { get { return ValueBlock.RawToFloat( m_originalRaw.Value ); } }

	/// <summary>小数扱いのデータを返す</summary>
	public long BaseRaw
	{
		get
		{
			// The refresh runs first so the selection matches the current stack; with no stacked
			// entries the original is returned, ignoring the 0 that RefreshStacked leaves in the
			// selection.
			this.RefreshSelectedBase();
			if( m_stackedBases == null || m_stackedBases.Count == 0 ){
				return m_originalRaw.Value;
			}
			return m_selectedStackedBase.Value;
		}
	}
	/// <summary>整数扱いのデータを返す<</summary>
	public int BaseInt {		get{ return ValueBlock.RawToInt( BaseRaw ); } }
	/// <summary>Float扱いのデータを返す</summary>
	public float BaseFloat {	get{ return ValueBlock.RawToFloat( BaseRaw ); } }

	/// <summary>小数扱いのデータを返す</summary>
	public long Raw
	{
		get
		{
			// Any dirty bit triggers a rebuild, and both stack selections are refreshed first. An
			// existing overlap becomes the whole result; otherwise base plus appends is passed,
			// together with the percent total, to CommonMath.ManPercentValue.
			if( this.IsDirty(DirtyBit.All) )
			{
				this.RefreshOverlapBase();
				this.RefreshSelectedBase();
				if( null != m_stackedOverlaps && 0 != m_stackedOverlaps.Count ){
					m_totalRaw = m_selectedStackedOverlap;
				}
				else
				{
					m_totalRaw.Value = BaseRaw + TotalAppend;
					m_totalRaw.Value = CommonMath.ManPercentValue( m_totalRaw.Value, TotalManPercent );
				}
				// All bits are cleared together because every part has just been recomputed.
				DirtyOff( DirtyBit.All );
			}
			return m_totalRaw.Value;
		}
	}
	/// <summary>整数扱いのデータを返す<</summary>
	public int Int {		get{ return ValueBlock.RawToInt( Raw ); } }
	/// <summary>Float扱いのデータを返す</summary>
	public float Float {	get{ return ValueBlock.RawToFloat( Raw ); } }

	/// <summary>マイナス値も含めた総追加分の情報です.</summary>
	public long TotalAppend
	{
		get
		{
			// With no appends ever added the sum is 0.
			long append = 0;
			if( null == m_appends ){ return append; }
			foreach( var item in m_appends ){ append += item.Value; }
			return append;
		}
	}
	/// <summary>マイナス値も含めた総追加分の情報です.</summary>
	public float AppendFloat{ get{ return ValueBlock.RawToFloat( TotalAppend ); } }
	/// <summary>マイナス値も含めた総追加分の情報です.</summary>
	public int AppendInt{ get{ return ValueBlock.RawToInt( TotalAppend ); } }
	/// <summary>マイナス値も含めた総追加分の情報です.</summary>
	public long AppendRaw{ get{ return TotalAppend; } }

	/// <summary>マイナス値も含めた乗算情報です.</summary>
	public long TotalManPercent
	{
		get
		{
			// Each entry shifts the 10000 start: AddIntPercent(5) stores 500 and
			// AddFloatPercent(0.25f) stores 25, so together they give 10525.
			long percent = 10000;
			if( null == m_manPercent ){ return percent; }
			foreach( var item in m_manPercent ){ percent += item.Value; }
			return percent;
		}
	}
	/// <summary>マイナス値も含めた乗算情報です.</summary>
	public float PercentFloat{ get{ return ValueBlock.RawToFloat( TotalManPercent ); } }
	/// <summary>マイナス値も含めた乗算情報です.</summary>
	public int PercentInt{ get{ return ValueBlock.RawToInt( TotalManPercent ); } }
	/// <summary>マイナス値も含めた乗算情報です.</summary>
	public long PercentRaw{ get{ return TotalManPercent; } }

	/// <summary>対象とbase割合を計算し、まんパー値を返します</summary>
	public long RateLong( long other ){ return CommonMath.ManPercentValue( other, Raw ); }
	/// <summary>対象とbase割合を計算し、まんパー値を返します</summary>
	public int RateInt( int other ){ return CommonMath.ManPercentValue( other, Raw ); }
	/// <summary>対象とbase割合を計算し、小数点以下付きまんパー値を返します</summary>
	public float RateFloat( float other ){ return CommonMath.ManPercentValue( other, (float)Raw ); }
	/// <summary>対象とbase割合を計算し、まんパー値を返します</summary>
	public int RateInt( ValueBlock other ){ return RawToInt( CommonMath.ManPercentValue( other.Raw, Raw ) ); }
	/// <summary>対象とbase割合を計算し、小数点以下付きまんパー値を返します</summary>
	public float RateFloat( ValueBlock other ){ return RawToFloat( CommonMath.ManPercentValue( other.Raw, Raw ) ); }
	/// <summary>対象とbase割合を計算し、足して、まんパー値を返します</summary>
	public int AddedRateInt( ValueBlock other ){ return RawToInt( other.Raw + CommonMath.ManPercentValue( other.Raw, Raw ) ); }
	/// <summary>対象とbase割合を計算し、足して、まんパー値を返します</summary>
	public float AddedRateFloat( ValueBlock other ){ return RawToFloat( other.Raw + CommonMath.ManPercentValue( other.Raw, Raw ) ); }

	/// <summary>
	/// Truncates toward zero, so 1299 prints "12" and -1299 prints "-12".
	/// </summary>
	static public string ToIntString( long val )
	{
		return (val/g_IntToRaw).ToString();
	}

	static public string ToFloatString( long val )
	{
		// For negatives, quotient and remainder are both negative, so the remainder is printed
		// as its magnitude and the sign is kept on the whole part.
		var q = val / g_IntToRaw;
		var m = val % g_IntToRaw;

		// A whole number prints with no fraction, so 1200 gives "12". Otherwise 1205 gives
		// "12.05", 1250 gives "12.5" with the trailing zero dropped, and -5 gives "-0.05" through
		// the "-0" head.
		if( m == 0 ){ return q.ToString(); }
		var head = ( val < 0 && q == 0 ) ? "-0" : q.ToString();
		m = System.Math.Abs( m );

		// 端数は小数第二位までのみ出力
		var dec1 = m % 10;
		// dec2 holds the tenths digit and dec1 the hundredths digit, in the reverse of their
		// printed order.
		var dec2 = m / 10;

		if( dec1 == 0 ){ return string.Format( "{0}.{1}",head, dec2 ); }
		return string.Format( "{0}.{1}{2}",head, dec2, dec1 );
	}

	/// <summary>
	/// addRaw is added in raw units before formatting, so passing 50 shows the value plus 0.5.
	/// </summary>
	public string OriginalIntString( long addRaw=0 ){ return ToIntString( OriginalRaw +addRaw ); }
	public string OriginalFloatString( long addRaw=0 ){ return ToFloatString( OriginalRaw + addRaw ); }
	public string BaseIntString( long addRaw=0 ){ return ToIntString( BaseRaw+addRaw ); }
	public string BaseFloatString( long addRaw=0 ){ return ToFloatString( BaseRaw + addRaw ); }
	public string IntString(  long addRaw=0 ){ return ToIntString( Raw+addRaw ); }
	public string FloatString( long addRaw=0 ){ return ToFloatString( Raw + addRaw ); }

	public string OneToPercentString( long addRaw=0 )
	{
		// Scaling Raw by 100 shows a fraction as a percentage: a Raw of 25, meaning 0.25, prints
		// as "25".
		return ToFloatString( Raw * g_IntToRaw + addRaw );
	}

	/// <summary>
	/// Recomputes one stack's selection only while its bit is set, and clears the bit afterwards. A
	/// null list leaves the bit set, and an empty list sets the selection to 0 and also returns
	/// before clearing it.
	/// </summary>
	private void RefreshStacked( List<KeyValuePair<Handle, long>> stacked, ref FLSecureLong selectedStacked, StackedOrder stackedOrder, DirtyBit dirtyBit )
	{
		if( null == stacked ){ return; }
		if( ! this.IsDirty( dirtyBit ) ){ return;}

		selectedStacked.Value = 0;//初期化
		if( 0 == stacked.Count ){ return; }

		switch( stackedOrder )
		{
			case StackedOrder.First:
				selectedStacked.Value = stacked[0].Value;
				break;
			case StackedOrder.Last:
				selectedStacked.Value = stacked[stacked.Count-1].Value;
				break;
			case StackedOrder.Maximum:
				selectedStacked.Value = stacked[0].Value;
				for( int i = 1; i < stacked.Count; ++i ){ selectedStacked.Value = (long)Mathf.Max( selectedStacked.Value, stacked[i].Value ); }
				break;
			case StackedOrder.Minimum:
				selectedStacked.Value = stacked[0].Value;
				for( int i = 1; i < stacked.Count; ++i ){ selectedStacked.Value = (long)Mathf.Min( selectedStacked.Value, stacked[i].Value ); }
				break;
		}
		DirtyOff( dirtyBit );
	}
	private void RefreshSelectedBase()
	{
		this.RefreshStacked( m_stackedBases, ref m_selectedStackedBase, m_stackedBaseOrder, DirtyBit.Base );
	}
	private void RefreshOverlapBase()
	{
		this.RefreshStacked( m_stackedOverlaps, ref m_selectedStackedOverlap, m_stackedOverlapOrder, DirtyBit.Overlap );
	}

	/// <summary>
	/// Disposal token returned by every Add and Stack call; it removes only the entry it was
	/// created for, and m_disposed makes a second Dispose do nothing.
	/// </summary>
	private class AttachValueHandle : IAttachValueHandle
	{
		private readonly Handle m_handle;
		private readonly ValueBlock m_valueBlock;
		private readonly AddType m_addType;
		private bool m_disposed;

		public AttachValueHandle( Handle handle, ValueBlock valueBlock, AddType addType )
		{
			m_handle = handle;
			m_valueBlock = valueBlock;
			m_addType = addType;
		}
		public void Dispose()
		{
			if( m_disposed ){ return; }
			m_disposed = true;
			switch (m_addType)
			{
				case AddType.Append	: m_valueBlock.RemoveAppend( m_handle ); return;
				case AddType.Percent	: m_valueBlock.RemovePercent( m_handle ); return;
				case AddType.Base	: m_valueBlock.RemoveBase( m_handle ); return;
				// Overlap is reached through default.
				default				: m_valueBlock.RemoveOverlap( m_handle ); return;
			}
		}

		public enum AddType
		{
			Append,
			Percent,
			Base,
			Overlap,
		}
	}
	/// <summary>
	/// Each call adds a separate entry under a new Handle, and raising Total makes the next Raw
	/// read include it.
	/// </summary>
	public IAttachValueHandle AddManPercent( int manPercent )
	{
		var handle = new Handle();
		LazyManPercent.Add( handle, manPercent );
		m_dirtyFlag |= DirtyBit.Total;
		return new AttachValueHandle( handle, this, AttachValueHandle.AddType.Percent );
	}
	public IAttachValueHandle AddFloatPercent( float floatPercent ){ return AddManPercent( (int)FloatToRaw( floatPercent) ); }
	/// <summary>
	/// AddIntPercent(5) stores 500, and AddFloatPercent(5f) stores 500 as well.
	/// </summary>
	public IAttachValueHandle AddIntPercent( int intPercent ){ return AddManPercent( (int)IntToRaw( intPercent) ); }

	public IAttachValueHandle AddRawAppend( long rawAppend )
	{
		var handle = new Handle();
		LazyAppends.Add( handle, rawAppend );
		m_dirtyFlag |= DirtyBit.Total;
		return new AttachValueHandle( handle, this, AttachValueHandle.AddType.Append );
	}
	public IAttachValueHandle AddFloatAppend ( float floatAppend )	{ return AddRawAppend( FloatToRaw ( floatAppend )); }
	public IAttachValueHandle AddIntAppend ( int intAppend )			{ return AddRawAppend( IntToRaw ( intAppend)) ; }

	/// <summary>
	/// A selected base replaces the original in BaseRaw; appends and percents are still applied on
	/// top of it in Raw.
	/// </summary>
	public IAttachValueHandle StackRawBase( long rawBase )
	{
		var handle = new Handle();
		LazyStackedBases.Add( new KeyValuePair<Handle, long>( handle, rawBase ) );
		// Total is raised too, since reading BaseRaw clears the Base bit before Raw checks it.
		m_dirtyFlag |= DirtyBit.Base | DirtyBit.Total;
		return new AttachValueHandle( handle, this, AttachValueHandle.AddType.Base );
	}
	public IAttachValueHandle StackFloatBase( float floatBase ){ return StackRawBase( FloatToRaw( floatBase) ); }
	public IAttachValueHandle StackIntBase( int intBase ){ return StackRawBase( IntToRaw( intBase) ); }

	/// <summary>
	/// Overlaps raise only their own bit; because Raw rebuilds on any bit, the total still updates.
	/// </summary>
	public IAttachValueHandle StackRawOverlap( long rawOverlap )
	{
		var handle = new Handle();
		LazyStackedOverlaps.Add( new KeyValuePair<Handle, long>( handle, rawOverlap ) );
		m_dirtyFlag |= DirtyBit.Overlap;
		return new AttachValueHandle( handle, this, AttachValueHandle.AddType.Overlap );
	}
	public IAttachValueHandle StackFloatOverlap( float floatOverlap ){ return StackRawOverlap( FloatToRaw( floatOverlap) ); }
	public IAttachValueHandle StackIntOverlap( int intOverlap ){ return StackRawOverlap( IntToRaw( intOverlap) ); }

	private void RemovePercent( Handle handle )
	{
		if( null == m_manPercent ){ return; }
		m_manPercent.Remove( handle );
		m_dirtyFlag |= DirtyBit.Total;
	}
	private void RemoveAppend( Handle handle )
	{
		if( null == m_appends ){ return; }
		m_appends.Remove( handle );
		m_dirtyFlag |= DirtyBit.Total;
	}
	/// <summary>
	/// Only the first entry with this handle is removed, and the bits are raised even when nothing
	/// matched.
	/// </summary>
	private void RemoveBase( Handle handle )
	{
		if( null == m_stackedBases ){ return; }
		int index = -1;
		for( int i = 0; i < m_stackedBases.Count; ++i ) { if( m_stackedBases[i].Key == handle ) { index = i; break; } }
		if( -1 != index ){ m_stackedBases.RemoveAt( index ); }
		m_dirtyFlag |= DirtyBit.Base | DirtyBit.Total;
	}
	private void RemoveOverlap( Handle handle )
	{
		if( null == m_stackedOverlaps ){ return; }
		int index = -1;
		for( int i = 0; i < m_stackedOverlaps.Count; ++i ) { if( m_stackedOverlaps[i].Key == handle ) { index = i; break; } }
		if( -1 != index ){ m_stackedOverlaps.RemoveAt( index ); }
		m_dirtyFlag |= DirtyBit.Overlap;
	}
}
