using Xunit;

/// <summary>
/// Tests that set Engine.Instance or load static tables run one at a time.
/// </summary>
[CollectionDefinition("Engine", DisableParallelization = true)]
public class EngineCollection
{
}
