/*
 * Room kinds; Normal and Elite alias NormalStage at 0 and EliteStage at 1.
 */
namespace Assets.Script.Engine
{
    public enum RoomType { NormalStage, EliteStage, NormalStageNoHaveStory, Normal = NormalStage, Elite = EliteStage };
}
