/*
 * Static helpers that turn village server packets into scene creatures. Enter packets create a
 * user creature and then draw its state bubble. Leave, guild-change and state-change packets look
 * the creature up by NetID and return silently when it is missing. DisplayCreatureState builds the
 * bubble text from the user state, match room and map table.
 */
using System;

using Assets.Script.Common;
using Assets.Script.Engine;

using ServerLibrary;
using ServerLibrary.Packets;

using UnityEngine;

/// <summary>
/// 村のログィク（パック操作）
/// </summary>
public class VillageLogicPackProcessScript
{
    /// <summary>
    /// 村のユーザー（User)生成
    /// </summary>
    /// <param name="packet">村のユーザー記入情報パケット</param>
    /// <param name="isMyteam">ユーザーの体系が同じか判定</param>
    /// <param name="isGrabWeapon">ユーザーの武器持つ状態か判定</param>
    /// <returns>生成されたユーザー（CreatureScript）を返す</returns>
    public static CreatureScript CreateVillageUser(VillageUserEnterPacket packet, bool isMyteam, bool isGrabWeapon)
    {
        // Spawns the creature by class ID at the packet's position and yaw, with no HP bar but
        // with a name mark. After init it copies the user ID, name and guild data, then makes the
        // creature undeadable and standing.
        var playerInfo = packet.PlayerInfo;
        Vector3 playerPos = packet.Position;
        float playerRot = packet.Rotation;

        var playerCreature = Engine.Instance.InstantiateCreature(playerInfo.ClassID, playerPos, playerRot);
        playerCreature.GrabWeapon(isGrabWeapon);
        playerCreature.HasHpBar = false;
        playerCreature.HasNameMark = true;
        // Village users are other players: not under this client's control and not the player.
        playerCreature.InitCreature(
            playerInfo,
            isUnderMyControl: false,
            isMySelf: false,
            isMyTeam: isMyteam,
            higherLightQuality: CreatureShaderUtil.LightQuality.OnePixelLight);

        playerCreature.SetUserID(playerInfo.UserID);
        playerCreature.SetUserName(playerInfo.UserName);
        playerCreature.SetGuildName(playerInfo.GuildName);
        playerCreature.SetGuildMarkInfo(playerInfo.GuildEmblemMiniInfo);
        playerCreature.Undeadable = true;
        playerCreature.Stand();
        playerCreature.ForceNextState(true);

        return playerCreature;
    }

    /// <summary>
    /// 同じ場所にいるユーザーのステート表示
    /// </summary>
    /// <param name="state">本村のユーザーの認証ステート</param>
    /// <param name="user">本村の生成されたユーザー（CreatureScript Instance）</param>
    /// <param name="mapID">マップID</param>
    /// <param name="matchRoomID">ユーザーマッチルームID</param>
    public static void DisplayCreatureState(VillageUserState state, CreatureScript user, MapID mapID, int matchRoomID)
    {
        // The match map and room are stored for every state, including states that draw no bubble.
        user.MatchMapID = mapID;
        user.MatchRoomID = matchRoomID;

        // States other than BATTLE, AGIT and VILLAGE_NORMAL leave the bubble unchanged.
        if(state == VillageUserState.BATTLE) //同列にBattleステートならBattleのマップ名とマルチ戦を示す。
        {
            string localString = string.Empty;

            // A room ID other than -1 starts the text with the waiting label. With -1 the text
            // starts empty, so it begins with a space.
            if(matchRoomID != -1)
            {
                localString = UIStringDatas.GetStringData(UIStringDatas.StringData.Waiting);
            }

            string mapString = string.Empty;
            var mapInfo = MapTable.Get(mapID);

            // An unknown map adds no combat-type label and leaves the map name empty.
            if(mapInfo != null)
            {
                mapString = mapInfo.DisplayName;

                if(mapInfo.CombatType == CombatType.Normal)
                {
                    // For Normal maps, UserStateString appends the elite or normal stage label.
                    localString = UserStateString(mapInfo, localString);
                }
                else if(mapInfo.CombatType == CombatType.Coop)
                {
                    localString += " " + UIStringDatas.GetString(UIStringDatas.StringData.UserStateRaid);
                }
                else if(mapInfo.CombatType == CombatType.EliteRaid)
                {
                    localString += " " + UIStringDatas.GetString(UIStringDatas.StringData.UserStateEliteRaid);
                }
                else if(mapInfo.CombatType == CombatType.Exploration)
                {
                    localString += " " + UIStringDatas.GetString(UIStringDatas.StringData.UserStateExploration);
                }
            }

            // @"\n" is the literal backslash-n pair, not a newline. Only the segment after the
            // first pair is used, so "A\nB" appends " B". The split always yields at least two
            // parts here, so index 1 exists.
            if(mapString.Contains(@"\n") == true)
            {
                string[] parseString = mapString.Split(new[] { @"\n" }, StringSplitOptions.None);

                localString += " " + parseString[1];
            }
            else
            {
                localString += " " + mapString;
            }

            user.CreateStateDisplayBubble(true, localString);
        }
        else if(state == VillageUserState.AGIT) //길드 창고/길드 방에 들어가 있음
        {
            // Agit users show the guild agit label and a visible guild mark.
            string localString = UIStringDatas.GetStringData(UIStringDatas.StringData.GuildAgitBtn);
            user.CreateStateDisplayBubble(true, localString);
            user.CreatureMark.SetVisibleGuildMark(true);
        }
        else if(state == VillageUserState.VILLAGE_NORMAL)
        {
            // Normal village users have their bubble hidden and their guild mark shown.
            user.CreateStateDisplayBubble(false, string.Empty);
            user.CreatureMark.SetVisibleGuildMark(true);
        }
    }

    /// <summary>
    /// ユーザーステートType（Normal / etc.)判定
    /// </summary>
    /// <param name="mapInfo">現在のマップデーター構造体</param>
    /// <param name="userStateString">ユーザーステート文字列</param>
    /// <returns>ユーザーステートType（Normal / etc.)によって文字列返し</returns>
    public static string UserStateString(MapTable.MapInfo mapInfo, string userStateString)
    {
        // Only the EliteStage1 display type selects the elite label. Every other type gets the
        // normal label, each appended after a space.
        bool isGetEliteMap = mapInfo.GetMapDisplayType == WorldMapDisplayType.EliteStage1;

        if(isGetEliteMap == true)
        {
            userStateString += " " + UIStringDatas.GetStringData(UIStringDatas.StringData.EliteStageInfo1);
        }
        else
        {
            userStateString += " " + UIStringDatas.GetStringData(UIStringDatas.StringData.NormalStageInfo1);
        }

        return userStateString;
    }

    /// <summary>
    /// 村のユーザーが入ってきた場合の処理
    /// </summary>
    /// <param name="packet">村のパケット（VillageUserEnterPacket)</param>
    /// <param name="isMyteam">ユーザーの体系が同じか判定</param>
    /// <param name="isGrabWeapon">ユーザーの武器持つ状態か判定</param>
    public static void OnVillageUserEnter(VillageUserEnterPacket packet, bool isMyteam, bool isGrabWeapon)
    {
        // The asset heap is flushed before the new user is created.
        AssetBundleUtil.FlushAssetsHeap();

        var playerCreature = CreateVillageUser(packet, isMyteam, isGrabWeapon);
        DisplayCreatureState(packet.State, playerCreature, packet.MapID, packet.MatchRoomID);
    }

    /// <summary>
    /// 村のユーザーが帰還する場合の処理
    /// </summary>
    /// <param name="packet">村のパケット（VillageUserLeavePacket)</param>
    public static void OnVillageUserLeave(VillageUserLeavePacket packet)
    {
        CreatureScript creature = Engine.Instance.CreatureRepository.Get(packet.NetID);

        if(creature == null)
        {
            return;
        }

        creature.DestroyNow(true);
        // The asset heap is flushed only after a user is actually destroyed.
        AssetBundleUtil.FlushAssetsHeap();
    }

    /// <summary>
    /// ユーザーがギルドから離脱・引退した場合の処理
    /// </summary>
    /// <param name="packet">村のパケット（VillageUserGuildNameChangedPacket)</param>
    public static void OnVillageUserGuildNameChanged(VillageUserGuildNameChangedPacket packet)
    {
        CreatureScript creature = Engine.Instance.CreatureRepository.Get(packet.NetID);

        if(creature == null)
        {
            return;
        }

        // When the packet is about the local player, its own guild name and mark are also updated.
        // The name mark is refreshed for every user found.
        if(Engine.Instance.Player.NetID == packet.NetID)
        {
            creature.SetMyGuildName(packet.GuildName, string.Empty);
            creature.SetMyGuildMark(packet.GuildEmblemMiniInfo);
        }

        creature.CreatureMark.SetChangeGuildName(packet.GuildName, string.Empty);
        creature.CreatureMark.SetChangeGuildMark(packet.GuildEmblemMiniInfo);
    }

    /// <summary>
    /// ユーザーステート Changeの場合
    /// </summary>
    /// <param name="packet">村のパケット（VillageChangeOtherUserStatePacket)</param>
    public static void OnOtherUserStateChange(VillageChangeOtherUserStatePacket packet)
    {
        // A NetID missing from the repository is ignored. Otherwise the bubble is rebuilt with the
        // same rules used on enter.
        CreatureScript user = Engine.Instance.CreatureRepository.Get(packet.NetID);

        if(user == null)
        {
            return;
        }

        DisplayCreatureState(packet.State, user, packet.MapID, packet.MatchRoomID);
    }
}
