/*
 * Gives a sprite a drop shadow by creating a child object with the same sprite in 30% black. The
 * shadow is offset 0.07 units right and down and drawn one sorting order below the sprite. The
 * sprite is copied once, in Start.
 */
using UnityEngine;
public class Shadow : MonoBehaviour
{
    GameObject _object;
    SpriteRenderer _objectRender;
    GameObject _shadow;
    SpriteRenderer _shadowRender;
    float LightDirection = 0.07f;
    /// <summary>
    /// Defaults to the shared shadow depth; because the field is public, an Inspector value can
    /// override it.
    /// </summary>
    public float zCorrection = ApplicationManager.zShadowCorrection;
    private void Start()
    {
        _object = this.gameObject;
        _objectRender = _object.GetComponent<SpriteRenderer>();
        _shadow = new GameObject("Shadow", typeof(SpriteRenderer));
        _shadow.transform.position = _object.transform.position;
        _shadow.transform.rotation = _object.transform.rotation;
        _shadow.transform.localScale = _object.transform.localScale;
        _shadow.transform.SetParent(_object.transform);
        // After parenting, a unit local scale makes the shadow take on the parent's scale instead
        // of compounding it.
        _shadow.transform.localScale = new Vector3(1, 1, 1);
        // z is set to the absolute depth zCorrection, not as an offset from the object's own
        // depth.
        _shadow.transform.position = new Vector3(_object.transform.position.x + LightDirection, _object.transform.position.y - LightDirection, zCorrection);
        _shadowRender = _shadow.GetComponent<SpriteRenderer>();
        _shadowRender.sortingLayerName = _objectRender.sortingLayerName;
        _shadowRender.sortingOrder = _objectRender.sortingOrder - 1;
        _shadowRender.sprite = _objectRender.sprite;
        _shadowRender.color = new Color(0f, 0f, 0f, 0.3f);

    }

}
