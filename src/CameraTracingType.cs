/// <summary>
/// Camera tracing modes from Off 0 to LookAheadToBattlePosition 6.
/// </summary>
public enum CameraTracingType
{
	Off          = 0,
	TracingTarget= 1,
	Enemy        = 2,
	MyTeam       = 3,
	All          = 4,
	StageTrigger = 5,
	LookAheadToBattlePosition = 6,
}
