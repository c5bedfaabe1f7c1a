/// <summary>
/// Pairs a button's index with the title text that the button displays.
/// </summary>
public class ButtonRendererData
{
    //버튼의 인덱스
    public int _buttonIndex;
    //보이는 이름
    public string _titleLabel;

    public ButtonRendererData(int _index, string _title)
    {
        _buttonIndex = _index;
        _titleLabel = _title;
    }
}
