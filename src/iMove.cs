/// <summary>
/// Base of the movers (UnitMover, UnitMoverPath, DestructableMove), reached through Container.Move.
/// </summary>
public abstract class iMove : ContainerComponent
{
}
