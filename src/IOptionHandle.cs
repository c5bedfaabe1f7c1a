using System;

/// <summary>
/// An option added to a creature's option manager; disposing it takes the option away again.
/// </summary>
public interface IOptionHandle : IDisposable
{
}
