/*
 * Sizes a BoxCollider2D on the camera object to the visible world area every frame, eases a parent
 * transform toward a follow target, and exposes helpers for zoom, shake and reset. Update runs
 * GetAspectRatioAndCameraSize, then CalculateSize, then SetSafeZone, and the order matters because
 * each step reads fields the previous one wrote. When a non-trigger collider leaves that zone,
 * Survive is called on its Beetlz. LateUpdate also handles debug keys for pausing and screenshots.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CameraZoom))]
public class CameraSettings : MonoBehaviour
{
    /// <summary>
    /// Screenshot destination folder; LateUpdate appends a file name built from the current time.
    /// </summary>
    private const string screnshotPath = "/Users/User/Documents/Work/GameContent/beststmasher/Screenshots/";
    private BoxCollider2D _safeZone;
    private CameraZoom _cameraZoom;
    private CameraShake _cameraShake;

    /// <summary>
    /// The follow and reset code moves this transform, while this component's own transform is used
    /// to measure the view.
    /// </summary>
    public Transform parent;
    private const float followDistance = 0.5f;
    private const float moveSpeed = 2f;
    private const float zPosition = -10f;

    const float shakePower = 2f;
    const float shakeDuration = 1f;

    private List<float> Corners;

    private float aspectRatio;
    private float CameraWidth;
    private float CameraHeigth;
    private Vector2 rightPoint;
    private Vector2 upPoint;
    private Vector3 position;
    private Vector3 CubeSize;

    private Transform moveTarget;

    /// <summary>
    /// Lazy lookup that stays null when the object has no BoxCollider2D, which SetSafeZone checks
    /// for.
    /// </summary>
    private BoxCollider2D safeZone
    {
        get
        {
            if (_safeZone == null)
            {
                _safeZone = gameObject.GetComponent<BoxCollider2D>();
            }
            return _safeZone;
        }
    }

    private CameraZoom cameraZoom
    {
        get
        {
            if (_cameraZoom == null)
            {
                _cameraZoom = gameObject.GetComponent<CameraZoom>();
            }
            return _cameraZoom;
        }
    }

    private CameraShake cameraShake
    {
        get
        {
            if (_cameraShake == null)
            {
                _cameraShake = gameObject.GetComponent<CameraShake>();
            }
            return _cameraShake;
        }
    }

    private void Start()
    {
        GetAspectRatioAndCameraSize();
        CalculateSize();
    }

    private void Update()
    {
        GetAspectRatioAndCameraSize();
        CalculateSize();
        SetSafeZone();
    }

    void LateUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Z))
        {
            GameSceneManager.SetPause(true);
        }

        if (Input.GetKeyDown(KeyCode.X))
        {
            GameSceneManager.SetPause(false);
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            // Slashes and colons in the time string are replaced so it forms a valid file name.
            string path = screnshotPath + System.DateTime.Now.ToString().Replace("/", ".").Replace(":", ".") + ".png";
            Debug.Log("MakeScreen: " + path);
            ScreenCapture.CaptureScreenshot(path, 1);
        }

        if (moveTarget == null)
        {
            return;
        }

        // A t of deltaTime * 2 closes about 3% of the remaining gap per frame at 60 fps, giving an
        // eased follow.
        var tmpPos = Vector3.Lerp(parent.position, moveTarget.position, Time.deltaTime * moveSpeed);
        tmpPos.z = zPosition;
        // x is forced to 0, so the camera only follows vertically.
        tmpPos.x = 0;
        parent.position = tmpPos;
    }

    public void SetCameraOrthoSize(float size)
    {
        Camera.main.orthographicSize = size;
    }

    public void SetCameraZooming(bool isEnabled)
    {
        if (isEnabled)
        {
            cameraZoom.enabled = true;
        }
        else
        {
            cameraZoom.enabled = false;
        }
    }

    public void ShakeScreen()
    {
        // Calls the static CameraShake.Shake, not the cached cameraShake component.
        CameraShake.Shake(shakeDuration, shakePower);
    }

    public void ShakeScreen(float duration, float power)
    {
        CameraShake.Shake(duration, power);
    }

    /// <summary>
    /// Puts the parent at the origin at camera depth and clears the follow target.
    /// </summary>
    public void ResetCamera()
    {
        Vector3 pos = Vector3.zero;
        pos.z = zPosition;
        parent.position = pos;
        MoveCamera(null);
    }

    public void StartCameraZoom()
    {
        cameraZoom.StartZooming();
    }

    public void SetDebugCorners(List<float> corners)
    {
        Corners = corners;
    }

    public void MoveCamera(Transform target)
    {
        moveTarget = target;
    }

    public void StopMoveCamera()
    {
        moveTarget = null;
    }

    private void GetAspectRatioAndCameraSize()
    {
        CameraWidth = Camera.main.pixelWidth;
        CameraHeigth = Camera.main.pixelHeight;
        aspectRatio = CameraWidth / CameraHeigth;
        // The world point at the right edge and mid-height, minus this position, gives the
        // half-width; the top-right corner gives the half-height. For example, ortho size 5 at
        // 16:9 gives rightPoint.x ≈ 8.89 and upPoint.y = 5.
        rightPoint = Camera.main.ScreenToWorldPoint(new Vector2(CameraWidth, CameraHeigth / 2)) - transform.position;
        upPoint = Camera.main.ScreenToWorldPoint(new Vector2(CameraWidth, CameraHeigth)) - transform.position;
    }

    private void CalculateSize()
    {
        position = transform.position;
        // Doubling the half extents gives the full view, for example 17.78 × 10.
        CubeSize = new Vector3(rightPoint.x * 2, upPoint.y * 2, 0);
    }

    private void SetSafeZone()
    {
        if (safeZone == null)
        {
            return;
        }
        // Keeps the zone centred on the camera object.
        safeZone.offset = Vector2.zero;
        safeZone.size = CubeSize;
    }

    void OnTriggerExit2D(Collider2D col)
    {
        // Only solid colliders count, and GetComponentInParent lets a child collider reach the
        // Beetlz on its parent.
        if (!col.isTrigger)
        {
            var beetle = col.gameObject.GetComponentInParent<Beetlz>();
            if (beetle)
            {
                beetle.Survive();
            }
        }
    }

    void OnDrawGizmos()
    {
        // Recomputes the sizes here so the gizmos track the view while not playing.
        if (!Application.isEditor)
        {
            return;
        }
        GetAspectRatioAndCameraSize();
        CalculateSize();
        SetSafeZone();
        if (Corners != null)
        {
            foreach (var corner in Corners)
            {
                Gizmos.color = Color.green;
                // Each corner value is drawn as an ortho half-height, as a frame that height times
                // the aspect ratio wide; for example, corner 5 at aspect 1.6 draws 16 × 10.
                Gizmos.DrawWireCube(transform.position, new Vector3(corner * 2 * aspectRatio, corner * 2, 0));
            }
        }
        Gizmos.color = Color.blue;
        Gizmos.DrawWireCube(position, CubeSize);
    }
}
