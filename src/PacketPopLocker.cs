/// <summary>
/// A shared Locked flag; Engine's instance is passed to each new ClientNetwork, so those networks
/// share one flag.
/// </summary>
public class PacketPopLocker
{
    public bool Locked;
}
