/*
 * Shows either the OK-only or the OK/Cancel button set. It closes itself, then reports 1 for OK or
 * 0 for Cancel to the callback given to Open.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopup_Notice : UIPopup
{
    [SerializeField]
    Text notice;

    [SerializeField]
    GameObject OKOnly;
    [SerializeField]
    GameObject OKCancel;

    System.Action<int> callbackResult;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Any other type leaves both button sets as they were. Each call replaces the stored callback,
    /// and the callback may be null.
    /// </summary>
    public void Open(UIPopupOKStype type, int stringCode, System.Action<int> callback = null)
    {
        if (type == UIPopupOKStype.OKOnly)
        {
            OKOnly.SetActive(true);
            OKCancel.SetActive(false);
        }
        else if (type == UIPopupOKStype.OKCancel)
        {
            OKOnly.SetActive(false);
            OKCancel.SetActive(true);
        }
        callbackResult = callback;
    }

    public void OnOK()
    {
        OnClosePopup();
        if (callbackResult != null)
            callbackResult(1);
    }

    public void OnCancel()
    {
        OnClosePopup();
        if (callbackResult != null)
            callbackResult(0);
    }
}
