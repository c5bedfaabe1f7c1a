/*
 * Shows a raid's end-of-battle rewards as a row of per-player cards and then plays the reward
 * animations in sequence. SetData builds one RaidRewardRenderer per reward entry and records in
 * m_playLists the indices of entries that carry a gacha result. When the first-reward animation
 * finishes, each recorded index's animation is tweened to its card and started with a stagger.
 * When one of those animations finishes, an InventoryRenderer is placed on that card's attach
 * point. m_rewardAnimations and m_listRewrard are both indexed by the reward entry's position, so
 * the animation array must have at least as many elements as there are entries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ServerLibrary.Packets;
using Assets.Script.Engine;
using UnityEngine;

public class RaidRewardDialog : DialogComponent
{
	[SerializeField]
	private InventoryRenderer m_inventoryRendererPrefeb;

	[SerializeField]
	private UILabel m_titleLabel;

	[SerializeField]
	private UIAnimationEventTrigger m_firstRewardAni;

	[SerializeField]
	private UIAnimationEventTrigger[] m_rewardAnimations;

	[SerializeField]
	private RaidRewardRenderer m_RendererPrefab;

	private MultiBattleRewardData[] rewardInfos;

	private List<InventoryItem> receivedInventoryItems;

	[SerializeField]
	private float m_ItemWidth = 300f;

	private List<InventoryRenderer> m_inventoryRenderers = new List<InventoryRenderer>();

	private List<RaidRewardRenderer> m_listRewrard = new List<RaidRewardRenderer>();

	private List<int> m_playLists = new List<int>();

	protected override void Start()
	{
		base.Start();
		m_titleLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.RewardReceive);
		// Wiring also happens in SetData, because SetData can run before Start; wiring in both
		// places means the callbacks are set whichever runs first.
		SetAnimationTrigger();
	}

	public void SetData(MultiBattleRewardData[] infos, IList<InventoryItem> receivedInventoryItems_, int[] ContributionList = null)
	{
		SetAnimationTrigger();
		rewardInfos = infos;
		// The `as` cast gives null when the caller passes an IList that is not a List, and
		// CreateInventoryRederer then falls back to the gacha data.
		receivedInventoryItems = (receivedInventoryItems_ as List<InventoryItem>);
		for (int i = 0; i < infos.Length; i++)
		{
			bool hasReward = infos[i].GachaResult.GachaType != GachaType.None;
			RaidRewardRenderer raidRewardRenderer = UnityEngine.Object.Instantiate(m_RendererPrefab);
			raidRewardRenderer.transform.parent = base.transform;
			raidRewardRenderer.transform.localScale = Vector3.one;
			// Centres the row on x = 0: with 3 entries and a width of 300, the cards land at -300,
			// 0 and 300.
			raidRewardRenderer.transform.localPosition = new Vector3(m_ItemWidth * (float)(i) - m_ItemWidth * (float)(infos.Length - 1) * 0.5f, 50f);
			int nContribution = 0;
			// A missing or short contribution list leaves the contribution at 0 for the entries it
			// does not cover.
			if (ContributionList != null && i < ContributionList.Length)
			{
				nContribution = ContributionList[i];
			}
			// The entry index is passed as the ranking, so the entry at position 0 is treated as
			// the top-ranked one.
			raidRewardRenderer.SetData(hasReward, infos[i], nContribution, i);
			if (hasReward)
			{
				m_playLists.Add(i);
			}
			m_listRewrard.Add(raidRewardRenderer);
		}
		if (m_playLists.Count > 0)
		{
			m_firstRewardAni.gameObject.SetActive(true);
		}
		AudioController.Play("UI_Effect_Treasurebox");
	}

	private void SetAnimationTrigger()
	{
		m_firstRewardAni.onFinishedEvent = OnFinishedStartAnimation;
		for (int i = 0; i < m_rewardAnimations.Length; i++)
		{
			m_rewardAnimations[i].onFinishedEvent = OnFinishedRewardAnimation;
		}
	}

	private IEnumerator PlayRewardAnimation(GameObject target, float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		target.SetActive(true);
	}

	private void OnFinishedStartAnimation(GameObject target)
	{
		if (m_playLists.Count > 0)
		{
			for (int i = 0; i < m_playLists.Count; i++)
			{
				// The reward's entry index, not the loop counter, picks the animation, so it stays
				// paired with its card.
				UIAnimationEventTrigger uIAnimationEventTrigger = m_rewardAnimations[m_playLists[i]];
				TweenPosition component = uIAnimationEventTrigger.GetComponent<TweenPosition>();
				if (component != null)
				{
					component.from = Vector3.zero;
					component.to = new Vector3(m_listRewrard[m_playLists[i]].transform.localPosition.x, -90f);
				}
				// The loop counter sets the stagger: the first rewarded entry starts at once and
				// each later one 0.2 s after the previous one.
				StartCoroutine(PlayRewardAnimation(uIAnimationEventTrigger.gameObject, (float)i * 0.2f));
			}
		}
	}

	private void OnFinishedRewardAnimation(GameObject target)
	{
		if (m_playLists.Count > 0)
		{
			for (int i = 0; i < m_playLists.Count; i++)
			{
				// A finished animation is matched back to its entry by its GameObject; only the
				// first match is handled.
				if (m_rewardAnimations[m_playLists[i]].gameObject == target)
				{
					CreateInventoryRederer(m_playLists[i]);
					break;
				}
			}
		}
	}

	private void CreateInventoryRederer(int index)
	{
		InventoryRenderer inventoryRenderer = UnityEngine.Object.Instantiate(m_inventoryRendererPrefeb);
		inventoryRenderer.transform.parent = m_listRewrard[index].GetAttach();
		inventoryRenderer.transform.localScale = Vector3.one;
		inventoryRenderer.transform.localPosition = Vector3.zero;
		GachaResult gachaResult = rewardInfos[index].GachaResult;
		InventoryItem inventoryItem = null;
		if (receivedInventoryItems != null)
		{
			// Takes the first received item whose table ID equals the gacha result's value.
			inventoryItem = receivedInventoryItems.Find((InventoryItem info) =>
			{
				return info.ItemTableID.RawValue == gachaResult.Value;
			});
		}
		if (inventoryItem != null)
		{
			inventoryRenderer.setData(inventoryItem, null);
		}
		else
		{
			// When no matching received item exists, the renderer is filled from the gacha result
			// itself.
			inventoryRenderer.setData(UIUnitConverter.ItemInfoToGachaRendererData(gachaResult), true);
		}
		m_inventoryRenderers.Add(inventoryRenderer);
	}

	public void OnButtonClick(GameObject target)
	{
		fadeOutEffect(0f);
	}
}
