/*
 * Shows a loading icon, waits TimeDelay seconds, then loads the scene named in the static
 * sNextSceneName, which must be set before this scene starts; if it is empty, a warning is logged
 * and no scene is loaded.
 */
using UnityEngine;

public class FormLoader : MonoBehaviour {
	
    public float    TimeDelay = 1.0f;
    public static string sNextSceneName;
    
	void OnEnable ()
    {
	}
	
	//---------------------
	void Start()
	{
		GeneralPlugins.StartLoadIcon();
		Invoke("LoadScene", TimeDelay);
	}
	
	//------------------------
	void LoadScene()
	{
		if ( !string.IsNullOrEmpty(sNextSceneName) )
		{
			Application.LoadLevel(sNextSceneName);
		}
        else
        {
        	Debug.LogWarning("Error - NextSceneName not set");
		}
	}
}
