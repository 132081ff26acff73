/*
 * Holds one kill-feed entry from UIManager's pool. SetInfo fills both names and starts a
 * two-second timer, after which the entry hides itself and tells UIManager to free a slot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerkillInfo : MonoBehaviour
{
    [SerializeField]
    Text killUserName;
    [SerializeField]
    Text killedUserName;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void SetInfo(string from, string to)
    {
        killUserName.text = from;
        killedUserName.text = to;
        StartCoroutine(WaitHide(2));
    }

    IEnumerator WaitHide(float time)
    {
        yield return new WaitForSeconds(time);
        gameObject.SetActive(false);
        MonoBehaviourSingleton<UIManager>.instance.HideKillInfo();
    }
}
