/*
 * Counts trigger contacts, ignoring colliders tagged MainCamera. It raises OnDetectCollision(true)
 * on the first contact and OnDetectCollision(false) once the last contact leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeetlzCollider : MonoBehaviour {

    public DetectCollision OnDetectCollision;

    List<Collider2D> LastTouchedColliders = new List<Collider2D>();

    private void OnTriggerEnter2D(Collider2D col) {
        if(col.tag == "MainCamera") {
            return;
        }

        if (LastTouchedColliders.Count == 0) {
            if(OnDetectCollision != null) {
                OnDetectCollision(true);
            }
        }

        LastTouchedColliders.Add(col);
    }

    private void OnTriggerExit2D(Collider2D col) {
        if (col.tag == "MainCamera") {
            return;
        }

        // List.Remove drops one entry, so a collider added twice needs two exits before the count
        // reaches zero.
        LastTouchedColliders.Remove(col);

        if (LastTouchedColliders.Count == 0) {
            if (OnDetectCollision != null) {
                OnDetectCollision(false);
            }
        }
    }
}
