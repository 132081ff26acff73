/*
 * Pooled visual effect that plays its child particle systems and, by default, hands itself back to
 * EffectManager once the longest one has finished.
 */
using UnityEngine;
using System.Collections;

public class Effect : MonoBehaviour
{

    [SerializeField]
    private EffectManager.EffectType effectType;

    [SerializeField]
    private float selfDestroyTime;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnEnable()
    {

    }

    public EffectManager.EffectType GetEffectType()
    {
        return effectType;
    }

    public void SetEffectType(EffectManager.EffectType type)
    {
        effectType = type;
    }

    public void StartPlay(bool destroyAuto = true)
    {
        var playDuring = 0.0f;
        // Only direct children are scanned; with durations of 0.5 and 1.2 the effect is returned
        // after 1.2 seconds.
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i);
            var ps = child.GetComponent<ParticleSystem>();
            if (ps != null)
            {
                ps.Play();

                if (playDuring < ps.duration)
                {
                    playDuring = ps.duration;
                }
            }
        }

        // With no particle systems, or with destroyAuto false, the object is not returned to the
        // pool automatically.
        if (playDuring > 0 && destroyAuto)
        {
            StartCoroutine(WaitDestroy(playDuring));
        }
    }

    private IEnumerator WaitDestroy(float time)
    {
        yield return new WaitForSeconds(time);
        EffectManager.instance.ReturnEffect(this.gameObject);
    }
}
