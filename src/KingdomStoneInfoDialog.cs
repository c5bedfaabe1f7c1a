/*
 * Shows a kingdom stone table entry, with its option described and valued at level 1 and a tip
 * naming the stone. SetData stores the move callback and hides the move button in the combat HUD.
 * OnButtonClick runs the callback only for that button, then closes the dialog.
 */
using UnityEngine;
using Engine = Assets.Script.Engine;
using Assets.Script;

public class KingdomStoneInfoDialog : DialogComponent
{
    public UITextureLoaderFromAssetBundle m_uiTexture;
    public UILabel m_titleLabel;
    public UILabel m_kingdomStoneNameLabel;
    public UILabel m_kingdomStoneValueLabel;
    public UILabel m_buttonLabel;

    public UILabel m_tipLabel;
    public UIButton m_moveToKingdomStone;

    public System.Action MoveKingdomStoneCreateWindow = null;

    public void SetData(KingdomStoneTableInfo info, System.Action moveKingdom)
    {
        // The option shown is the one for item level 1, and its description and value are also
        // read at level 1.
        Assets.Script.Engine.Option.OptionTableID optionTableId = info.GetOption(new ServerLibrary.Packets.ItemLevel(1));
        m_uiTexture.SetTextureName(info.IconURL);
        m_kingdomStoneNameLabel.text = info.Name;
        m_kingdomStoneValueLabel.text = Assets.Script.Engine.Option.OptionTable.GetInfo(optionTableId).GetDesc(1, false) + " " + Assets.Script.Engine.Option.OptionTable.GetInfo(optionTableId).GetValue(1, false);
        MoveKingdomStoneCreateWindow = moveKingdom;
        m_tipLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.InventoryKingdomStoneInfoTip, info.Name);

        if (Engine.Engine.Instance.UIContainer.HudScene is CombatHUDScene)
        {
            m_moveToKingdomStone.gameObject.SetActive(false);
        }
    }

    public void OnButtonClick(GameObject target)
    {
        if (target == m_moveToKingdomStone.gameObject)
        {
            if(MoveKingdomStoneCreateWindow != null)
            {
                MoveKingdomStoneCreateWindow();
            }
        }

        // This is reached for every click target, so any button closes the dialog.
        fadeOutEffect();
    }
}
