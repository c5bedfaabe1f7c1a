/*
 * Item prefix kinds: a dynamic prefix and its elite form.
 */
namespace Assets.Script.Common
{
	public enum ItemPrefixType
	{
		Dynamic = 0,
        Elite_Dynamic = 1,
	}
}
