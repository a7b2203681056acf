/*
 * Moves a Quad's parent 15 units left when the Quad enters this trigger.
 */
using UnityEngine;

public class TriggerRight : MonoBehaviour
{
    
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "Quad")
        {
 
            col.transform.parent.transform.localPosition -= Vector3.right * 15;
        }
    }
}
