/// <summary>
/// Contract for anything that exposes a read-only Name string.
/// </summary>
public interface IGameDataProperty
{
    string Name { get; }
}
