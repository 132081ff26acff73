/*
 * Builds a scrolling row of lobby character models for every character the user owns or has free.
 * Each frame it hides the models whose items lie outside the x bounds set by leftCheck and
 * rightCheck. SetCharacterList rebuilds the row from the character table, and OnEnable replays
 * each model's animation when the view is shown again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScrollView_LobbyCharacter : MonoBehaviour
{
    [SerializeField]
    private GameObject contentsParent;
    [SerializeField]
    private GameObject item;

    List<UIScrollItem_LobbyCharacter> itemList = new List<UIScrollItem_LobbyCharacter>();

    [SerializeField]
    private GameObject leftCheck;
    [SerializeField]
    private GameObject rightCheck;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    private void OnEnable()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            itemList[i].PlayAnim();
        }
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            // Culling compares x positions only, and items exactly on a bound stay visible.
            if (itemList[i].transform.position.x < leftCheck.transform.position.x || itemList[i].transform.position.x > rightCheck.transform.position.x)
            {
                itemList[i].ShowCharacter(false);
            }
            else
            {
                itemList[i].ShowCharacter(true);
            }
        }
    }

    public void SetCharacterList()
    {
        // 이전에 생성된 캐릭터 삭제
        for (int i = 0; i < itemList.Count; i++)
        {
            // Destroy takes effect at the end of the frame, but the list is cleared at once, so
            // Update no longer touches the old items.
            Destroy(itemList[i].gameObject);
        }
        itemList.Clear();

        List<int> characterNoList = new List<int>();

        var enumerator = Singleton<TableManager>.instance.CharacterList.GetEnumerator();
        // Row order follows the table enumerator. Owned and free characters are both included,
        // each at most once.
        while (enumerator.MoveNext())
        {
            if (Immortal<UserDataManager>.instance.GetCharacterInfo(enumerator.Current.Key) != null)
            {
                characterNoList.Add(enumerator.Current.Key);
            }
            else
            {
                if (Immortal<UserDataManager>.instance.GetFreeCharacterInfo(enumerator.Current.Key) != null)
                    characterNoList.Add(enumerator.Current.Key);
            }
        }

        for( int i=0; i<characterNoList.Count; i++ )
        {
            GameObject copy = Instantiate(item);
            copy.transform.SetParent(contentsParent.transform);
            // SetParent keeps the world position, so local position and scale are reset afterwards
            // to place the item at the parent's origin.
            copy.transform.localPosition = Vector3.zero;
            copy.transform.localScale = Vector3.one;
            copy.SetActive(true);
            copy.GetComponent<UIScrollItem_LobbyCharacter>().SetInfo(characterNoList[i]);

            itemList.Add(copy.GetComponent<UIScrollItem_LobbyCharacter>());
        }
    }
}
