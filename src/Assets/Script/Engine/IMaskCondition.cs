/*
 * Declares a byte level per mask index that can be read, changed or reset.
 */
namespace Assets.Script.Engine
{
    public interface IMaskCondition
    {
        byte GetLevel(byte maskIndex);
        void ChangeLevel(byte maskIndex, byte level);
        void ResetLevel(byte maskIndex);
        void ResetAllLevels();
    }
}
