/// <summary>
/// The project's particle emitter, reached through Container.Particles.
/// </summary>
public abstract class AnimatedParticles : ContainerComponent
{
}
