using UnityEngine;

public class CUtil
{
    public static GameObject FindOrCreate(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null)
        {
            go = new GameObject(name);
        }
        return go;
    }

    /// <summary>
    /// Where a world position shows on the NGUI UI, with the origin at the centre of the screen.
    /// </summary>
    public static Vector3 GetScreenPos(Vector3 position)
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(position);
        return new Vector3(screenPos.x - Screen.width / 2f, screenPos.y - Screen.height / 2f, 0);
    }
}
