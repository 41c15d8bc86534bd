/*
 * A cover spot that holds one bug at a time. A bug entering an empty spot becomes invulnerable and
 * is steered straight to it; after 2 s it is sent wandering again, and the spot reopens 3 s later.
 * For example: covered at t=0, released at t=2, free again at t=5.
 */
using System.Collections;
using UnityEngine;

public class HideawayObstacle : MonoBehaviour
{
    Beetlz bugUnderCover;
    bool isEmpty = true;
    float delayBeforeCover = 2f;
    float rechargeCover = 3f;

    void OnTriggerEnter2D(Collider2D col) {
        Beetlz bug = col.GetComponent<Beetlz>();
        if(!bug) {
            return;
        }
        if(!isEmpty) {
            return;
        }
        isEmpty = false;
        bug.SetInvulnerable(true);
        bug.SetMoveType(BeetlzMoveType.Direct, transform);
        bugUnderCover = bug;
        StartCoroutine(Cover());
    }

    void OnTriggerExit2D(Collider2D col) {
        Beetlz bug = col.GetComponent<Beetlz>();
        if(!bug) {
            return;
        }
        // Only the bug that took cover loses its invulnerability here; other bugs passing through
        // are left as they were.
        if(bugUnderCover == bug) {
            bug.SetInvulnerable(false);
        }
    }

    IEnumerator Cover() {
        yield return new WaitForSeconds(delayBeforeCover);
        // Unity's null check also fails for a bug that was destroyed during the wait.
        if(bugUnderCover) {      
            bugUnderCover.SetMoveType(BeetlzMoveType.Random, transform);
        }
        yield return new WaitForSeconds(rechargeCover);
        isEmpty = true;
    }
    
}
