/*
 * A MonoBehaviour type that declares no members of its own.
 */
using UnityEngine;

public class Tasks : MonoBehaviour
{
}
