/*
 * Holds one ranking row for a player: identity, class, icon, rank and the scores of the ranking it
 * came from. Each constructor fills only the fields its ranking kind supplies, so the rest keep
 * default values of zero, null or false. Readers must therefore know which constructor made the
 * object. Every constructor builds CharacterInfo as the readable level, a space, then the creature
 * name.
 */
using ServerLibrary.Packets;

public class CharacterData
{
    public readonly UserID UserId;
    public readonly string IconURL;
    public readonly ClassID ClassID;
    /// <summary>
    /// Rangking, League and CheerCount can be changed after construction; the other fields are
    /// readonly.
    /// </summary>
    public int Rangking;
    public readonly int InfinityTowerLevel;
    public readonly int AbyssDungeonLevel;
    public readonly int AbyssDungeonHp;
    public readonly int Stage;
    public readonly string Time;
    public int League;
    public readonly string CharacterInfo;
    public readonly string CharacterPoint;    
    public int CheerCount;
    public readonly int m_rendererIndex;
    public readonly bool m_isMyself;
    public readonly string GuildName;

    public readonly long RankingScore;

    public readonly Level m_level;
    public readonly string m_creatureName;

    /// <summary>
    /// Tower and stage ranking: the ranking score defaults to 0 and League is not set.
    /// </summary>
    public CharacterData(UserID id, string iconURL, ClassID classID, int ranking, int towerLevel, int stage, Level level, string name, string point, string time, int index, long rankingScore = 0, bool isMySelf = false)
    {
        UserId = id;
        IconURL = iconURL;
        ClassID = classID;
        Rangking = ranking;
        Stage = stage;
        InfinityTowerLevel = towerLevel;
        CharacterInfo = Util.MakeReadableLevel(level) + " " + name;
        CharacterPoint = point;
        Time = time;
        m_rendererIndex = index;
        RankingScore = rankingScore;
        m_isMyself = isMySelf;
        m_level = level;
        m_creatureName = name;
    }

    /// <summary>
    /// League ranking. Unlike the constructor above, it requires a ranking score and does not set
    /// the tower level.
    /// </summary>
    public CharacterData(UserID id, string iconURL, ClassID classID, int ranking, int stage, Level level, string name, string point, string time, int league, int index, long rankingScore, bool isMySelf = false)
    {
        UserId = id;
        IconURL = iconURL;
        ClassID = classID;
        Stage = stage;
        Rangking = ranking;
        CharacterInfo = Util.MakeReadableLevel(level) + " " + name;
        CharacterPoint = point;
        Time = time;
        m_rendererIndex = index;
        League = league;
        RankingScore = rankingScore;
        m_isMyself = isMySelf;
        m_level = level;
        m_creatureName = name;
    }

    /// <summary>
    /// Abyss dungeon ranking: map grade and hp fill the abyss fields, while the point text and
    /// stage stay unset.
    /// </summary>
    public CharacterData(UserID id, string iconURL, ClassID classID, int ranking, int mapGrade, Level level, string name, int index, string time, int hp, long rankingScore, bool isMySelf = false)
    {
        UserId = id;
        IconURL = iconURL;
        ClassID = classID;
        Rangking = ranking;
        AbyssDungeonLevel = mapGrade;
        CharacterInfo = Util.MakeReadableLevel(level) + " " + name;
        m_rendererIndex = index;
        m_isMyself = isMySelf;
        RankingScore = rankingScore;
        Time = time;
        AbyssDungeonHp = hp;
        m_level = level;
        m_creatureName = name;
    }

    /// <summary>
    /// Free-for-all rankers: the rank score becomes the point text only, so RankingScore stays 0,
    /// and no icon or renderer index is set.
    /// </summary>
    public CharacterData(FreeForAllRankerInfo info, bool isMySelf = false)
    {
        UserId = info.UserId;
        Rangking = info.Ranking;
        CharacterPoint = info.RankScore.ToString();
        CharacterInfo = Util.MakeReadableLevel(info.Level) + " " + info.CreatureName;
        ClassID = info.ClassID;
        m_isMyself = isMySelf;
        m_level = info.Level;
        m_creatureName = info.CreatureName;
    }

    /// <summary>
    /// Elite raid rankers: the rank score fills both the point text and RankingScore.
    /// </summary>
    public CharacterData(EliteRaidRankerInfo info, bool isMySelf = false)
    {
        UserId = info.UserID;
        Rangking = info.Ranking;
        CharacterPoint = info.RankScore.ToString();
        RankingScore = info.RankScore;
        CharacterInfo = Util.MakeReadableLevel(info.Level) + " " + info.CreatureName;
        ClassID = info.ClassID;
        m_isMyself = isMySelf;
        m_level = info.Level;
        m_creatureName = info.CreatureName;
    }

    /// <summary>
    /// Last-week totals: play time in milliseconds is formatted into Time, and m_level is built
    /// from the level value with new Level instead of being assigned directly. RankingScore stays
    /// 0.
    /// </summary>
    public CharacterData(LastWeekTotalRankerInfo info, string iconURL, int index, bool isMySelf = false)
    {
        UserId = info.UserID;
        ClassID = info.ClassID;
        Rangking = info.Ranking;
        CharacterPoint = info.RankScore.ToString();
        CharacterInfo = Util.MakeReadableLevel(info.Level) + " " + info.CreatureName;
        InfinityTowerLevel = info.InfinityTowerLevel;
        Stage = info.Stage;
        Time = UIUnitConverter.ConvertMilliseconds(info.PlayTime);
        IconURL = iconURL;
        m_rendererIndex = index;
        CheerCount = info.CheerCount;
        m_isMyself = isMySelf;
        GuildName = info.GuildName;
        m_level = new Level(info.Level);
        m_creatureName = info.CreatureName;
    }
}
