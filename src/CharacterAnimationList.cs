/*
 * Holds, per character number, a set of animation clips assigned in the inspector.
 */
using UnityEngine;
using System;

public class CharacterAnimationList : MonoBehaviour
{
    [Serializable]
    public class CharacterAnimationInfo
    {
        public int characterNo;
        public AnimationClip[] animList;
    }

    public CharacterAnimationInfo[] animationList;
}
