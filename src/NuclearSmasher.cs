/*
 * While the left mouse button is held, each frame moves this object to the cursor's world position
 * and kills every bug whose collider lies within a 0.7 radius, skipping the Terminator type. Each
 * kill is reported to GameSceneManager.BugKilled before the bug's InstantDead runs.
 */
using UnityEngine;

public class NuclearSmasher : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            Vector3 mPoint = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The point is flattened to z 0 before it becomes the smasher's position and the
            // overlap centre.
            mPoint.z = 0;
            transform.position = mPoint;

            Collider2D[] colliders = Physics2D.OverlapCircleAll(mPoint, 0.7f);

            if (colliders.Length > 0)
            {
                foreach (var col in colliders)
                {
                    var bug = col.GetComponent<Beetlz>();
                    if (bug != null && bug.Type != BeetlzType.Terminator)
                    {
                        GameSceneManager.BugKilled(bug);
                        bug.InstantDead();
                    }
                }
            }
        }
    }
}
