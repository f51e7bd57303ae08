// stand-in of UnityEngine.ParticleEmitter and ParticleAnimator: they count what is emitted
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool enabled { get; set; } = true;
		public bool emit { get; set; } = true;
		public float minEmission { get; set; } = 50f;
		public float maxEmission { get; set; } = 50f;
		public float minSize { get; set; } = 0.1f;
		public float maxSize { get; set; } = 0.1f;
		public float minEnergy { get; set; } = 3f;
		public float maxEnergy { get; set; } = 3f;
		public int particleCount { get; private set; }

		public void Emit() { Emit(Random.Range((int)minEmission, (int)maxEmission + 1)); }
		public void Emit(int count) { particleCount += count; }
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { particleCount++; }
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity) { particleCount++; }
		public void ClearParticles() { particleCount = 0; }
	}

	public class ParticleAnimator : Component
	{
		public Color[] colorAnimation { get; set; } = new Color[] { Color.white, Color.white, Color.white, Color.white, Color.white };
		public bool autodestruct { get; set; }
	}
}
