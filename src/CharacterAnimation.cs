/*
 * Plays a clip from the inspector list by index on this object's Animation component, looked up by
 * the clip's name, then sets that state's speed.
 */
using UnityEngine;

public class CharacterAnimation : MonoBehaviour
{
    // 0 stand, 1 move, 3 attack
    [SerializeField]
    private AnimationClip[] animList;

    //--------------------------------------------------------------------------
    public void Play(int index, float speed)
    {
        Animation anim = GetComponent<Animation>();
        string clipName = animList[index].name;

        anim.Play(clipName);
        anim[clipName].speed = speed;
    }
}
