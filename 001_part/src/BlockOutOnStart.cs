/*
 * Stores its object in a static field, then destroys it at start if a server game ID exists, or
 * after fifteen real seconds.
 */
using UnityEngine;

public class BlockOutOnStart : MonoBehaviour
{
	public static GameObject theGO;

    private void Start() {
        theGO = gameObject;

        if(Game.nServerGameID > 0) {
            Destroy(gameObject);
        }
    }

    private void Update() {

        if(Time.realtimeSinceStartup > 15) {
            Destroy(gameObject);
        }

    }
}
