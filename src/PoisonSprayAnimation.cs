/*
 * Moves a UI element along a list of waypoints, driven by animation events. MoveToTarget
 * interpolates along the current segment, OnStepCompleate advances to the next segment, and
 * OnCompleate destroys the object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoisonSprayAnimation : MonoBehaviour
{
    RectTransform _rect;
    public List<RectTransform> path;
    Vector3 target;
    int index = 0;

    RectTransform rect {
        get {
            if(_rect == null) {
                _rect = GetComponent<RectTransform>();
            }
                return _rect;
        }
    }
    /* Вызывается аниматором*/
    public void MoveToTarget(float value) {
        // With three waypoints, index 0 covers point 0 to 1 and index 1 covers 1 to 2; from index
        // 2 on, the call does nothing.
        if(index+1 < path.Count) {
        rect.position = Vector2.Lerp(path[index].position, path[index+1].position, value);
        }
    }
    /* По окончании перетекания в +1 */
    public void OnStepCompleate() {
        index++;
    }
    /* В конце анимашки удаляемся отсюда*/
    public void OnCompleate() {
        Destroy(gameObject);
    }
}
