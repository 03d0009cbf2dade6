/// <summary>
/// Damage animation part of a unit, reached through Container.animation (HP plays it on a hit).
/// </summary>
public abstract class DamageAnimation : ContainerComponent
{
}
