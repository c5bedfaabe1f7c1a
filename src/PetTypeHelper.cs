/*
 * Maps a PetType to its localized display name by looking up the UIStringDatas entry for each
 * known kind; a kind that is not listed returns an empty string without throwing.
 */
using ServerLibrary.Packets;
using Assets.Script.Common;

public static class PetTypeHelper
{
	public static string GetTypeName(PetType type)
	{
		// Each branch returns on its match, so a newly added PetType shows as empty text until it
		// gets a branch and a StringData key here.
		if ( type == PetType.Dog )
		{
			return (UIStringDatas.GetStringData(UIStringDatas.StringData.PetKindDog));
		}
		else if ( type == PetType.Cat )
		{
			return (UIStringDatas.GetStringData(UIStringDatas.StringData.PetKindCat));
		}
		else if ( type == PetType.Chick )
		{
			return (UIStringDatas.GetStringData(UIStringDatas.StringData.PetKindChick));
		}
		else if ( type == PetType.Rabbit )
		{
			return (UIStringDatas.GetStringData(UIStringDatas.StringData.PetKindRabbit));
		}
		else if ( type == PetType.Fox )
		{
			return (UIStringDatas.GetStringData(UIStringDatas.StringData.PetKindFox));
		}
		else if ( type == PetType.Groot)
		{
			return( UIStringDatas.GetStringData(UIStringDatas.StringData.PetKindGroot));
		}
		else if ( type == PetType.Jermi )
		{
			return( UIStringDatas.GetStringData(UIStringDatas.StringData.PetKindJermi));
		}
		
		else if ( type == PetType.Kalisia )
		{
			return( UIStringDatas.GetStringData(UIStringDatas.StringData.PetKindKalisia));
		}
		

		else if ( type == PetType.DevilTaur )
		{
			// From here the StringData keys use the pet name directly without the PetKind prefix,
			// so check both naming styles when adding kinds.
			return( UIStringDatas.GetStringData(UIStringDatas.StringData.DevilTaur));
		}
		else if ( type == PetType.StoneKnight )
		{
			return( UIStringDatas.GetStringData(UIStringDatas.StringData.StoneKnight));
		}
		else if ( type == PetType.Drakiru )
		{
			return( UIStringDatas.GetStringData(UIStringDatas.StringData.Drakiru));
		}
		else if ( type == PetType.Surate )
		{
			return( UIStringDatas.GetStringData(UIStringDatas.StringData.Surate));
		}
		else if ( type == PetType.Narca )
		{
			return UIStringDatas.GetStringData(UIStringDatas.StringData.Narca);
		}
		return string.Empty;
	}
}
