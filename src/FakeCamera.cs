/*
 * Scales an orthographic camera's size by the product of the x scales on its transform and all its
 * ancestors, relative to the size it had at start.
 */
using UnityEngine;

public class FakeCamera : MonoBehaviour
{
    float size = 10;
    float scale = 1;
    // Use this for initialization
    void Start()
    {
        // Zero forces the first Update with a positive product to resize.
        scale = 0;
        Camera camera = GetComponent<Camera>();
        size = camera.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        float parent = getInHeritScale();
        if (parent != scale && parent > 0)
        {
            Camera camera = GetComponent<Camera>();
            camera.orthographicSize = size * parent;
            scale = parent;
        }
    }

    public float getInHeritScale()
    {
        float value = transform.localScale.x;
        for (Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            value *= parent.localScale.x;
        }
        return value;
    }
}
