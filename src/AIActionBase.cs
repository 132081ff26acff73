/*
 * Base class for the AI actions. It holds the character that acts and an optional target
 * GameObject, and declares Run, Stop and a per-frame Update for subclasses to override.
 */
using UnityEngine;

public class AIActionBase : MonoBehaviour
{
    /// <summary>
    /// Set either by the constructor or by SetCharacter; AICharacter creates each action with the
    /// parameterless constructor and then calls SetCharacter.
    /// </summary>
    protected PlayCharacter character;

	protected GameObject target;

    //--------------------------------------------------------------------------
    public AIActionBase()
    {}

    //--------------------------------------------------------------------------
    public AIActionBase(PlayCharacter character)
    {
        this.character = character;
    }

    //--------------------------------------------------------------------------
    public void SetCharacter(PlayCharacter character)
    {
        this.character = character;
    }

	//--------------------------------------------------------------------------
	public void SetTarget(GameObject target)
	{
		this.target = target;
	}

    //--------------------------------------------------------------------------            
    void Start ()
    {
    }

    //--------------------------------------------------------------------------	
    public virtual void Update()
    {
    }

    //--------------------------------------------------------------------------
	public virtual bool Run()
	{
        // Run reports whether the action started, and the base version never does, so a subclass
        // without an override always fails.
        return false;
	}

    //--------------------------------------------------------------------------
	public virtual void Stop()
	{	
	}
}
