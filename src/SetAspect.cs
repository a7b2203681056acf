/*
 * Rescales the object's height at start by 0.5625 / (width / height) and forces z to 1; a
 * 1080×2160 screen (aspect 0.5) multiplies y by 1.125.
 */
using UnityEngine;

public class SetAspect : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        float aspect = (float)Screen.width / (float)Screen.height;
        Debug.Log("Aspect = " + aspect + "    " + Screen.height + "   " + Screen.width);
        transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y* 0.5625f/ aspect, 1.0f);
    }
}
