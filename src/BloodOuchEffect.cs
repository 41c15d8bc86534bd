/*
 * Destroys its own GameObject through a parameterless private method.
 */
using UnityEngine;

public class BloodOuchEffect : MonoBehaviour
{
    private void DestroyObject()
    {
        Destroy(gameObject);
    }
}
