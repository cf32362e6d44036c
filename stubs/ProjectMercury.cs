// Stand-in for the Mercury particle engine (ProjectMercury), which the particle tool uses and which is not served.
// Only what the app calls: the static Emitter.VelocityRatio that StartParticleComp sets, and the emitter that
// UIImageParticleMaskView triggers at the finger, moves every frame and draws. Particles are released in a burst in
// random directions, slow down by friction until they settle, and stay until the emitter is cleared.

using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace ProjectMercury.Emitters
{
    /// <summary>
    /// Releases particles of one texture at a point and moves them. Positions, speeds and sizes are in the units of
    /// the space the emitter is drawn in (the picture's pixels in the particle tool).
    /// </summary>
    public class Emitter
    {
        /// <summary>Multiplies every release speed; StartParticleComp sets it from the picture's width.</summary>
        public static float VelocityRatio = 1;

        struct Particle
        {
            public Vector2 Position, Velocity;
            public float Rotation, Spin, Scale;
        }

        static readonly Random Rnd = new Random();
        readonly List<Particle> Particles = new List<Particle>();

        /// <summary>Particles released by one Trigger.</summary>
        const int ReleaseQuantity = 2;
        /// <summary>Release speed, per second, before VelocityRatio; each particle gets half to all of it.</summary>
        const float ReleaseSpeed = 40;
        /// <summary>Each particle is up to this part smaller than ReleaseScale.</summary>
        const float ScaleVariation = 0.5f;
        /// <summary>The share of speed and spin lost per second is 1 - e^-Friction.</summary>
        const float Friction = 2.5f;
        /// <summary>The most particles alive; a Trigger beyond it releases nothing.</summary>
        const int Budget = 5000;

        public Texture2D ParticleTexture;
        /// <summary>The size of a new particle's longer side.</summary>
        public float ReleaseScale = 32;

        public int ActiveParticlesCount
        {
            get { return Particles.Count; }
        }

        /// <summary>
        /// Releases ReleaseQuantity particles at position, each in a random direction with a random rotation.
        /// </summary>
        public void Trigger(Vector2 position)
        {
            for (int i = 0; i < ReleaseQuantity && Particles.Count < Budget; i++)
            {
                float angle = (float)(Rnd.NextDouble() * MathHelper.TwoPi);
                float speed = ReleaseSpeed * VelocityRatio * (0.5f + (float)Rnd.NextDouble() * 0.5f);
                Particles.Add(new Particle()
                {
                    Position = position,
                    Velocity = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle)) * speed,
                    Rotation = (float)(Rnd.NextDouble() * MathHelper.TwoPi),
                    Spin = (float)(Rnd.NextDouble() * 2 - 1) * MathHelper.Pi,
                    Scale = ReleaseScale * (1 - ScaleVariation * (float)Rnd.NextDouble()),
                });
            }
        }

        /// <summary>Moves and turns every particle by seconds of time, slowing it by friction.</summary>
        public void Update(float seconds)
        {
            float keep = (float)Math.Exp(-Friction * seconds);
            for (int i = 0; i < Particles.Count; i++)
            {
                Particle p = Particles[i];
                p.Position += p.Velocity * seconds;
                p.Rotation += p.Spin * seconds;
                p.Velocity *= keep;
                p.Spin *= keep;
                Particles[i] = p;
            }
        }

        /// <summary>Draws every particle, centred on its position, into a batch the caller has begun.</summary>
        public void Draw(SpriteBatch sBatch)
        {
            Vector2 origin = new Vector2(ParticleTexture.Width / 2f, ParticleTexture.Height / 2f);
            float size = Math.Max(ParticleTexture.Width, ParticleTexture.Height);
            foreach (Particle p in Particles)
                sBatch.Draw(ParticleTexture, p.Position, null, Color.White, p.Rotation, origin, p.Scale / size, SpriteEffects.None, 0);
        }

        /// <summary>Removes every particle.</summary>
        public void Clear()
        {
            Particles.Clear();
        }
    }
}
