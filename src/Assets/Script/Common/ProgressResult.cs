/*
 * Result a reconnect step reports through its callback: KeepGoing or Abort.
 */
namespace Assets.Script.Common
{
    public enum ProgressResult
    {
        KeepGoing,
        Abort
    }
}
