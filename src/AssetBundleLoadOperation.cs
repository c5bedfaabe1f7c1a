/// <summary>
/// A piece of bundle work the core advances each frame. Update returns true while work remains;
/// IsDone tells the waiting caller that the work has ended, with Error set if it failed.
/// </summary>
public abstract class AssetBundleLoadOperation
{
    public abstract bool Update();

    public abstract bool IsDone();

    public virtual string Error
    {
        get { return null; }
    }

    /// <summary>
    /// Called when the core is cleared while the operation is still running.
    /// </summary>
    public virtual void ForceDestroy()
    {
    }
}
