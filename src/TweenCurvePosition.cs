/*
 * Moves a target transform in a straight line in world space between From and To over duration
 * seconds, one step per Update. SetTarget must come before Play, which places the target at the
 * start point. When time reaches duration, the tween stops and the stop callback, if one is set,
 * runs once.
 */
using System;
using UnityEngine;

public class TweenCurvePosition : MonoBehaviour
{
    // world positions
    public Vector3 From;
    public Vector3 To;

    [SerializeField]
    private float duration = 0.5f;

    private Transform target;
    private Action stopCallback;

    private bool playing = false;
    private bool forward = true;
    private float time;

    //--------------------------------------------------------------------------
    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    //--------------------------------------------------------------------------
    public void SetStopCallback(Action callback)
    {
        stopCallback = callback;
    }

    //--------------------------------------------------------------------------
    // restarts the tween from its beginning, From to To (or To to From)
    public void Play(bool forward)
    {
        this.forward = forward;
        time = 0f;
        playing = true;
        target.position = forward ? From : To;
    }

    //--------------------------------------------------------------------------
    void Update()
    {
        if (playing == false)
            return;

        time += Time.deltaTime;
        if (forward)
            target.position = Vector3.Lerp(From, To, time / duration);
        else
            target.position = Vector3.Lerp(To, From, time / duration);

        if (time >= duration)
        {
            playing = false;
            if (stopCallback != null)
                stopCallback();
        }
    }
}
