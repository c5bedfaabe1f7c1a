/*
 * Builds a PvP waiting room inside a separate show-window scene. The constructor hides the scene
 * lights and spawns a camera shifted by OFFSET. It places the local player's creature, opens the
 * waiting dialog with the player's league data (or a zeroed default), sets up chat and turns fog
 * off. OnOtherPlayerJoin stores the opponent's league numbers, places the opponent on the mirrored
 * side of the screen and starts the lobby pose on both sides; OnOtherPlayerLeave removes the
 * opponent again. The dialog's ready and exit buttons reach the caller's callbacks through OnReady
 * and OnExit. Fog and scene lights are only restored in Dispose, so it has to be called when the
 * room closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Engine;
using ServerLibrary.Packets;
using UnityEngine;
using Assets.Script.Common;
using Object = UnityEngine.Object;
using Assets.Script.Common;

namespace Assets.Script
{
    /// <summary>
    /// Plain class, not a MonoBehaviour, so it runs its coroutines through
    /// m_attachComponent.StartCoroutine.
    /// </summary>
    public class PvpWaitingUI
    {
        /// <summary>
        /// Sideways spacing step for GetPosition. It is also the lower bound of the opponents'
        /// random pose delay.
        /// </summary>
        private const float RightSequence = 0.1f;
        /// <summary>
        /// World units added along the camera's forward axis for each order step in GetPosition.
        /// </summary>
        private const float DepthOffset = 7.0f;

        /// <summary>
        /// Holds the single local creature made in the constructor. Dispose destroys it.
        /// </summary>
        private readonly List<CreatureScript> m_showWindowMyCreatures = new List<CreatureScript>();
        /// <summary>
        /// Filled by OnOtherPlayerJoin and emptied by OnOtherPlayerLeave. OnReceiveActiviconPacket
        /// searches it by NetID.
        /// </summary>
        private readonly List<CreatureScript> m_showWindowOpponents = new List<CreatureScript>();

        private readonly AttachComponent m_attachComponent;
        private readonly System.Action m_onReady;
        private readonly System.Action m_onExit;
        private GameObject m_showWindowCameraInstance;

        /// <summary>
        /// Map display name. It stays empty when MapTable has no entry for the current map.
        /// </summary>
        private readonly string m_title = string.Empty;

        /// <summary>
        /// Fog state captured by DisableFog before it switches fog off, so RestoreFog can put the
        /// scene back as it was.
        /// </summary>
        private bool m_fogBackup;

        /// <summary>
        /// Shift applied to the show-window camera object. GetPosition derives positions from that
        /// camera, so the creatures are placed around the shifted camera as well.
        /// </summary>
        private readonly Vector3 OFFSET = new Vector3(1000, 1000, 1000);

        /// <summary>
        /// Null only until the constructor runs. After that it holds either the league info from
        /// ChallengeModeDataManager or the zeroed default from makeDefaultRankingLeagueInfo.
        /// </summary>
        private ServerLibrary.Packets.RankingLeagueInfo PlayerAsyncPVPRankingInfo;

        // player : 남겨야 하는 애 
        // enemy : 적으로 나오는 애
        private readonly float[] m_playerRotateY = { 63, 115, 90, 63, 115, 90 };
        /// <summary>
        /// Both rotation tables have six entries and are indexed by ClassID, so a class id outside
        /// 0 to 5 throws.
        /// </summary>
        private readonly float[] m_enemyRotateY = { -117, -90, -135, -117, -90, -135 };

        /// <summary>
        /// The order matters here: GetPosition needs m_showWindowCameraInstance, and the first
        /// dialog update needs PlayerAsyncPVPRankingInfo to be non-null.
        /// </summary>
        public PvpWaitingUI(GameObject cameraPrefab, Material bgMaterial, AttachComponent attachComponent, System.Action onReady, System.Action onExit)
        {
            if (Engine.Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo != null)
            {
                PlayerAsyncPVPRankingInfo = Engine.Engine.Instance.ChallengeModeDataManager.AsyncPVPLeagueInfo;
            }
            m_attachComponent = attachComponent;
            m_onReady = onReady;
            m_onExit = onExit;
            // Scene lights stay hidden until Dispose calls Util.RestoreSceneLights.
            Util.HideSceneLights();

            m_showWindowCameraInstance = Object.Instantiate(cameraPrefab) as GameObject;
            Camera showWindowCamera = m_showWindowCameraInstance.GetComponent<Camera>();
            Util.SetShowWindowCameraClearFlag(showWindowCamera);
            var swScript = m_showWindowCameraInstance.GetComponent<ShowWindowScript>();
            if(swScript != null)
            {
                // Only applied when the prefab has a ShowWindowScript. Because it sits on the
                // camera's object, the camera itself moves by OFFSET.
                swScript.transform.position += OFFSET;

                swScript.SetBackgroundMaterial( bgMaterial );
            }

            // title.
            MapID mapID = Engine.Engine.Instance.MapID;
            // Any missing map entry falls back to an empty title, so later dialog updates never
            // receive null.
            MapTable.MapInfo info = MapTable.Get(mapID);
            if (info == null)
                m_title = string.Empty;
            else
                m_title = info.DisplayName;

            UIContainer uiContainer = Engine.Engine.Instance.UIRoot.GetComponentInChildren<UIContainer>();
            // Clears the UI scene before the dialog is created further down.
            uiContainer.ClearScene();

            // Order 0 on the player side gives the viewport point (0.2, 0.2) at a depth of 18
            // units in front of the camera.
            Vector3 pos = GetPosition(0, false);
            Quaternion rot = Quaternion.Euler(0.0f, m_playerRotateY[Engine.Engine.Instance.PlayerInfo.ClassID], 0.0f);
            CreatureScript showWindowMyCreature = Engine.Engine.CreateShowWindowCreature(Engine.Engine.Instance.PlayerInfo, pos, rot, true, true);
            showWindowMyCreature.ForceNextState(true);
            showWindowMyCreature.SetPetHideMode(true);

            m_showWindowMyCreatures.Add(showWindowMyCreature);

            WaitingRoomCreatureHandler wrcHandler = Engine.Engine.Instance.ChatManager.WaitingRoomCreatureHandler;
            // Registered under the local net id so the waiting-room handler can resolve it.
            // Dispose removes it through ClearAll.
            wrcHandler.Add(wrcHandler.MyPlayerNetID, showWindowMyCreature);
            
            m_attachComponent.CreatePvpWaitingDialog(OnReady, OnExit, null);
            // The default is made after the dialog exists but before the first update, which reads
            // all three fields.
            if( PlayerAsyncPVPRankingInfo == null )
            {
                PlayerAsyncPVPRankingInfo = makeDefaultRankingLeagueInfo();
            }
            // First update: the opponent fields are still -1, no opponent creature is passed, the
            // text is the waiting message and the time frame is 0.
            m_attachComponent.PvpWaitingDialogUpdate(PlayerAsyncPVPRankingInfo.LeagueClass, PlayerAsyncPVPRankingInfo.Ranking, PlayerAsyncPVPRankingInfo.SuccessiveWin, Engine.Engine.Instance.PlayerInfo,otherMemberLeague, otherMemberRank, otherMemberSuccessiveWin, null, UIStringDatas.GetStringData(UIStringDatas.StringData.WaitingForOtherPlayer), 0);
            m_attachComponent.PvpWaitingDialogCreatureInfo(showWindowMyCreature, null);
            InitChat();

            DisableFog();
        }

        /// <summary>
        /// Places a creature in front of the show-window camera. The player side uses viewport x
        /// 0.2 and the enemy side uses the mirrored 0.8. For order n above 0, the point moves n
        /// times DepthOffset forward and sideways by (0.1 + 0.1n)·n/2: n=1 gives 0.1, n=2 gives 0.3
        /// and n=3 gives 0.6. On the enemy side the sideways direction is flipped. Both calls in
        /// this class pass order 0.
        /// </summary>
        private Vector3 GetPosition(int order, bool isEnemy)
        {
            Vector3 screenPosOrigin = new Vector3(0.2f, 0.2f, 18.0f);
            if (isEnemy)
            {
                screenPosOrigin.x = 1.0f - screenPosOrigin.x;
            }
            Camera camera = m_showWindowCameraInstance.GetComponent<Camera>();
            Vector3 screenWorldPosition = camera.ViewportToWorldPoint(screenPosOrigin);

            if (order == 0)
            {
                return screenWorldPosition;
            }
            Vector3 forward = camera.transform.rotation * Vector3.forward;
            Vector3 right = camera.transform.rotation * Vector3.right;
            if (isEnemy)
            {
                right *= -1;
            }
            // A triangular sum of RightSequence steps, so each further order moves one step more
            // to the side than the one before.
            float offsetX = (RightSequence + RightSequence * order) * order / 2f;
            return screenWorldPosition + forward * DepthOffset * order + right * offsetX;
        }

        private void InitChat()
        {
            // Chat types passed to UIContainer.InitChat for sending.
            ChatType[] sendChatFilter = new ChatType[]
            {
                ChatType.All,
                ChatType.Village,
                ChatType.Whisper,
                ChatType.Guild,
            };
            Engine.Engine.Instance.UIContainer.InitChat(sendChatFilter, 1.0f);
        }

        private void DisableFog()
        {
            m_fogBackup = RenderSettings.fog;
            RenderSettings.fog = false;
        }
        private void RestoreFog()
        {
            RenderSettings.fog = m_fogBackup;
        }

        /// <summary>
        /// Sends the map title and a time frame of 5 to the dialog, then runs the caller's ready
        /// callback. It relies on the constructor having made PlayerAsyncPVPRankingInfo non-null.
        /// </summary>
        private void OnReady()
        {
            int timeFrame = 5;
            m_attachComponent.PvpWaitingDialogUpdate(PlayerAsyncPVPRankingInfo.LeagueClass, PlayerAsyncPVPRankingInfo.Ranking, PlayerAsyncPVPRankingInfo.SuccessiveWin, Engine.Engine.Instance.PlayerInfo, otherMemberLeague, otherMemberRank, otherMemberSuccessiveWin, null, m_title, string.Empty, timeFrame);

            m_onReady.Invoke();
        }


        private void OnExit()
        {
            m_onExit.Invoke();
        }
        /// <summary>
        /// Zero league, rank and win streak, used when the player has no async PvP league info.
        /// </summary>
        ServerLibrary.Packets.RankingLeagueInfo makeDefaultRankingLeagueInfo()
        {
            ServerLibrary.Packets.RankingLeagueInfo result = new ServerLibrary.Packets.RankingLeagueInfo();

            result.LeagueClass = 0;
            result.Ranking = 0;
            result.SuccessiveWin = 0;

            return result;
        }

        /// <summary>
        /// These stay -1 until an opponent joins. OnOtherPlayerLeave does not reset them, so its
        /// update still shows the last opponent's numbers.
        /// </summary>
        int otherMemberLeague = -1;
        int otherMemberRank = -1;
        int otherMemberSuccessiveWin = -1;
        /// <summary>
        /// Handles an opponent joining. It updates the dialog with the opponent's data and a time
        /// frame of 5, creates the opponent creature at enemy order 0, and starts the pose on every
        /// creature. It then registers the opponent with the waiting-room handler.
        /// </summary>
        public void OnOtherPlayerJoin(int league, int rank, int successiveWin, CreatureInfo creatureInfo)
        {
            this.otherMemberLeague = league;
            this.otherMemberRank = rank;
            this.otherMemberSuccessiveWin = successiveWin;

            int timeFrame = 5;
            // Repeats the constructor's default so this method works even if the field is still
            // null here.
            if (PlayerAsyncPVPRankingInfo == null)
            {
                PlayerAsyncPVPRankingInfo = makeDefaultRankingLeagueInfo();
            }
            m_attachComponent.PvpWaitingDialogUpdate(PlayerAsyncPVPRankingInfo.LeagueClass, PlayerAsyncPVPRankingInfo.Ranking, PlayerAsyncPVPRankingInfo.SuccessiveWin, Engine.Engine.Instance.PlayerInfo, league, rank ,successiveWin, creatureInfo, m_title, string.Empty, timeFrame);

            Vector3 pos = GetPosition(0, true);
            // The opponent's ClassID must be 0 to 5 for m_enemyRotateY.
            Quaternion rot = Quaternion.Euler(0.0f, m_enemyRotateY[creatureInfo.ClassID], 0.0f);
            CreatureScript showWindowCreature = Engine.Engine.CreateShowWindowCreature(creatureInfo, pos, rot, false, true);
            showWindowCreature.SetPetHideMode(true);

            m_showWindowOpponents.Add(showWindowCreature);

            m_attachComponent.PvpWaitingDialogCreatureInfo(null, showWindowCreature);

            // The local creatures pose with no delay. Each opponent waits a random 0.1 to 0.3
            // seconds, so the two sides do not start in the same frame.
            foreach (CreatureScript show in m_showWindowMyCreatures)
            {
                m_attachComponent.StartCoroutine(FightPoseWithDelay(show, 0f));
            }
            foreach (CreatureScript show in m_showWindowOpponents)
            {
                m_attachComponent.StartCoroutine(FightPoseWithDelay(show, UnityEngine.Random.Range(RightSequence, 0.3f)));
            }
            WaitingRoomCreatureHandler wrcHandler = Engine.Engine.Instance.ChatManager.WaitingRoomCreatureHandler;
            wrcHandler.Add(showWindowCreature.NetID, showWindowCreature);
        }

        /// <summary>
        /// Waits for the delay, then plays the start animation followed by the stand animation. The
        /// reference is checked after the wait, since the creature may have been removed during it.
        /// </summary>
        private IEnumerator FightPoseWithDelay(CreatureScript showWindowMyCreature, float delay)
        {
            yield return new WaitForSeconds(delay);
            if (showWindowMyCreature == null)
            {
                yield break;
            }
            // For pose sync.
            showWindowMyCreature.Acting(
                                        new[] { "pvp_lobby_start", "pvp_lobby_stand" }, false, 0, null, 0, false, 0, false,
                                        Turn.NotChange, Turn.NotChange, true, false, false, false, false, true, true,
                                        true, true, false, null, false, false);
            showWindowMyCreature.ForceNextState(true);


        }

        /// <summary>
        /// Shows the "player out" message and unregisters every opponent from the waiting-room
        /// handler before destroying it. The list is then emptied so a later join starts with a
        /// fresh opponent.
        /// </summary>
        public void OnOtherPlayerLeave()
        {
            m_attachComponent.PvpWaitingDialogUpdate(PlayerAsyncPVPRankingInfo.LeagueClass, PlayerAsyncPVPRankingInfo.Ranking, PlayerAsyncPVPRankingInfo.SuccessiveWin, Engine.Engine.Instance.PlayerInfo,otherMemberLeague, otherMemberRank, otherMemberSuccessiveWin, null, m_title, UIStringDatas.GetStringData(UIStringDatas.StringData.PlayerOutAndWaitingForOtherPlayer), 0);


            foreach (CreatureScript show in m_showWindowOpponents)
            {
                Engine.Engine.Instance.ChatManager.WaitingRoomCreatureHandler.Clear(show.NetID);
                show.DestroyNow(true);
            }
            m_showWindowOpponents.Clear();
        }

        /// <summary>
        /// Tears down everything the constructor set up: the dialog, the camera, the scene lights,
        /// all creatures and the fog. It then clears every handler registration and flushes the
        /// asset heap.
        /// </summary>
        public void Dispose()
        {
            m_attachComponent.PvpDialogDestroy();

            Object.Destroy(m_showWindowCameraInstance);
            m_showWindowCameraInstance = null;
            Util.RestoreSceneLights();

            foreach (CreatureScript show in m_showWindowMyCreatures)
            {
                show.DestroyNow(true);
            }
            m_showWindowMyCreatures.Clear();
            foreach (CreatureScript show in m_showWindowOpponents)
            {
                show.DestroyNow(true);
            }
            RestoreFog();

            Engine.Engine.Instance.ChatManager.WaitingRoomCreatureHandler.ClearAll();

            AssetBundleUtil.FlushAssetsHeap();
        }

        /// <summary>
        /// Forwards the packet's state to the opponent whose NetID matches. A packet with no
        /// matching opponent does nothing.
        /// </summary>
        public void OnReceiveActiviconPacket(MultiBattleActiviconPacket packet)
        {
            foreach (CreatureScript show in m_showWindowOpponents)
            {
                if (show.NetID == packet.NetID)
                {
                    show.Activicon(packet.State);
                }
            }
        }
    }
}
