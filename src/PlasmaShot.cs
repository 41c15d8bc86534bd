/*
 * A projectile that, after Init, flies every frame the game is not paused; when it touches a
 * collider tagged Obstacle, it spawns a fire burst there and destroys both the obstacle and itself.
 */
using UnityEngine;

public class PlasmaShot : MonoBehaviour
{
    public InfectedSmoke prefFireBurst;
    public float moveSpeed;
    public Vector2 direction;
    private bool isInit;
    private Vector3 startPosition;
    private float maxDistance = 50f;

    public void Init(float speed, Vector2 dir)
    {
        moveSpeed = speed;
        direction = dir;
        startPosition = transform.position;
        isInit = true;
    }

    private void Update()
    {
        if (!isInit || GameSceneManager.GetPause())
            return;

        // direction is not normalized, so its length multiplies the speed.
        transform.Translate(direction * Time.deltaTime * moveSpeed);

        if((transform.position - startPosition).magnitude > maxDistance)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag != "Obstacle")
            return;

        InfectedSmoke smoke = Instantiate(prefFireBurst, collision.transform.position, Quaternion.identity);
        // Show reads this scale, so the fog grows to 1.5 times 4, a scale of 6.
        smoke.transform.localScale = Vector3.one * 1.5f;
        smoke.Show(smoke.transform);
        Destroy(collision.gameObject);
        Destroy(gameObject);
    }
}
