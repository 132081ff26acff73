/*
 * Lazily created singleton for plain classes. The first access builds T with its parameterless
 * constructor inside a lock, and double-checked locking on a volatile field lets later accesses
 * skip the lock.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    private static object _syncobj = new object ();
    private static volatile T m_instance = null;

    public static T instance
    {
        get
        {
            if (m_instance == null)
            {
                lock (_syncobj)
                {
                    if (m_instance == null)
                        m_instance = new T ();
                }
            }

            return m_instance;
        }
    }
}
