/*
 * Keeps a shadow offset from its parent bug by LightDirection to the right and down; the offset is
 * read once in Awake, and Stalker bugs disable their shadow.
 */
using UnityEngine;

public class BeetlzShadowScript : MonoBehaviour {

    float LightDirection;
    private Beetlz beetlz;

    private void Awake() {
        beetlz = GetComponentInParent<Beetlz>();
        if (beetlz.Type == BeetlzType.Stalker) {
            gameObject.SetActive(false);
            return;
        }

        LightDirection = ApplicationManager.LightDirection;
    }

    void LateUpdate () {
        // LateUpdate runs after the bug's movement for the frame, so the shadow uses the current
        // position.
        transform.position = new Vector3(beetlz.transform.position.x + LightDirection, beetlz.transform.position.y - LightDirection, beetlz.transform.position.z);
	}
}
