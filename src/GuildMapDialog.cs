/*
 * A Unity dialog built from NGUI widgets that shows a sideways-scrolling guild map made of four
 * parallax background layers, with buttons that open guild sub-dialogs. Awake builds the top goods
 * bar, hides the new badges, assigns the layer textures and sizes each layer and its buttons from
 * the parallax settings. OpenGuildMapDialog asks the server for the guild's info. On success,
 * OnReceiveGuildInfo creates a map renderer whose clicks and drags call back into OnButtonClick
 * and OnBackgroundlMove, then shows the layers, labels, flag and badges. Separately, a coroutine
 * polls the guild battle time window once a second and toggles its label.
 */
using Assets.Script.Engine;
using ServerLibrary.Packets;
using ServerLibrary.Packets.Guild;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Common;

public class GuildMapDialog : DialogComponent
{
		/// <summary>
		/// Base width in pixels of one map layer; every layer width is scaled relative to this
		/// value.
		/// </summary>
		private const float m_textureBaseSize = 2048f;

		/// <summary>
		/// Extra width per layer step, multiplied by the layer number and the parallax scale to
		/// widen deeper layers.
		/// </summary>
		private const float m_textureDiffSize = 774f;

		[SerializeField]
		private UIScrollView m_guildScrollView;

		[SerializeField]
		private UIGrid m_guildMapGrid;

		[SerializeField]
		private GuildMapRenderer m_guildMapRendererPrefab;

		[SerializeField]
		private TopGoodsBar m_topGoodsBarPrefab;

		[SerializeField]
		private GameObject m_topGoodsBarAnchor;

		/// <summary>
		/// Parallax layers moved by OnBackgroundlMove; index 3 must contain the GuildFlagObject and
		/// GuildMapAssetTexture1 children used by the flag code. They stay hidden until guild info
		/// arrives.
		/// </summary>
		[SerializeField]
		private Transform[] m_background;

		[SerializeField]
		private GameObject m_flagPrefab;

		[SerializeField]
		private UIWidget m_flagClipWidget;

		[Header("-- GUILD MAP TEXTURE --"), SerializeField]
		private UIWidget[] m_textureBackgroundSize;

		/// <summary>
		/// One entry per layer (four are indexed), each holding the two half-texture loaders at
		/// indices 0 and 1.
		/// </summary>
		[SerializeField]
		private GuildMapDialog.GuildTextureLoader[] m_guildTexture;

		[Header("-- GUILD BUTTON --"), SerializeField]
		private UIButton[] m_guildLayerButton;

		[Header("-- GUILD BUTTON NEWBADGE --"), SerializeField]
		private Transform m_guildInfoNewBadge;

		[SerializeField]
		private Transform m_guildMissionNewBadge;

		[SerializeField]
		private Transform m_guildVersusNewBadge;

		[SerializeField]
		private Transform m_guildShopNewBadge;

		[SerializeField]
		private Transform m_guildRankingNewBadge;

		[SerializeField]
		private Transform m_guildBoardNewBadge;

		[SerializeField]
		private Transform m_updateNewBadge;

		[Header("-- GUILD BUTTON LABEL --"), SerializeField]
		private UILabel m_guildInfoLabel;

		[SerializeField]
		private UILabel m_guildMissionLabel;

		[SerializeField]
		private UILabel m_guildVersusLabel;

		[SerializeField]
		private UILabel m_guildShopLabel;

		[SerializeField]
		private UILabel m_guildRankingLabel;

		[SerializeField]
		private UILabel m_guildBoardLabel;

		[SerializeField]
		private UILabel m_updateLabel;

		[Header("-- GUILD BUTTON BACKGROUND --"), SerializeField]
		private UITextureLoaderFromAssetBundle[] m_guildLayerButtonBackground;

		[SerializeField]
		private Transform m_guildFlagObjectAnchor;

		[Header("-- GUILD BUTTON ANCHOR --"), SerializeField]
		private Transform[] m_buttonAnchor;

		[SerializeField]
		private Transform m_arrowAnchor;

		[Header("-- GUILD FLAG --"), SerializeField]
		private GameObject m_guildFlagObject;

		[Header("-- GUILD BATTLE ANI --"), SerializeField]
		private GameObject m_guildBattleOpenTimeObj;

		[SerializeField]
		private UILabel m_guildBattleOpenTimeLabel;

		/// <summary>
		/// Starts as an invalid guild and is replaced by the server's reply in OnReceiveGuildInfo;
		/// OnFlagMaterialCallback reads its emblem.
		/// </summary>
		private GuildInfo targetGuildInfo = GuildManager.MakeInvalidGuildInfo();

		private List<GuildMemberInfo> targetGuildMemberInfos;

		/// <summary>
		/// Layer assigned to each button index: buttons 0 to 2 sit on layer 0, 3 to 5 on layer 1
		/// and 6 on layer 2; no button sits on layer 3.
		/// </summary>
		private int[] m_buttonLayerGroup = new int[]
		{
				0,
				0,
				0,
				1,
				1,
				1,
				2
		};

		private TopGoodsBar m_topGoodsBar;

		/// <summary>
		/// Button background widths captured once before any scaling, so resizing always starts
		/// from the original width and never compounds.
		/// </summary>
		private int[] m_originLayerButtonSize;

		/// <summary>
		/// Extra parallax multiplier added per layer, derived from m_parallaxReductionFactor and
		/// kept within 0.1 to 0.5.
		/// </summary>
		private float m_parallaxScale = 0.3f;

		/// <summary>
		/// Cleared when a new flag is created, so OnFlagMaterialCallback moves the flag object
		/// exactly once per created flag.
		/// </summary>
		private bool m_isFlagPositionSet;

		/// <summary>
		/// Lets the first background move hide the scroll arrows; reset when guild info arrives.
		/// </summary>
		private bool m_isFirstDrag;

		/// <summary>
		/// Click cooldown for OnButtonClickObject; false for 0.5 seconds after an accepted click.
		/// </summary>
		private bool m_isButtonEnable = true;

		/// <summary>
		/// Multiplier for layer 0 in OnBackgroundlMove, clamped there to 1.1 to 1.5; SetTextureSize
		/// subtracts 1 from it to get the parallax scale.
		/// </summary>
		public float m_parallaxReductionFactor = 1.3f;

		/// <summary>
		/// Loop condition for OnGuildBattlePossibleTime; the poll runs as long as this stays true.
		/// </summary>
		private bool m_notGuildBattleTime = true;

		/// <summary>
		/// Set from outside; receives the index chosen in the top goods bar. When it is null, shop
		/// requests are ignored.
		/// </summary>
		public Action<int> m_showShopDialog;

		/// <summary>
		/// Flag created on the first InitGuildFlagObject call; later calls reuse it and only update
		/// its keys and colors.
		/// </summary>
		private GuildFlagScirpt m_showWindowFlag;

		public GuildMapDialog()
		{
		}

		/// <summary>
		/// Order matters: InitTexture records the button widths before SetTextureSize rescales
		/// them.
		/// </summary>
		protected override void Awake()
		{
				this.InitializeTopGoodsbar();
				this.InitializeGuildMapDialog();
				this.InitTexture();
		}

		protected override void OnEnable()
		{
				base.OnEnable();
		}

		protected override void OnDisable()
		{
				base.OnDisable();
		}

		protected override void Dispose()
		{
				base.Dispose();
		}

		private void InitializeTopGoodsbar()
		{
				if (this.m_topGoodsBar == null)
				{
						// Bar type 1 when the player's guild ID is valid, otherwise 0.
						TopGoodsBarType goodsBarType = (TopGoodsBarType)((Engine.Instance.GuildManager.myGuildInfo.GuildID != GuildID.Invalid) ? 1 : 0);
						this.m_topGoodsBar = UnityEngine.Object.Instantiate<TopGoodsBar>(this.m_topGoodsBarPrefab);
						this.m_topGoodsBar.transform.parent = this.m_topGoodsBarAnchor.transform;
						this.m_topGoodsBar.transform.localScale = UnityEngine.Vector3.one;
						this.m_topGoodsBar.SetData(UIStringDatas.GetStringData(UIStringDatas.StringData.GuildDialogTitle, new object[0]), new Action(this.OnExitButtonClick), new Action<int>(this.OnCleateShopDialog), null, goodsBarType);
				}
		}

		private void InitializeGuildMapDialog()
		{
				this.m_guildInfoNewBadge.gameObject.SetActive(false);
				this.m_guildMissionNewBadge.gameObject.SetActive(false);
				this.m_guildVersusNewBadge.gameObject.SetActive(false);
				this.m_guildShopNewBadge.gameObject.SetActive(false);
				this.m_guildRankingNewBadge.gameObject.SetActive(false);
				this.m_guildBoardNewBadge.gameObject.SetActive(false);
				this.m_updateNewBadge.gameObject.SetActive(false);
		}

		private void InitTexture()
		{
				// Layer 0 receives the "_5" textures and layer 3 the "_1" texture, which is loaded
				// into both of its halves.
				this.m_guildTexture[0].m_guildTextureLoader[0].SetTextureName("guildmap_5_01");
				this.m_guildTexture[0].m_guildTextureLoader[1].SetTextureName("guildmap_5_02");
				this.m_guildTexture[1].m_guildTextureLoader[0].SetTextureName("guildmap_3_01");
				this.m_guildTexture[1].m_guildTextureLoader[1].SetTextureName("guildmap_3_02");
				this.m_guildTexture[2].m_guildTextureLoader[0].SetTextureName("guildmap_2_01");
				this.m_guildTexture[2].m_guildTextureLoader[1].SetTextureName("guildmap_2_02");
				this.m_guildTexture[3].m_guildTextureLoader[0].SetTextureName("guildmap_1_01");
				this.m_guildTexture[3].m_guildTextureLoader[1].SetTextureName("guildmap_1_01");
				this.m_guildLayerButtonBackground[0].SetTextureName("guildmap_btn4");
				this.m_guildLayerButtonBackground[1].SetTextureName("guildmap_btn5");
				this.m_guildLayerButtonBackground[2].SetTextureName("guildmap_btn3");
				this.m_guildLayerButtonBackground[3].SetTextureName("guildmap_btn2");
				this.m_guildLayerButtonBackground[4].SetTextureName("guildmap_btn1");
				this.m_guildLayerButtonBackground[5].SetTextureName("guildmap_btn6");
				this.m_guildLayerButtonBackground[6].SetTextureName("guildmap_btn0");
				// Must match the seven entries in each per-button array; a shorter array throws
				// here.
				int buttonCount = 7;
				this.m_originLayerButtonSize = new int[buttonCount];
				for (int i = 0; i < buttonCount; i++)
				{
						// Read before SetTextureSize overwrites the widths.
						this.m_originLayerButtonSize[i] = this.m_guildLayerButtonBackground[i].GetComponent<UITexture>().width;
				}
				this.SetTextureSize();
				// Layers stay hidden until OnReceiveGuildInfo shows them.
				for (int j = 0; j < this.m_background.Length; j++)
				{
						this.m_background[j].gameObject.SetActive(false);
				}
		}

		private void InitStaticLabel()
		{
				this.m_guildInfoLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildInformation, new object[0]);
				this.m_guildMissionLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildMissionPage, new object[0]);
				this.m_guildVersusLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildBattleLabel, new object[0]);
				this.m_guildShopLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildShopTitleStr, new object[0]);
				this.m_guildRankingLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.BattleRankGuild, new object[0]);
				this.m_guildBoardLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildChatPage, new object[0]);
				// The update button's label uses the PlayImpossible string.
				this.m_updateLabel.text = UIStringDatas.GetStringData(UIStringDatas.StringData.PlayImpossible, new object[0]);
		}

		private void InvalidateGuildButton()
		{
				// The info badge shows while the guild has at least one pending accept entry.
				bool active = Engine.Instance.GuildManager.myGuildAcceptInfos.Count > 0;
				this.m_guildInfoNewBadge.gameObject.SetActive(active);
				bool missionBadgeActive = Engine.Instance.GuildManager.IsGuildMissionClear();
				GuildFormulaTable.GuildFormulaInfo guildFormulaInfo = GuildFormulaTable.GetGuildFormulaInfo(GuildFormulaName.UseGuildMissionWeeklyTab);
				// A formula value of 0 switches the mission badge to the non-weekly clear check.
				if (guildFormulaInfo.Value == 0L)
				{
						missionBadgeActive = Engine.Instance.GuildManager.IsGuildMissionClearNotWeekly();
				}
				this.m_guildMissionNewBadge.gameObject.SetActive(missionBadgeActive);
		}

		private void RefreshGuildMapDialog()
		{
		}

		private void SetTextureSize()
		{
				// Example with the default factor 1.3: scale is 0.3. Layer 0 width is 2048 +
				// 774·1·0.3 = 2280 (truncated from 2280.2), so diffScale is about 1.113. Layers 1
				// to 3 come out at 2512, 2744 and 2976 pixels.
				int layerIndex = 0;
				int width = 0;
				float diffScale = 0f;
				this.m_parallaxScale = this.m_parallaxReductionFactor - 1f;
				this.m_parallaxScale = UnityEngine.Mathf.Min(this.m_parallaxScale, 0.5f);
				this.m_parallaxScale = UnityEngine.Mathf.Max(this.m_parallaxScale, 0.1f);
				for (int i = 0; i < 4; i++)
				{
						// layerIndex advances together with i, so it runs 0 to 3 like the loop
						// counter.
						width = (int)(2048f + 774f * (float)(layerIndex + 1) * this.m_parallaxScale);
						diffScale = (float)width / 2048f;
						this.SetLayer(layerIndex, width, diffScale);
						layerIndex++;
				}
				// The flag only exists after guild info has been received; during Awake this is
				// skipped, and OnFlagMaterialCallback handles the first placement.
				if (this.m_showWindowFlag != null)
				{
						// Moves the flag left of layer 3's first half by 20% of that half's width,
						// keeping y and z.
						this.m_guildFlagObject.transform.localPosition = new Vector3(this.m_guildTexture[3].m_guildTextureLoader[0].transform.localPosition.x - (float)this.m_guildTexture[3].m_guildTextureLoader[0].gameObject.GetComponent<UITexture>().width * 0.2f, this.m_guildFlagObject.transform.localPosition.y, this.m_guildFlagObject.transform.localPosition.z);
				}
		}

		private void SetLayer(int layerIndex, int layerSize, float diffScale)
		{
				// Buttons are placed before the textures; the two steps don't read each other's
				// results.
				this.SetLayerButton(layerIndex, diffScale);
				this.SetGuildTextureLoader(this.m_guildTexture[layerIndex].m_guildTextureLoader, layerIndex, layerSize);
		}

		/// <summary>
		/// Scales each button on this layer by the layer's stretch. For example, an anchor x of 100
		/// with diffScale 1.113 puts the button at about 111.
		/// </summary>
		private void SetLayerButton(int layerIndex, float diffScale)
		{
				for (int i = 0; i < this.m_buttonLayerGroup.Length; i++)
				{
						if (this.m_buttonLayerGroup[i] == layerIndex)
						{
								this.m_guildLayerButton[i].transform.localPosition = new Vector3(this.m_buttonAnchor[i].transform.localPosition.x * diffScale, this.m_guildLayerButton[i].transform.localPosition.y, this.m_guildLayerButton[i].transform.localPosition.z);
								if (i == 1 || i == 2 || i == 5 || i == 6)
								{
										// Buttons 1, 2, 5 and 6 are reset to their texture's
										// native size first, so their height comes from the
										// texture while their width is set from the stored
										// original below.
										this.m_guildLayerButtonBackground[i].GetComponent<UITexture>().MakePixelPerfect();
								}
								this.m_guildLayerButtonBackground[i].GetComponent<UITexture>().width = (int)((float)this.m_originLayerButtonSize[i] * diffScale);
								if (i == 5)
								{
										// Button 5's background is hidden on every resize.
										this.m_guildLayerButtonBackground[5].gameObject.SetActive(false);
								}
						}
				}
		}

		/// <summary>
		/// Sizes a layer's backing widget, then places its two halves symmetrically about x = 0.
		/// </summary>
		private void SetGuildTextureLoader(UITextureLoaderFromAssetBundle[] textureLoader, int layerIndex, int layerSize)
		{
				int offsetX = 0;
				this.m_textureBackgroundSize[layerIndex].width = layerSize;
				if (layerIndex == 3)
				{
						textureLoader[0].gameObject.GetComponent<UITexture>().MakePixelPerfect();
						textureLoader[1].gameObject.GetComponent<UITexture>().MakePixelPerfect();
						// Layer 3 keeps native texture sizes and pushes the halves toward the
						// edges. If the layer is 2976 wide and a half is 1024 wide, the offset is
						// 1488 − 512 = 976.
						offsetX = (int)((float)this.m_textureBackgroundSize[layerIndex].width * 0.5f - (float)textureLoader[0].gameObject.GetComponent<UITexture>().width * 0.5f);
				}
				else
				{
						// Layers 0 to 2 split the width into two halves. For 2280, each half is
						// 1140 wide and is centred at ±570, so together they span −1140 to 1140
						// with no gap.
						textureLoader[0].gameObject.GetComponent<UITexture>().width = (int)((float)layerSize * 0.5f);
						textureLoader[1].gameObject.GetComponent<UITexture>().width = (int)((float)layerSize * 0.5f);
						offsetX = (int)((float)textureLoader[0].gameObject.GetComponent<UITexture>().width * 0.5f);
				}
				textureLoader[0].transform.localPosition = new Vector3(-(float)offsetX, textureLoader[0].transform.localPosition.y, textureLoader[0].transform.localPosition.z);
				textureLoader[1].transform.localPosition = new Vector3((float)offsetX, textureLoader[1].transform.localPosition.y, textureLoader[1].transform.localPosition.z);
		}

		private void SetGridPivot()
		{
				// The pivot is read before ResetPosition; a Right pivot hides Arrow1, a Left pivot
				// hides Arrow2, and any other pivot keeps both arrows.
				UIWidget.Pivot contentPivot = this.m_guildScrollView.contentPivot;
				this.m_guildScrollView.ResetPosition();
				this.m_arrowAnchor.gameObject.SetActive(true);
				if (contentPivot == UIWidget.Pivot.Right)
				{
						this.m_arrowAnchor.transform.FindChild("Anchor_Arrow1").gameObject.SetActive(false);
				}
				else if (contentPivot == UIWidget.Pivot.Left)
				{
						this.m_arrowAnchor.transform.FindChild("Anchor_Arrow2").gameObject.SetActive(false);
				}
		}

		private void OpenGuildInfogDialog()
		{
				// The info dialog requires valid guild info, whereas the other openers check
				// HasJoinedGuild. Each passes InvalidateGuildButton as its callback so the badges
				// refresh when the dialog calls back.
				if (Engine.Instance.GuildManager.myGuildInfo.IsValidGuildInfo())
				{
						Engine.Instance.UIContainer.CreateGuildInfoDialog(Engine.Instance.GuildManager.myGuildInfo.GuildID, 0, false, new Action(this.InvalidateGuildButton));
				}
		}

		private void OpenGuildMissionDialog()
		{
				if (Engine.Instance.GuildManager.HasJoinedGuild())
				{
						Engine.Instance.UIContainer.CreateGuildMissionDialog(new Action(this.InvalidateGuildButton));
				}
		}

		private void OpenGuildRankingDialog()
		{
				if (Engine.Instance.GuildManager.HasJoinedGuild())
				{
						Engine.Instance.UIContainer.CreateGuildRankingDialog(new Action(this.InvalidateGuildButton));
				}
		}

		private void OpenGuildVersusDialog()
		{
				if (Engine.Instance.GuildManager.HasJoinedGuild())
				{
						Engine.Instance.UIContainer.CreateGuildVersusDialog(new Action(this.InvalidateGuildButton));
				}
		}

		private void OpenGuildBoardDialog()
		{
				if (Engine.Instance.GuildManager.HasJoinedGuild())
				{
						Engine.Instance.UIContainer.CreateGuildBoardDialog(new Action(this.InvalidateGuildButton));
				}
		}

		private void OpenGuildShopDialog()
		{
				if (Engine.Instance.GuildManager.HasJoinedGuild())
				{
						Engine.Instance.UIContainer.CreateShopDialog(ShopType.Guild, 0, new Action(this.InvalidateGuildButton));
				}
		}

		/// <summary>
		/// Public entry point. Without a guild, no request is sent and the map stays hidden, but
		/// the battle-time label and poll still start. Each call starts another poll coroutine, and
		/// each successful reply adds another renderer.
		/// </summary>
		public void OpenGuildMapDialog()
		{
				if (Engine.Instance.GuildManager.HasJoinedGuild())
				{
						GuildID guildID = Engine.Instance.GuildManager.myGuildInfo.GuildID;
						Engine.Instance.GuildManager.SendGuildInfoRequestPacket(guildID, true, new Action<bool, GuildInfoRequestPacket, GuildInfoConfirmPacket>(this.OnReceiveGuildInfo));
				}
				this.InitGuildBattleOpenTimeObj();
				base.StartCoroutine(this.OnGuildBattlePossibleTime());
		}

		/// <summary>
		/// Does nothing until the flag has been created.
		/// </summary>
		public void SetGuildMapGuildFlag(bool isAlpha)
		{
				if (this.m_showWindowFlag != null)
				{
						this.m_showWindowFlag.gameObject.SetActive(isAlpha);
				}
		}

		/// <summary>
		/// A failed request fades the dialog out. On success the member list is copied into a new
		/// list, and the map is built in order: renderer wired to the click and drag callbacks,
		/// arrows, layers, buttons re-enabled, labels, flag, badges.
		/// </summary>
		public void OnReceiveGuildInfo(bool succeeded, GuildInfoRequestPacket sent, GuildInfoConfirmPacket received)
		{
				if (!succeeded)
				{
						base.fadeOutEffect(0f);
						return;
				}
				this.targetGuildInfo = received.GuildInfo;
				this.targetGuildMemberInfos = new List<GuildMemberInfo>(received.GuildMemberInfos);
				GuildMapRenderer guildMapRenderer = UnityEngine.Object.Instantiate<GuildMapRenderer>(this.m_guildMapRendererPrefab);
				guildMapRenderer.transform.parent = this.m_guildMapGrid.transform;
				guildMapRenderer.transform.localPosition = UnityEngine.Vector3.zero;
				guildMapRenderer.transform.localScale = UnityEngine.Vector3.one;
				guildMapRenderer.SetData(new Action<int>(this.OnButtonClick), new Action<UnityEngine.Vector3>(this.OnBackgroundlMove), this.targetGuildInfo);
				this.SetGridPivot();
				for (int i = 0; i < this.m_background.Length; i++)
				{
						this.m_background[i].gameObject.SetActive(true);
				}
				this.m_isButtonEnable = true;
				this.m_isFirstDrag = false;
				this.InitStaticLabel();
				this.InitGuildFlagObject(this.targetGuildInfo.GuildEmblem);
				this.InvalidateGuildButton();
		}

		/// <summary>
		/// Clamps both parallax settings on every call, then moves each layer by its own
		/// multiplier.
		/// </summary>
		public void OnBackgroundlMove(Vector3 standardPos)
		{
				this.m_parallaxScale = UnityEngine.Mathf.Min(this.m_parallaxScale, 0.5f);
				this.m_parallaxScale = UnityEngine.Mathf.Max(this.m_parallaxScale, 0.1f);
				this.m_parallaxReductionFactor = UnityEngine.Mathf.Min(this.m_parallaxReductionFactor, 1.5f);
				this.m_parallaxReductionFactor = UnityEngine.Mathf.Max(this.m_parallaxReductionFactor, 1.1f);
				for (int i = 0; i < this.m_background.Length; i++)
				{
						// Multiplier is i·scale + factor. With 0.3 and 1.3, layers 0 to 3 get 1.3,
						// 1.6, 1.9 and 2.2, so a standard x of 100 places them at 130, 160, 190
						// and 220.
						float parallaxFactor = (float)i * this.m_parallaxScale + this.m_parallaxReductionFactor;
						float x = standardPos.x * parallaxFactor;
						UnityEngine.Vector3 position = new UnityEngine.Vector3(x, this.m_background[i].position.y, this.m_background[i].position.z);
						// Sets the world position, not the local one; y and z are kept.
						this.m_background[i].position = position;
				}
				if (!this.m_isFirstDrag)
				{
						this.m_arrowAnchor.gameObject.SetActive(false);
						this.m_isFirstDrag = true;
				}
		}

		/// <summary>
		/// The renderer's int is cast to GUILD_STATE. NONE, GUILD_BATTLE2 to 4 and unknown values
		/// fall through and do nothing. This path has no click cooldown.
		/// </summary>
		public void OnButtonClick(int state)
		{
				GuildMapDialog.GUILD_STATE gUILD_STATE = (GuildMapDialog.GUILD_STATE)state;
				switch (gUILD_STATE)
				{
				case GuildMapDialog.GUILD_STATE.GUILD_INFO:
						this.OpenGuildInfogDialog();
						break;
				case GuildMapDialog.GUILD_STATE.GUILD_RANKING:
						this.OpenGuildRankingDialog();
						break;
				case GuildMapDialog.GUILD_STATE.GUILD_MISSION:
						this.OpenGuildMissionDialog();
						break;
				case GuildMapDialog.GUILD_STATE.GUILD_BOARD:
						this.OpenGuildBoardDialog();
						break;
				case GuildMapDialog.GUILD_STATE.GUILD_SHOP:
						this.OpenGuildShopDialog();
						break;
				case GuildMapDialog.GUILD_STATE.GUILD_BATTLE1:
						this.OpenGuildVersusDialog();
						break;
				}
		}

		public void OnButtonClickObject(GameObject target)
		{
				// Clicks inside the 0.5 second cooldown are dropped. Any accepted click, even one
				// whose name matches no branch, starts the cooldown.
				if (!this.m_isButtonEnable)
				{
						return;
				}
				this.m_isButtonEnable = false;
				base.StartCoroutine(this.onButtonsEnableTrue());
				// Dispatches by the clicked GameObject's name, so renaming a button in the scene
				// silently disables it.
				if (target.gameObject.name == "GuildInfoButton")
				{
						this.OpenGuildInfogDialog();
				}
				else if (target.gameObject.name == "GuildRankingButton")
				{
						this.OpenGuildRankingDialog();
				}
				else if (target.gameObject.name == "GuildMissionButton")
				{
						this.OpenGuildMissionDialog();
				}
				else if (target.gameObject.name == "GuildBoardButton")
				{
						this.OpenGuildBoardDialog();
				}
				else if (target.gameObject.name == "GuildShopButton")
				{
						this.OpenGuildShopDialog();
				}
				else if (target.gameObject.name == "GuildVersusButton")
				{
						this.OpenGuildVersusDialog();
				}
				else if (target.gameObject.name == "UpdateButton")
				{
						// The update button starts a guild room event on a fixed map through
						// SelectDungeonAction instead of opening a dialog.
						var selectDungeonAction = Engine.Instance.ContentsLogicManager.Get<SelectDungeonAction>();
						MapID mapID = new MapID(1000101);
						selectDungeonAction.CreateGuildRoomStartEvent(mapID, CombatTicketType.None, false, false, false, false);
				}
		}

		/// <summary>
		/// Re-enables clicks half a second after an accepted click.
		/// </summary>
		private IEnumerator onButtonsEnableTrue()
		{
				yield return new WaitForSeconds(0.5f);
				this.m_isButtonEnable = true;
				yield break;
		}

		public void OnGoToGuildMap()
		{
		}

		public void OnExitButtonClick()
		{
				base.fadeOutEffect(0f);
		}

		/// <summary>
		/// Forwards the top goods bar's shop index to the external callback.
		/// </summary>
		public void OnCleateShopDialog(int index)
		{
				if (this.m_showShopDialog != null)
				{
						this.m_showShopDialog(index);
				}
		}

		/// <summary>
		/// Creates the flag on first use and reuses it afterwards, updating only the emblem keys
		/// and colors.
		/// </summary>
		private void InitGuildFlagObject(GuildEmblemInfo myGuildFlag)
		{
				if (this.m_showWindowFlag != null)
				{
						this.m_showWindowFlag.SetFlagKey(myGuildFlag.BaseIndex);
						this.m_showWindowFlag.SetFlagMainMarkKey(myGuildFlag.MainIndex);
						this.m_showWindowFlag.SetFlagSubMarkKey(myGuildFlag.SubIndex);
						this.m_showWindowFlag.SetFlagBaseColor(Util.IntToColor(myGuildFlag.BaseInnerColor));
						this.m_showWindowFlag.SetFlagLineColor(Util.IntToColor(myGuildFlag.BaseOutterColor));
						this.m_showWindowFlag.SetFlagMainMarkColor(Util.IntToColor(myGuildFlag.MainColor));
						this.m_showWindowFlag.SetFlagSubMarkColor(Util.IntToColor(myGuildFlag.SubColor));
				}
				else
				{
						// IDs are ordered base, main, sub; colors are base inner, base outer,
						// main, sub, matching the order CreateShowWindowFlag reads them.
						GuildFlagDialog.GuildFlagInformation info;
						info.m_ID = new int[3];
						info.m_color = new UnityEngine.Color[4];
						this.m_isFlagPositionSet = false;
						info.m_ID[0] = myGuildFlag.BaseIndex;
						info.m_ID[1] = myGuildFlag.MainIndex;
						info.m_ID[2] = myGuildFlag.SubIndex;
						info.m_color[0] = Util.IntToColor(myGuildFlag.BaseInnerColor);
						info.m_color[1] = Util.IntToColor(myGuildFlag.BaseOutterColor);
						info.m_color[2] = Util.IntToColor(myGuildFlag.MainColor);
						info.m_color[3] = Util.IntToColor(myGuildFlag.SubColor);
						// Rotated 180 degrees around Y; its position is overwritten right after
						// parenting.
						this.m_showWindowFlag = this.CreateShowWindowFlag(info, UnityEngine.Vector3.one, UnityEngine.Quaternion.Euler(0f, 180f, 0f), true);
						// Parented under layer 3 so the flag moves with that parallax layer.
						this.m_showWindowFlag.transform.parent = this.m_background[3].FindChild("GuildFlagObject");
						this.m_showWindowFlag.gameObject.transform.localScale = new UnityEngine.Vector3(150f, 150f, 200f);
						// Placed at the local position of the Anchor sibling under the same
						// parent.
						this.m_showWindowFlag.gameObject.transform.localPosition = this.m_showWindowFlag.transform.parent.FindChild("Anchor").localPosition;
						this.m_showWindowFlag.setClipCoordFromWidget(Engine.Instance.UICamera, null);
				}
		}

		/// <summary>
		/// The change callback is subscribed before the keys and colors are applied, so any
		/// notification raised from then on reaches this dialog.
		/// </summary>
		private GuildFlagScirpt CreateShowWindowFlag(GuildFlagDialog.GuildFlagInformation info, UnityEngine.Vector3 position, UnityEngine.Quaternion rotation, bool isMyself)
		{
				GameObject flagObject = (GameObject)UnityEngine.Object.Instantiate(this.m_flagPrefab, position, rotation);
				GuildFlagScirpt flag = flagObject.GetComponent<GuildFlagScirpt>();
				flag.OnUpdateChange = (Action)Delegate.Combine(flag.OnUpdateChange, new Action(this.OnFlagMaterialCallback));
				flag.SetFlagKey(info.m_ID[0]);
				flag.SetFlagMainMarkKey(info.m_ID[1]);
				flag.SetFlagSubMarkKey(info.m_ID[2]);
				flag.SetFlagBaseColor(info.m_color[0]);
				flag.SetFlagLineColor(info.m_color[1]);
				flag.SetFlagMainMarkColor(info.m_color[2]);
				flag.SetFlagSubMarkColor(info.m_color[3]);
				return flag;
		}

		/// <summary>
		/// Runs when the flag reports a change. It reads the staff file name for the target guild's
		/// base index. A dotted name such as "a.b" becomes the child "a(Clone)", Unity's name for
		/// an instantiated copy, and that child's particle system is sized 2×2.
		/// </summary>
		public void OnFlagMaterialCallback()
		{
				GuildFlagInfo guildFlagInfo = GuildFlagTable.GetGuildFlagInfo(this.targetGuildInfo.GuildEmblem.BaseIndex);
				string[] nameParts = guildFlagInfo.StaffFileName.Split(new char[]
				{
						'.'
				});
				string name = string.Empty;
				if (nameParts.Length > 1)
				{
						name = nameParts[0] + "(Clone)";
						UIParticleSystem particle = this.m_showWindowFlag.gameObject.transform.FindChild(name).GetComponent<UIParticleSystem>();
						particle.width = 2;
						particle.height = 2;
				}
				// First placement of the flag object, using the same 20%-left offset as
				// SetTextureSize but found by child name under layer 3.
				if (!this.m_isFlagPositionSet)
				{
						Vector3 localPosition = new Vector3(this.m_background[3].FindChild("GuildMapAssetTexture1").localPosition.x - (float)this.m_background[3].FindChild("GuildMapAssetTexture1").GetComponent<UITexture>().width * 0.2f, this.m_guildFlagObject.transform.localPosition.y, this.m_guildFlagObject.transform.localPosition.z);
						this.m_guildFlagObject.transform.localPosition = localPosition;
						this.m_isFlagPositionSet = true;
				}
		}

		/// <summary>
		/// Rebuilds the flag from the player's own guild emblem rather than from targetGuildInfo.
		/// </summary>
		public void SetGuildFlagObject()
		{
				this.InitGuildFlagObject(Engine.Instance.GuildManager.myGuildInfo.GuildEmblem);
		}

		public void CloseGuildMapDialog()
		{
				this.Dispose();
		}

		/// <summary>
		/// Shows "start ~ end" for the guild battle window only while the time check passes.
		/// </summary>
		private void InitGuildBattleOpenTimeObj()
		{
				if (Engine.Instance.GuildManager != null)
				{
						if (Engine.Instance.GuildManager.OnGuildContentTimeCheck(CombatType.GuildBattle, GuildMethod.Battle))
						{
								this.m_guildBattleOpenTimeObj.SetActive(true);
								this.m_guildBattleOpenTimeLabel.text = Engine.Instance.GuildManager.GetGuildContentStartTimeString(CombatType.GuildBattle, GuildMethod.Battle) + " ~ " + Engine.Instance.GuildManager.GetGuildContentEndTimeString(CombatType.GuildBattle, GuildMethod.Battle);
						}
						else
						{
								this.m_guildBattleOpenTimeObj.SetActive(false);
						}
				}
		}

		/// <summary>
		/// Polls once per second and rewrites the label only when visibility flips, including when
		/// it turns off.
		/// </summary>
		private IEnumerator OnGuildBattlePossibleTime()
		{
				while (this.m_notGuildBattleTime)
				{
						if (Engine.Instance.GuildManager != null)
						{
								bool isTime = Engine.Instance.GuildManager.OnGuildContentTimeCheck(CombatType.GuildBattle, GuildMethod.Battle);
								if (this.m_guildBattleOpenTimeObj.activeSelf != isTime)
								{
										this.m_guildBattleOpenTimeObj.SetActive(isTime);
										this.m_guildBattleOpenTimeLabel.text = Engine.Instance.GuildManager.GetGuildContentStartTimeString(CombatType.GuildBattle, GuildMethod.Battle) + " ~ " + Engine.Instance.GuildManager.GetGuildContentEndTimeString(CombatType.GuildBattle, GuildMethod.Battle);
								}
						}
						yield return new UnityEngine.WaitForSeconds(1f);
				}
				yield break;
		}

		/// <summary>
		/// Serializable wrapper so the inspector can edit an array of loader arrays.
		/// </summary>
		[Serializable]
		public class GuildTextureLoader
		{
				public UITextureLoaderFromAssetBundle[] m_guildTextureLoader;
		}

		public enum BUTTON_STATE
		{
				INFO,
				RANKING,
				VERSUS,
				SHOP,
				MISSION,
				UPDATE,
				BOARD,
				COUNT
		}

		private enum LAYER
		{
				GROUP1,
				GROUP2,
				GROUP3,
				GROUP4,
				COUNT
		}

		private enum DIRECTION
		{
				LEFT,
				RIGHT
		}

		/// <summary>
		/// Values match the ints the map renderer passes to OnButtonClick; NONE is 0.
		/// </summary>
		public enum GUILD_STATE
		{
				NONE,
				GUILD_INFO,
				GUILD_RANKING,
				GUILD_MISSION,
				GUILD_BOARD,
				GUILD_SHOP,
				GUILD_BATTLE1,
				GUILD_BATTLE2,
				GUILD_BATTLE3,
				GUILD_BATTLE4,
				TOTAL_COUNT
		}
}
