/*
 * Singleton base for components that persist across scene loads. The instance getter finds an
 * existing T in the scene or, until the application quits, creates a GameObject carrying T. Awake
 * registers the first instance, applies DontDestroyOnLoad when it is a root object, and destroys
 * the whole GameObject of any later duplicate.
 */
using UnityEngine;

public class Immortal<T> : MonoBehaviour where T : Immortal<T>
{
    public int InstanceID = 0;

    static private T m_Instance = null;
    /// <summary>
    /// Once quit has begun, a getter call that finds nothing logs an error and returns null instead
    /// of creating a new object.
    /// </summary>
    private static bool canCreate = true;

    static public T instance 
    {
        get 
        {
            if (m_Instance == null) 
            {
                m_Instance = FindObjectOfType(typeof (T)) as T;

                if (m_Instance == null)
                {
                    if(canCreate == true)
                    {
                        m_Instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();   
                    }

                    if (m_Instance == null) 
                    {
                        Debug.LogError ("Immortal Instance Init ERROR - " + typeof(T).ToString());
                    }
                }
                else
                {
                    m_Instance.Init();
                }
            }
            return m_Instance;
        }
    }

    //--------------------------------------------------------------------------
    public static bool CheckInstance()
    {
        return ( m_Instance != null );
    }

    //--------------------------------------------------------------------------
    public Transform transform { get; private set; }
    public GameObject gameObject { get; private set; }

    //--------------------------------------------------------------------------
    void Awake()
    {
        Init();
    }

    //--------------------------------------------------------------------------
    void Init() 
    {
        if ( m_Instance == null ) 
        {
            transform           = base.transform;
            gameObject          = base.gameObject;
            InstanceID          = GetInstanceID();

            m_Instance          = this as T;

            // DontDestroyOnLoad only applies to root objects, so a parented instance still goes
            // away with its scene.
            if(transform.parent == null)
                DontDestroyOnLoad(base.gameObject);
            OnInit();
        }
        else
        {
            if ( m_Instance != this) {
                DestroyImmediate(base.gameObject);
            }
        }
    }

    void OnApplicationQuit() 
    {
        canCreate = false;
    }

    protected virtual void OnInit()
    {
    }
}
