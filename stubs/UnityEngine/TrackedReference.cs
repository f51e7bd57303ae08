// stand-in of UnityEngine.TrackedReference (base of AnimationState): true when it exists
namespace UnityEngine
{
	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference exists) { return (object)exists != null; }
	}
}
