/*
 * Fills one reward-list row from a RewardDesc. Each call first hides the three range badges and
 * the own-row marker, so a pooled renderer can be filled again. It then writes the range into a
 * badge or into the title, depending on the formula type and league class. It marks the row when
 * the given rank falls within Min..Max, then shows the currency amount and at most one package
 * item before repositioning the grid.
 */
using System;
using Assets.Script.Common;
using UnityEngine;

public class RewardDescRenderer : MonoBehaviour
{
    public UILabel titleLabel; 
    public UILabel descLabel1;
    public UILabel descLabel2;
    public GameObject top3Mark;
    public UILabel top3MarkLabel;
    public Color gradeTypeColor;
    public GameObject isMine;
    public UISprite icon1;
    public UITextureLoaderFromAssetBundle icon2;

    public GameObject[] gradeGameOjects;
    public UILabel[] gradeLabels;

    public UIGrid UiGrid;

    public GameObject item2Obj;
    public float uiGridIsItem2X = 306;

    public void SetData(RewardDesc info, bool rankChk = true, int myRank = 0, Action isMyChk = null)
    {
        icon1.spriteName = info.Gem == -1 ? "GoldIcon" : "GemIcon";
        top3Mark.SetActive(false);
        isMine.SetActive(false);
        // Only the first three slots are reset, so gradeGameOjects and gradeLabels are expected to
        // hold at least three entries.
        for (int i = 0; i < 3; i++)
            gradeGameOjects[i].gameObject.SetActive(false);

        if (info.Reward_Formula == RewardDescTable.RewardFormulaType.RankingNumber)
        {
            string titleString = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRankingRewardDescRange);
            // With league class 0 the badge is chosen by Max alone: Max 50 uses slot 2, Max 200
            // uses slot 1 and Max 500 uses slot 0. The title is then blanked so only the badge
            // shows the range.
            if (info.PvpLeagueClass == 0)
            {
                //101위 이하
                if (info.Max < 101)
                {
                    gradeGameOjects[2].gameObject.SetActive(true);
                    gradeLabels[2].text = string.Format(titleString, info.Min, info.Max);
                }
                else if (info.Max > 100 && info.Max < 301)
                {
                    //301위 이하..
                    gradeGameOjects[1].gameObject.SetActive(true);
                    gradeLabels[1].text = string.Format(titleString, info.Min, info.Max);
                }
                else if (info.Max > 300)
                {
                    //300위 이상
                    gradeGameOjects[0].gameObject.SetActive(true);
                    gradeLabels[0].text = string.Format(titleString, info.Min, info.Max);
                }

                titleLabel.text = string.Empty;
            }
            else
            {
                //특정등급 보상정보
                titleLabel.text = string.Format(titleString, info.Min, info.Max);
            }

            titleLabel.applyGradient = true;
            titleLabel.color = Color.white;
        }
        else if (info.Reward_Formula == RewardDescTable.RewardFormulaType.RankingGrade)
        {
            //백분율 보상정보
            string titleString = UIStringDatas.GetStringData(UIStringDatas.StringData.LeagueRankingRewardDescRatioRange);
            if (info.Min == 0)
                titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.TopRankText) + " " + info.Max + UIStringDatas.GetStringData(UIStringDatas.StringData.PercentText);
            else
                titleLabel.text = string.Format(titleString, info.Min, info.Max);

            titleLabel.applyGradient = false;
            titleLabel.color = gradeTypeColor;
        }

        // The test is inclusive on both ends. The caller passes an absolute rank or a percentage
        // to match the row's formula type, and -1 falls outside any row whose Min is 0 or above.
        if (info.Min <= myRank && myRank <= info.Max)
        {
            isMine.SetActive(rankChk);
            // The callback runs on every matching row, even when rankChk is false. This lets the
            // owning list clear its flag so later rows are passed false.
            if (isMyChk != null)
                isMyChk();
        }

        // A Gold of -1 means the amount is taken from Gem instead. "##,###" groups thousands, so
        // 1500 becomes "x1,500".
        descLabel1.text = info.Gold == -1 ? "x" + info.Gem : "x" + info.Gold.ToString("##,###");

        if (info.Count > 0)
        {
            item2Obj.SetActive(true);
            icon2.SetTextureName(PackageItemTable.Get(info.PackageItem_0).IconURL);
            descLabel2.text = "x" + PackageItemTable.Get(info.PackageItem_0).StackCount;
            // The grid is shifted to uiGridIsItem2X only when the second item is shown; the else
            // branch leaves its X position unchanged.
            UiGrid.transform.localPosition = new Vector3(uiGridIsItem2X, UiGrid.transform.localPosition.y, UiGrid.transform.localPosition.z);
        }
        else
        {
            item2Obj.SetActive(false);
        }

        UiGrid.Reposition();
    }
}
