/// <summary>
/// Plain data for one menu-bar entry: icon URL, display name, enabled flag and identifier, all set
/// by the constructor.
/// </summary>
public class CommonMenuBarRendererDatas 
{
	public string IconURL;
	public string MenuName;
	public bool ButtonEnabled;
	public int ButtonIdentifier;

	public CommonMenuBarRendererDatas(string icon, string name, bool buttonEnable, int identifierNumber)
	{
		IconURL = icon;
		MenuName = name;
		ButtonEnabled = buttonEnable;
		ButtonIdentifier = identifierNumber;
	}
}
