using UnityEngine;
using System;
using ServerLibrary.Packets;
using ServerLibrary;
using Assets.Script;
using Assets.Script.Engine;

/// <summary>
/// 遠呛敬香 瑾笳. 馨炯 饭歲貉檜 CreateShopDialog(shopDialog 颯瘍殮棧) 睡攪 氈戲釭
/// 膠お抩イь(妌練徹)遺攪 陛雖堅 奩檣腌棻.
/// </summary>
public class TreasureChestTipDialog : DialogComponent
{
    /// <summary>
    /// 僥掘1.
    /// "В谪恭 祛塹蒂 瑙翩ч虳蝓翩酋. 橾奢 3和縐"
    /// 僥掘2.
    /// "蔥 詭詬雖 и廓!! 堅遴 賅詭檣擊 檜辨п 腎橫嬪~"
    /// </summary>
    public UILabel TittleLabel;
    public UILabel InfoLabel;

    /// <summary>
    /// 0.薑犒初,  1.紫瘍萄 電萄お
    /// </summary>
    public UILabel[] NameLabel;

    /// <summary>
    /// 論晦 幗紫  (. X)
    /// </summary>
    public UIButton ExitButton;

    /// <summary>
    /// 薑犒初 幗紫.
    /// </summary>
    public UIButton ConquestButton;

    /// <summary>
    /// 紫瘍萄 電萄お 幗紫.
    /// </summary>
    public UIButton ChallengeButton;


    private VillageHUDScene VillageHUD;

    public Action OutAction;

    // 蕃訣雖 薑爾陛雖堅 橈棻.
    private Action<int> m_onCreateShop;

    protected override void Start()
    {
        base.Start();

        // Labels are filled from the string table once, at start; later language changes are not
        // picked up here.
        TittleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxGetTitle);
        InfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxGetTip);

        // Index 0 is the conquest button's label and index 1 the challenge button's, so the array
        // needs at least two entries.
        NameLabel[0].text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxGetButton1);
        NameLabel[1].text = UIStringDatas.GetStringData(UIStringDatas.StringData.TreasureBoxGetButton2);

        // The village HUD may not exist; GoConquest and GoCChallenge return early when this lookup
        // finds nothing.
        VillageHUD = Engine.Instance.UIContainer.HudScene.GetComponentInChildren<VillageHUDScene>();
    }

    public void OnClickButton(GameObject target)
    {
        // 薑犒初
        if (target == ConquestButton.gameObject)
        {
            GoConquest(VillageHUD);
            fadeOutEffect(0f);
            // OutAction is invoked without a null check, so the caller must assign it before
            // either button can be pressed.
            OutAction();
            return;
        }

        // 電萄お
        if (target == ChallengeButton.gameObject)
        {
            GoCChallenge(VillageHUD);
            fadeOutEffect(0f);
            OutAction();
            return;
        }

        // X
        if (target == ExitButton.gameObject)
        {
            fadeOutEffect(0f);
        }

        // Every click, including an unmatched target, ends by fading the dialog out; the exit
        // button gets the fade twice.
        fadeOutEffect(0f);
    }

    /// <summary>
    /// 薑犒初 幗紫 爾橇 晦棟 遺翱 
    /// VillageHUDScene -> GetMissionData
    /// </summary>
    public void GoConquest(VillageHUDScene villageHUD)
    {
        if (villageHUD == null)
            return;
        // Mission id 4 is requested when the world map is showing EliteStage1, and mission id 3
        // otherwise.
        if (WorldMapCategorySelector.NowShowType.MapDisplayType == WorldMapDisplayType.EliteStage1)
        {
            villageHUD.GetMissionData(4);
        }
        else
        {
            villageHUD.GetMissionData(3);
        }
    }

    /// <summary>
    /// 紫瘍萄 電萄お 幗紫 爾橇 晦棟 遺翱
    /// VillageHUDScene -> GetMissionData
    /// </summary>
    public void GoCChallenge(VillageHUDScene villageHUD)
    {
        if (villageHUD == null)
            return;

        // m_onCreateShop is never assigned in this class, so the game-mode dialog receives
        // whatever the field holds.
        Engine.Instance.UIContainer.CreateGameModeDialog(m_onCreateShop);
    }
}
