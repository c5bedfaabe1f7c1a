using Xunit;

// Engine.Instance, the static tables and the stand-ins' statics are shared by the whole process:
// the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Tests that set Engine.Instance or load static tables.
/// </summary>
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
