/// <summary>
/// Handle whose only operation is Dispose, which ends the attachment it represents.
/// </summary>
public interface IAttachValueHandle
{
	void Dispose();
}
