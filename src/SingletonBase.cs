/*
 * Gives each derived type T one component on a shared object named Singleton. Inst creates it
 * through Create on first use, Get only returns what is cached, and OnDestroy clears the cache so
 * that the next Inst creates it again.
 */
using UnityEngine;

public class SingletonBase<T> : MonoBehaviour where T : MonoBehaviour
{
    protected GameObject gameobject;
    protected Transform transform;
    protected static T instance;

	public virtual void Awake(){

        gameobject = gameObject;
		transform = gameObject.transform;
	}

    public static T Inst
    {
        get {

            if (instance == null) {
                
				instance = SingletonBase<T>.Create();
			}
            return instance; 
        }
    }

    public static T Instance
    {
        get { return Inst; }
    }

    /// <summary>
    /// 인스턴스를 얻는다 (단순히 참조)
    /// </summary>
    /// <value>The get.</value>
    public static T Get
    {
        // instance is assigned only in Inst, so this is null until Inst has been read.
        get { return instance; }
    }
    

    public static T Create() {
        GameObject go = CUtil.FindOrCreate("Singleton");
        if (go == null)
            return null;

        // An existing component on the object is reused as is; DontDestroyOnLoad is applied only
        // when a new component is added.
        T behaviour = go.GetComponent<T>();
        if (behaviour != null)
            return behaviour;

        DontDestroyOnLoad(go);
        return go.AddComponent<T>();
    }

    protected virtual void OnDestroy() {
        if (instance == this) {
            instance = null;
        }
    }

    public static void DestroySingleton() {
        GameObject gameObj = GameObject.Find("Singleton");
        if (gameObj != null) {
            GameObject.DestroyImmediate( gameObj );
            Debug.Log("Destroy Singleton");
        }
    }
}
