// Stand-in for UnityEngine.ParticleSystem: keeps the particles set on it; nothing is simulated or drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public int maxParticles = 1000;

		Particle[] _particles = new Particle[0];

		public int GetParticles(Particle[] particles)
		{
			int count = Mathf.Min(particles.Length, _particles.Length);
			System.Array.Copy(_particles, particles, count);
			return count;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			size = Mathf.Min(Mathf.Min(size, particles.Length), maxParticles);
			_particles = new Particle[size];
			System.Array.Copy(particles, _particles, size);
		}

		public struct Particle
		{
			public Color32 color { get; set; }
		}
	}
}
