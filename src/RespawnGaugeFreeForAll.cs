/*
 * Runs the free-for-all revive countdown. SetData stores the revive-now and no-revive callbacks,
 * shows the player's gems, the revive gem cost with thousands separators and a kill notice, then
 * starts the countdown. Update subtracts unscaled time each frame, spawns a countdown number
 * whenever the rounded-up second changes, and calls the no-revive callback when time runs out. A
 * click on the revival button calls the revive-now callback.
 */
using UnityEngine;
using Assets.Script.Engine;
using Engine = Assets.Script.Engine;

public class RespawnGaugeFreeForAll : MonoBehaviour {

		public UIButton m_revivalButton;

		public UILabel m_hasGemStoneTitle;
        public UILabel m_hasGemStoneCount;
		public UILabel m_costLabel;
		public UILabel m_nowRespawnButtonTitle;
		public UILabel m_KillNoticeLabel;
		public CountDownComponent m_countDownComponent;
	

		System.Action OnNowRevival;
		System.Action NoRevival;

		float m_countDown;
		int m_countSec;

		void Start () {
				m_hasGemStoneTitle.text = UIStringDatas.GetStringData (UIStringDatas.StringData.CurrentGem);
				m_nowRespawnButtonTitle.text = UIStringDatas.GetStringData (UIStringDatas.StringData.NowRevival);
		}

		void Update () {
				// A countdown of zero means idle, so nothing happens until SetData supplies a
				// time.
				if (m_countDown == 0)
				return;
				// Ceiling makes 2.3 seconds count as 3. A new number appears only when that
				// whole-second value changes, for example from 3 to 2.
				if ((int)System.Math.Ceiling ((double)m_countDown) != m_countSec) {
						m_countSec = (int)System.Math.Ceiling ((double)m_countDown);
						CountDownShow (m_countSec);
				}
				// Unscaled time keeps the countdown running even when the game time scale is
				// slowed or paused.
				m_countDown -= Engine.Engine.Instance.UnscaledDeltaTime;

				if (m_countDown <= 0f) {
						m_countDown = 0f;
						FadeOut();
				}
		}

		public void SetData(float time, System.Action nowRevival, System.Action noRevival, string attackerinfo){
				OnNowRevival = nowRevival;
				NoRevival = noRevival;

				m_hasGemStoneCount.text = Engine.Engine.Instance.InventoryManager.CurrentGem.RawValue.ToString ();

				m_countDown = time;

				int cost = FormulaTable.Get (FormulaDataTitle.FreeForAll_Revive_Gem).Value;
				m_costLabel.text = cost.ToString("##,##0");

				m_KillNoticeLabel.text = string.Format(UIStringDatas.GetStringData(UIStringDatas.StringData.FreeForAllRespawnNotice), attackerinfo, Engine.Engine.Instance.PlayerInfo.CreatureName);
		}
		public void CountDownShow(int _value){
			// Each call instantiates a fresh countdown object under this transform at a fixed
			// offset.
			CountDownComponent countText = Instantiate (m_countDownComponent) as CountDownComponent;
			countText.transform.parent = transform;
			countText.transform.localScale = Vector3.one;
			countText.transform.localPosition = new Vector3 (0f, -50f, 0f);
			countText.SetData (_value, 45, new Color (1f, 0f, 0f));
		}

		public void OnButtonClick(GameObject target){
		
				if(target == m_revivalButton.gameObject) {
						if(OnNowRevival != null){
								OnNowRevival();
						}
				}
		}

		void FadeOut(){
				if(NoRevival != null){
						NoRevival();
				}
		}
}
