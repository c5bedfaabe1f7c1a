/*
 * Declares a flag telling whether a behaviour is the singleton object.
 */
namespace Assets.Script.Engine
{
    interface ISingletonMonoBehaviour
    {
        bool isSingletonObject { get; }
    }
}
