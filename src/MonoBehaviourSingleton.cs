/*
 * Scene-scoped singleton base. instance finds or creates the single T, Awake registers it and
 * destroys later duplicates, and OnDestroy frees the slot so a later access can find or create a
 * new one. Unlike Immortal, it does not apply DontDestroyOnLoad.
 */
using UnityEngine;

public abstract class MonoBehaviourSingleton<T> : MonoBehaviour where T : MonoBehaviourSingleton<T>
{
    public int InstanceID = 0;

    static protected T m_Instance = null;

    static private bool canCreate = true;
    //--------------------------------------------------------------------------
    static public T instance 
    {
        get 
        {
            if (m_Instance == null) 
            {
                m_Instance = FindObjectOfType( typeof (T)) as T;

                if ( m_Instance == null )
                {
                    if(canCreate == true)
                    {
                        m_Instance  = new GameObject( typeof(T).ToString(), typeof(T)).GetComponent<T>();
                    }

                    if (m_Instance == null) 
                    {
                        Debug.LogError ("MonoBehaviourSingleton Instance Init ERROR - " + typeof(T).ToString());
                    }
                }
                else
                {
                    // A found object may not have run Awake yet, so Init runs here; the m_Instance
                    // == this branch lets it cache its properties without being treated as a
                    // duplicate.
                    m_Instance.Init();
                }
            }
            return m_Instance;
        }
    }

    //--------------------------------------------------------------------------
    public virtual void Awake()
    {   
        Init();
    }

    //--------------------------------------------------------------------------
    protected virtual void Init()
    {
        if ( m_Instance == null || m_Instance == this ) 
        {
            transformS		= transform;
            gameObjectS		= gameObject;
            InstanceID		= GetInstanceID();

            m_Instance      = this as T;
        }
        else
        {
            // A second copy removes its whole GameObject at once, along with any other components
            // on it.
            if ( m_Instance != this) {
                DestroyImmediate(gameObject);
            }
        }
    }
    
    //--------------------------------------------------------------------------
    protected virtual void OnDestroy() 
    {
        if ( m_Instance == this ) 
            m_Instance = null;
    }

    void OnApplicationQuit() 
    {
        canCreate = false;
        // Together with canCreate, this makes later accesses search again and, if nothing is
        // found, log an error and return null rather than spawn objects during shutdown.
        m_Instance = null;
    }

    //--------------------------------------------------------------------------
    public Transform transformS { get; private set; }
    public GameObject gameObjectS { get; private set; }

    //--------------------------------------------------------------------------
    public static bool IsInstance() 
    {
        // Reads only the field, so unlike instance it never searches or creates.
        if (m_Instance == null)
            return false;
        return true;
    }
}
