/*
 * Fills one row of a battle result list, with one SetData overload per kind of result: rank text,
 * player name, reward or contribution text, score, and a highlight for the local player. The
 * cooperative, defence and name-based overloads also set up a friend invite button.
 * SetInviteButton decides whether it is visible and whether an invite is pending, then
 * SetFriendButtonEnabled can only disable it further. Every overload stores the row index, and
 * those with a button also store the row's user ID; OnButtonClick hands both to FriendAddRequest
 * so the list's owner can send the request.
 */
using UnityEngine;
using System;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using Assets.Script.Common;

namespace Assets.Script 
{
	public class ResultCharacterInfoRenderer : MonoBehaviour
	{
		public UILabel m_rankingLabel;
		public UILabel m_nameLabel;
		public UILabel m_rewardLabel;
		public UILabel m_countLabel;
        public UILabel m_inviteButtonLabel;
        public UISprite m_rewardTypeSprite;
        public UIButton m_inviteButton;
		public GameObject m_isMyBackground;
		public Color otherNameLabelColor;
		public Color otherContributeLabelColor;
		public UILabel FirstPlayerAddRewardLabel;
		public UILabel FirstPlayerAddRewardPercentLabel;
		public GameObject m_BonusObj;

        /// <summary>
        /// Raised by OnButtonClick with the row index and user ID saved by the last SetData call;
        /// while it is null, clicks do nothing.
        /// </summary>
        public Action<int, UserID> FriendAddRequest;

        /// <summary>
        /// Set by every SetData overload and passed back through FriendAddRequest so the listener
        /// knows which row was clicked.
        /// </summary>
        private int rendererIndex;
        /// <summary>
        /// Only the multi-battle, defence and name-based overloads assign this; the other overloads
        /// leave whatever value it held before.
        /// </summary>
        private UserID m_playerUserID;

		void Start ()
		{
		}
		
        /// <summary>
        /// True only for Coop and EliteRaid; decides whether the first-place bonus may be shown.
        /// </summary>
        private bool IsPossibleCombatType(CombatType combatType)
        {
            switch (combatType)
            {
                case CombatType.Coop:
                case CombatType.EliteRaid:
                    return true;

                default:
                    break;
            }
            return false;
        }

        public void SetData(int i, ExplorationBattleRewardData data)
        {
            rendererIndex = i;
            // Ranks are shown one-based, so index 0 reads as 1 followed by the localized ranking
            // suffix.
            m_rankingLabel.text = (i + 1) + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking);
            CreatureScript creature = Engine.Engine.Instance.CreatureRepository.Get(data.NetID);
            m_nameLabel.text = creature.Name;
            // The format groups thousands, so a score of 1234567 with contribution 35 shows as
            // "1,234,567(35%)"; the trailing 0 makes a zero value print as "0" instead of nothing.
            m_countLabel.text = data.CurrentScore.ToString("##,###0") + "(" + data.CurrentContribution.ToString("##,###0") + "%)";
            m_isMyBackground.SetActive(data.IsMyself);
        }

		public void SetData(int i, MultiBattleRewardData data, long[] scoreList = null, int[] contributionLists = null)
		{
			rendererIndex = i;
            // The first-place bonus is handled only on the top row and only when its labels are
            // assigned; other rows leave m_BonusObj untouched.
            if(i == 0 && FirstPlayerAddRewardLabel != null)
            {
                bool isPossible = IsPossibleCombatType(Engine.Engine.Instance.CombatType);
                // Hidden for AI players and for combat types other than Coop and EliteRaid.
                m_BonusObj.gameObject.SetActive(isPossible && !data.IsAIPlayer);
                if(!data.IsAIPlayer)
                {
                    FirstPlayerAddRewardLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.Gold);
                    FirstPlayerAddRewardPercentLabel.text = LocalFormulaTable.Get(LocalFormulaDataTitle.RaldFirstPlayerRewardPercent).Value + "%";
                }
            }

            m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendRequestConfirm);
			m_rankingLabel.text = (i + 1) + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking);
			CreatureScript creature = Engine.Engine.Instance.CreatureRepository.Get(data.NetID);
            // Runs before SetFriendButtonEnabled, which can only switch the button off, so a
            // pending invite still leaves the button disabled.
            SetInviteButton(data.UserId, data.IsAIPlayer, data.IsMyself);
            if (!data.IsAIPlayer && !data.IsMyself)
            {
                SetFriendButtonEnabled(creature.UserID);

            }
            m_playerUserID = creature.UserID;
            m_nameLabel.text = creature.Name;
			// With no contribution list the row falls back to the damage percent from the packet,
			// clamped so that negative values show as 0%.
			if (contributionLists == null)
				m_rewardLabel.text = (data.DamagePercent > 0 ? data.DamagePercent : 0)  + "%";
			else
				m_rewardLabel.text = contributionLists[i] + "%";
			// Score text is optional: it is skipped when the prefab has no count label or when no
			// score list was passed.
			if (m_countLabel != null && scoreList != null)
				m_countLabel.text = scoreList[i] + UIStringDatas.GetStringData(UIStringDatas.StringData.Point);
			m_isMyBackground.SetActive(data.IsMyself);

			// Rows for other players get the alternate colours; the local player's row keeps the
			// prefab styling.
			if (!data.IsMyself)
				IsNotMySelf();
		}

        public void SetData(int i, DefenceBattleRewardData data, int damagePercent = 0)
        {
            rendererIndex = i;
            m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendRequestConfirm);
            CreatureScript creature = Engine.Engine.Instance.CreatureRepository.Get(data.NetID);
            SetInviteButton(creature.UserID, data.IsAIPlayer, data.IsMyself);
            m_playerUserID = creature.UserID;
            m_nameLabel.text = creature.Name;
            if (!data.IsAIPlayer && !data.IsMyself)
            {
                SetFriendButtonEnabled(m_playerUserID);
            }
            m_rewardLabel.text = damagePercent + "%";

            m_isMyBackground.SetActive(data.IsMyself);

            if (!data.IsMyself)
                IsNotMySelf();
        }

        /// <summary>
        /// For callers without a reward packet: the name, AI and self flags and user ID come
        /// straight from the arguments instead of the creature repository.
        /// </summary>
        public void SetData(int i, string creatureName, bool IsAIPlayer, bool IsMyself, UserID id, int damagePercent = 0)
        {
            rendererIndex = i;
            m_inviteButtonLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.FriendRequestConfirm);
            SetInviteButton(id, IsAIPlayer, IsMyself);
            m_nameLabel.text = creatureName;
            if (!IsAIPlayer && !IsMyself)
            {
                SetFriendButtonEnabled(id);
            }
            m_playerUserID = id;
            m_rewardLabel.text = damagePercent + "%";

            m_isMyBackground.SetActive(IsMyself);

            if (!IsMyself)
                IsNotMySelf();
        }

        public void SetData(int i, FreeForAllScore data)
        {
            rendererIndex = i;
            m_rankingLabel.text = (i + 1) + UIStringDatas.GetStringData(UIStringDatas.StringData.Ranking);
            CreatureScript creature = Engine.Engine.Instance.CreatureRepository.Get(data.NetID);
            m_nameLabel.text = creature.Name;
            // Kill count followed by a fixed suffix literal; RankScore goes to the count label
            // without number formatting.
            m_rewardLabel.text = data.KillCount + "킬";
            m_countLabel.text = data.RankScore.ToString();
            // The highlight comes from comparing net IDs with the local player, not from an
            // IsMyself flag.
            m_isMyBackground.SetActive(data.NetID == Engine.Engine.Instance.Player.NetID);
        }

        /// <summary>
        /// A user the friends manager does not know is treated as a random player. The button is
        /// shown only for other human players who are not already friends, and it is greyed out
        /// while an invite is pending in either direction.
        /// </summary>
        private void SetInviteButton(UserID userId, bool IsAIPlayer, bool IsMyself)
        {
            FriendListType friendListType;
            if (!Engine.Engine.Instance.FriendsManager.FindListType(userId, out friendListType))
            {
                friendListType = FriendListType.RandomList;
            }

            m_inviteButton.gameObject.SetActive(!IsAIPlayer && !IsMyself && friendListType != FriendListType.FriendList);
            m_inviteButton.isEnabled = !(friendListType == FriendListType.InvitedFriendList || friendListType == FriendListType.RequestFriendList);
        }

        /// <summary>
        /// Turns off the name gradient and applies the inspector colours meant for other players.
        /// </summary>
        private void IsNotMySelf()
        {
            m_nameLabel.applyGradient = false;
            m_nameLabel.color = otherNameLabelColor;
            m_rewardLabel.color = otherContributeLabelColor;
        }

        public void OnButtonClick(GameObject target)
        {
            if (FriendAddRequest != null)
            {
                FriendAddRequest(rendererIndex, m_playerUserID);
            }
        }

        public void SetInviteButtonEnabled(bool isEnable)
        {
            m_inviteButton.isEnabled = isEnable;
        }

        /// <summary>
        /// An invalid ID disables the button outright; otherwise the button is disabled when the ID
        /// is found in the current friend list, and it is never re-enabled here.
        /// </summary>
        private void SetFriendButtonEnabled(UserID id)
        {
            if(id == UserID.Invalid)
            {
                SetInviteButtonEnabled(false);
                return;
            }

            WarppedFriendInfo[] friendList = Engine.Engine.Instance.FriendsManager.GetList(FriendListType.FriendList);
            for (int i = 0; i < friendList.Length; ++i)
            {
                if( id == friendList[i].m_info.UserID)
                {
                    SetInviteButtonEnabled(false);
                }
            }
        }
	}
}
