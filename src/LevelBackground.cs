/*
 * Shows a level number on a background sprite. The label gradient and sprite depend on whether the
 * level exceeds the Max_Class_Level value from FormulaTable. SetLabelFront moves this object left
 * of another label, using both labels' printed widths.
 */
using UnityEngine;
using Vector3 = UnityEngine.Vector3;
using ServerLibrary.Packets;

public class LevelBackground : MonoBehaviour
{
	[SerializeField]
	private UILabel m_levelLabel = null;

	[SerializeField]
	private UISprite m_levelBackGround = null;

	private void Awake()
	{
	}

	public void SetData(Level targetLevel)
	{
		// Set UILabel
		m_levelLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.ReadableLevel),
			targetLevel.DisplayValue);
		SetLevelLabelGradientColor(targetLevel);
		// Set UISprite
		m_levelBackGround.spriteName = SetLevelBackGroundSprite(targetLevel);
	}

	public float GetSize()
	{
		return m_levelLabel.printedSize.x;
	}

	/// <summary>
	/// Set level label front of target UILabel based on print size.
	/// </summary>
	/// <param name="useLabel"></param>
	public void SetLabelFront(UILabel useLabel)
	{
		float space = 40; // Some floating space between NameLabel
		float useLabelDiff = 0;
		// Example: a level label 60 wide gives 30 + 40 = 70, and a right-pivot name label 100 wide
		// adds 100, so this object's x becomes the name label's x minus 170. Left pivots add 0,
		// and centre or other pivots add half the name label's width.
		float levelLabelDiff = m_levelLabel.printedSize.x * 0.5f + space;
		switch (useLabel.pivot)
		{
			case UIWidget.Pivot.TopLeft:
			case UIWidget.Pivot.BottomLeft:
			case UIWidget.Pivot.Left:
				useLabelDiff = 0;
				break;
			case UIWidget.Pivot.BottomRight:
			case UIWidget.Pivot.TopRight:
			case UIWidget.Pivot.Right:
				useLabelDiff = useLabel.printedSize.x;
				break;
			default:
				useLabelDiff = useLabel.printedSize.x * 0.5f;
				break;
		}

		transform.localPosition = new Vector3(useLabel.transform.localPosition.x -
			(levelLabelDiff + useLabelDiff), transform.localPosition.y, transform.localPosition.z);
	}

	private void SetLevelLabelGradientColor(Level level)
	{
		// Only levels strictly above Max_Class_Level get the alternate gradient; a level equal to
		// the cap gets the white-topped one.
		if (level.RawValue > FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
		{
			m_levelLabel.gradientTop = new Color(1f, 0.92156863f, 0.7372549f);
			m_levelLabel.gradientBottom = new Color(0.7411765f, 0.5294118f, 0.27058825f);
		}
		else
		{
			m_levelLabel.gradientTop = Color.white;
			m_levelLabel.gradientBottom = new Color(0.7019608f, 0.7019608f, 0.7019608f);
		}
	}

	private string SetLevelBackGroundSprite(Level level)
	{
		// Uses the same threshold as the gradient, so the sprite and the colours switch together.
		if (level.RawValue > FormulaTable.Get(FormulaDataTitle.Max_Class_Level).Value)
		{
			return "GurdianLevelBG";
		}
		else
		{
			return "NormalLevelBG";
		}
	}

}
