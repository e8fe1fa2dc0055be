/// <summary>
/// Something that a GameEvent calls when it is raised.
/// </summary>
public interface IGameEventListener
{
    void OnEventRaised(Collectable collectable);
}
