using UnityEngine;

public class EtceteraActivityView : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	/// <summary>
	/// Both static calls are empty, so callers see no effect.
	/// </summary>
	public static void ShowActivityView ()
	{
	}
	
	public static void HideActivityView ()
	{
	}
}
