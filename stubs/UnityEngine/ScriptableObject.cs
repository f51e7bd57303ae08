// stand-in of UnityEngine.ScriptableObject and TextAsset (assets read by Resources.Load)
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}
}
