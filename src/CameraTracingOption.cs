using UnityEngine;

/// <summary>
/// How the camera keeps more than the player in view in the current (sub)stage: what it traces,
/// the distance offsets it may take, whether only on-screen targets count, and the stage it
/// looks ahead to. Init puts it back to off.
/// </summary>
public class CameraTracingOption
{
	public CameraTracingType TracingType { get; set; }
	public float ControlDistMin { get; set; }
	public float ControlDistMax { get; set; }
	public bool CheckIsInScreenFlag { get; set; }
	public Transform TracingStage { get; set; }

	public CameraTracingOption()
	{
		Init();
	}

	public void Init()
	{
		TracingType = CameraTracingType.Off;
		ControlDistMin = 0f;
		ControlDistMax = 0f;
		CheckIsInScreenFlag = true;
		TracingStage = null;
	}
}
