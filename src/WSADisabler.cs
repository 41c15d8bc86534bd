/*
 * Deactivates its own GameObject once Start runs, hiding it from view.
 */
using UnityEngine;

public class WSADisabler : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Inactive objects get no further Update calls.
        this.gameObject.SetActive(false);
    }
}
