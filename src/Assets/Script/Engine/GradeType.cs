
/*
 * Item grades from None 0 up to Mythology 14, with explicit values.
 */
namespace Assets.Script.Engine
{
	public enum GradeType
	{
		None=0,
		D=1,
		C=2,
		B=3,
		A=4,
		S=5,
		SS=6,
		SSS=7,
		SSS_2=8,
		SSS_3=9,
		X=10,
		HE=11,
		Grade_Top=12,
		XX=13,
		Mythology=14,
	}
}
