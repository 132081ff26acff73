/*
 * Stack-based pool that creates count objects up front with the supplied factory, and another
 * batch of count whenever pop finds the stack empty.
 */
using System.Collections.Generic;

public class ObjectPool<T> where T : class
{
	public delegate T Func();

	private short count;
	private Func create_fn;
	private Stack<T> objects;

	public ObjectPool(short count, Func fn)
	{
		this.count = count;
		this.create_fn = fn;
		this.objects = new Stack<T>(this.count);
		this.allocate();
	}

	private void allocate()
	{
		for(int i = 0; i < count; i++){
			objects.Push(create_fn());
		}
	}

	public T pop()
	{
		// With count 0, no objects are ever made and Pop on the empty stack throws.
		if(objects.Count <= 0)
		{
			allocate();
		}
		return objects.Pop();
	}

    public void push( T obj )
    {
        objects.Push(obj);
    }
}
