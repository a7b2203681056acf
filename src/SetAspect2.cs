/*
 * Scales the object's width at start by aspect / 0.5625, so aspect 0.5 multiplies x by about 0.89.
 */
using UnityEngine;

public class SetAspect2 : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        transform.localScale = new Vector3(transform.localScale.x*aspect/0.5625f, transform.localScale.y, 1.0f);
    }
}
