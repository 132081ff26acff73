using UnityEngine;
using UnityEngine.UI;

public class UIPopup : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public virtual void OnClosePopup()
    {
        MonoBehaviourSingleton<UIManager>.instance.GetPopup.ClosePopup();
    }
}
