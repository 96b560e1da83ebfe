// Stand-in for UnityEngine.ParticleSystem (Unity engine): records stops and the velocity-over-lifetime speed.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        float speedModifierMultiplier = 1;

        public bool isStopped { get; private set; }

        /// <summary>Like the engine's module: a handle whose setters write through to its system.</summary>
        public VelocityOverLifetimeModule velocityOverLifetime => new VelocityOverLifetimeModule(this);

        public void Stop()
        {
            isStopped = true;
        }

        public struct VelocityOverLifetimeModule
        {
            readonly ParticleSystem system;

            internal VelocityOverLifetimeModule(ParticleSystem system)
            {
                this.system = system;
            }

            public float speedModifierMultiplier
            {
                get => system.speedModifierMultiplier;
                set => system.speedModifierMultiplier = value;
            }
        }
    }
}
