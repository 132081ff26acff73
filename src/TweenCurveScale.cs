/*
 * Tweens this object's own localScale between From and To over duration seconds in Update. Play
 * restarts the tween at the start value, and the tween stops at the end without any callback.
 */
using UnityEngine;

public class TweenCurveScale : MonoBehaviour
{
    public Vector3 From = Vector3.one;
    public Vector3 To = Vector3.one;

    [SerializeField]
    private float duration = 0.5f;

    private bool playing = false;
    private bool forward = true;
    private float time;

    //--------------------------------------------------------------------------
    // restarts the tween from its beginning, From to To (or To to From)
    public void Play(bool forward)
    {
        this.forward = forward;
        time = 0f;
        playing = true;
        transform.localScale = forward ? From : To;
    }

    //--------------------------------------------------------------------------
    void Update()
    {
        if (playing == false)
            return;

        time += Time.deltaTime;
        if (forward)
            transform.localScale = Vector3.Lerp(From, To, time / duration);
        else
            transform.localScale = Vector3.Lerp(To, From, time / duration);

        if (time >= duration)
            playing = false;
    }
}
