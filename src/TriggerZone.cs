/*
 * Unpauses the linked spawner the first time a BeetlzTerminator enters, unless the game is paused;
 * either way, the zone acts only once.
 */
using UnityEngine;

public class TriggerZone : MonoBehaviour {
	bool isWork;
	public Spawner1 spawner;
    void OnTriggerEnter2D(Collider2D col)
    {
		if(isWork) {
			return;
		}
		var bugsTerminator = col.GetComponent<BeetlzTerminator>();
		if(bugsTerminator) {
			isWork = true;
			if(!GameSceneManager.GetPause()) {
          		spawner.isPaused = false;
			}
		}       
    }
}
