/*
 * Trap that shows an idle effect while waiting. When firing, it shows a ready effect for
 * ReadyTime, spawns a Bullet at ground level, waits half a second, returns to the idle effect and
 * clears the ready flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrapCradle : Trap
{
    [SerializeField]
    private GameObject EffectIdle;
    [SerializeField]
    private GameObject EffectReady;

    [SerializeField]
    private GameObject Bullet;

    [SerializeField]
    private float Distance;
    [SerializeField]
    private float ReadyTime;

    private bool ready;

    // Use this for initialization
    void Start () {
        base.Start();

        // FindEnemy resets the effects to idle, then loops forever, yielding about once every 1/60
        // second.
        StartCoroutine(FindEnemy());
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    private IEnumerator FindEnemy()
    {
        EffectIdle.SetActive(true);
        EffectReady.SetActive(false);

        while (true)
        {
            yield return new WaitForSeconds(0.016666f);
        }
    }

    private IEnumerator Fire(Vector3 target)
    {
        EffectIdle.SetActive(false);
        EffectReady.SetActive(true);

        yield return new WaitForSeconds(ReadyTime);

        GameObject shot = GameObject.Instantiate(Bullet);

        Vector3 pos = EffectReady.transform.position;
        // The bullet starts under the ready effect, flattened to y = 0.
        pos.y = 0;
        shot.transform.position = pos;

        Vector3 dir = target - this.transform.position;
        dir.y = 0;

        yield return new WaitForSeconds(0.5f);

        EffectIdle.SetActive(true);
        EffectReady.SetActive(false);

        ready = false;
    }
}
