/*
 * Keyed object store built on a Dictionary. Lookups return null instead of throwing, and a sweep
 * drops entries whose objects are gone.
 */
using System.Collections.Generic;

public class ObjectPoolDictionary<T,K> where K : class
{
    protected Dictionary<T, K> dictObject  = new Dictionary<T, K>();

    //--------------------------------------------------------------------------
    /** 삽입된 오브젝트 수를 리턴 합니다. */
    public int Count { get { return dictObject.Count; } }
    public Dictionary<T,K>.ValueCollection Values { get { return dictObject.Values; } }

    //--------------------------------------------------------------------------
    public void Add(T _key, K _object)
    {
        // Uses indexer assignment, so adding an existing key replaces its object instead of
        // throwing.
        dictObject[_key]    = _object;
    }

    //--------------------------------------------------------------------------
    public void Remove (T _key) 
    {
        if( dictObject.ContainsKey(_key) )
        {
            dictObject.Remove( _key );
        }
    }

    //--------------------------------------------------------------------------
    public K Find(T _key)
    {
        K findObject    = null;
        if (dictObject.TryGetValue(_key, out findObject)) 
        {
            return findObject;
        }
        return null;
    }

    //--------------------------------------------------------------------------
    public bool Contains(T _key)
    {
        return dictObject.ContainsKey(_key);
    }

	//--------------------------------------------------------------------------
	public bool ContainsObject(K _object)
	{
		// ContainsValue scans every entry, so this takes time linear in Count.
		return dictObject.ContainsValue(_object);
	}   

    //--------------------------------------------------------------------------
    //  Null component management
    //--------------------------------------------------------------------------
    public void RefineNull()
    {
        List<T> idList     = new List<T>();
        // Keys are collected first because removing from a Dictionary while enumerating it throws.
        // The Equals(null) test catches destroyed Unity objects: == on the generic K compares
        // references only, while UnityEngine.Object.Equals reports a destroyed object as equal to
        // null.
        foreach (T key in dictObject.Keys) 
        {
            if(dictObject[key] == null || dictObject[key].Equals(null))
                idList.Add(key);
        }

        for(int i = 0; i < idList.Count; ++i)
        {
            dictObject.Remove(idList[i]);
        }
    }
}
