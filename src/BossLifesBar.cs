/*
 * Builds the boss's row of heart icons from a template and marks them lost one at a time, from the
 * last heart backward. Init must run before TakeLife, because Init creates the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BossLifesBar : MonoBehaviour
{
    public static BossLifesBar instance;
    public Life pHeart;
    List<Life> lifes;

    private void Awake()
    {
        instance = this;
    }

    public static void Init(int lifesCount)
    {
        // Hide all childs
        instance.lifes = new List<Life>();
        foreach (Transform child in instance.transform)
        {
            // Destroy takes effect at the end of the frame, so the old hearts still exist beside
            // the new ones until then.
            Destroy(child.gameObject);
        }

        // Render
        for (int i = 0; i < lifesCount; i++)
        {
            Life newLife = Instantiate(instance.pHeart, instance.transform);
            instance.lifes.Add(newLife);
            newLife.gameObject.SetActive(true);
        }
    }

    public static void TakeLife()
    {
        // With three hearts the first call marks index 2 and the next marks index 1; once all are
        // lost the call does nothing.
        for (int i = instance.lifes.Count - 1; i >= 0; i--)
        {
            if (!instance.lifes[i].isLost)
            {
                instance.lifes[i].LostLife();
                break;
            }
        }
    }

}
