/*
 * A plasma bullet that, once Init is called, flies straight at a fixed speed and restarts the
 * first charged spawner it touches. It removes itself on that hit, after 5 seconds, or after
 * travelling 50 units, and it freezes while the game is paused.
 */
using UnityEngine;

public class PlasmaBullet : MonoBehaviour
{
    public Vector2 direction;
    private bool isInit;
    private Vector3 startPosition;
    private float moveSpeed = 10f;
    private float maxDistance = 50f;
    private AudioManagerElement audioSource;


    public void Init(float speed, Vector2 dir)
    {
        moveSpeed = speed;
        direction = dir;
        startPosition = transform.position;
        isInit = true;
        audioSource = GetComponent<AudioManagerElement>();
        audioSource.Play(0);
        Destroy(gameObject, 5f);
    }

    private void Update()
    {
        if (!isInit || GameSceneManager.GetPause())
            return;

        // The direction is normalized, so moveSpeed alone sets the distance covered per second.
        transform.Translate(direction.normalized * Time.deltaTime * moveSpeed);

        if ((transform.position - startPosition).magnitude > maxDistance)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        SpawnerCharged spawner = collision.GetComponent<SpawnerCharged>();
        if (spawner)
        {
            spawner.StartSpawner(null);
            Destroy(gameObject);
        }
    }
}
