/*
 * The player's swatter. Smash converts the touch to world space and damages every non-trigger
 * Beetlz collider within a radius, then checks obstacles. SmashUp releases the pressed sprite.
 * Hitting an enabled DangerousObstacle with any smasher except Metallic moves it to its next
 * state. CheckHit uses that state to choose its weights.
 */
using UnityEngine;

public class Smasher : MonoBehaviour {

	[Header("Settings")]
	public int smasherId;
	public bool isNotDestructible;
	public SmasherState[] smasherStates;

	private int currentSmasherState;

	private AudioManagerElement audioSource;
	private Ray _ray;
	private RaycastHit hit;
    private float SplashRadius = .4f;
    float RadiusCoef =.1f;
	[Header("Advanced")]
	public GameObject OuchEffect;

	void Start () {
		audioSource = GetComponent<AudioManagerElement>();

		SetSmasherState();
	}

	public void Smash (Vector2 pos) {
        Vector2 posWorld = (Vector2)Camera.main.ScreenToWorldPoint( pos);
        // The radius scales with camera zoom: an orthographicSize of 5 gives 5/10 - 0.1 = 0.4.
        SplashRadius = Camera.main.orthographicSize/10 - RadiusCoef;
        SplashArea(posWorld);
        smasherStates[currentSmasherState].Press(true);
        transform.position = pos;
    }

	public void SmashUp () {
		smasherStates [currentSmasherState].Press (false);
	}

	public void BreakSmasher () {
		TouchField.ShowOuchEffect ();
		currentSmasherState++;
		// Clamped so repeated breaks stay on the last state instead of indexing past the array.
		currentSmasherState = Mathf.Clamp (currentSmasherState, 0, smasherStates.Length - 1);
		SetSmasherState ();
	}

	void SetSmasherState () {
		for (int i = 0; i < smasherStates.Length; i++) {
			smasherStates [i].normal.SetActive (i == currentSmasherState);
			smasherStates [i].pressed.SetActive (false);
		}
	}

	void SplashArea(Vector3 targetPoint)
	{
		int hitTargets = 0;
		Collider2D[] colls = Physics2D.OverlapCircleAll(targetPoint, SplashRadius);
		// Sound 0 plays on every swing; sound 1 marks a beetle that CheckHit lets escape.
		audioSource.Play(0);

		for (int i = 0; i < colls.Length; i++)
		{
			if (colls[i].isTrigger)
            {
				continue;
			}

			Beetlz beetlz = colls[i].GetComponent<Beetlz>();

			if (!beetlz)
            {
				continue;
			}

			// Each failed roll records a miss, and if nothing dies, the end of the method records
			// one more.
			if (!CheckHit())
            {
				audioSource.Play(1);
				GameSceneManager.AddPlayerMiss();
				continue;
			}

			bool killTarget;
			beetlz.AddDamage(out killTarget);
			
			if (killTarget) {
				hitTargets++;
			}
		}

		for (int i = 0; i < colls.Length; i++) {
			if (colls[i].isTrigger) {
				continue;
			}

			AudioManagerElement sfx = colls[i].GetComponent<AudioManagerElement>();

			DangerousObstacle obstacle = colls[i].GetComponent<DangerousObstacle>();

			if (obstacle && obstacle.enabled) {
				if (smasherId != (int)SmasherType.Metallic) {
					if (sfx) {
						sfx.Play(0);
					}

					BreakSmasher();
					// Breaks at most once per swing; colliders after this one play no sound.
					break;
				}
			} else if (sfx) {
				sfx.Play(0);
			}
		}

		if (hitTargets < 1) {
			GameSceneManager.AddPlayerMiss();
		} else {
			GameSceneManager.AddPlayerHit();
		}
	}

	bool CheckHit () {
		// The weights depend on the current state. It counts as a hit only when the weighted pick
		// returns 1, and higher states give that entry less weight.
		int result = 0;

		switch (currentSmasherState) {
			case 0:
				result = ApplicationManager.GetWeightedRandom (new int[]{0, 100});
				break;
			
			case 1:
				result = ApplicationManager.GetWeightedRandom (new int[]{30, 70});
				break;

			case 2:
				result = ApplicationManager.GetWeightedRandom (new int[]{50, 50});
				break;
			
			default:
				result = ApplicationManager.GetWeightedRandom (new int[]{70, 30});
				break;
		}
		
		return result == 1;
	}

	[System.Serializable]
	public struct SmasherState {
		public GameObject normal;
		public GameObject pressed;

		public void Press(bool isPressed) {
			normal.SetActive (!isPressed);
			pressed.SetActive (isPressed);
		}
	}
}
