/*
 * Shows a 3D character model inside a UI scroll item. SetInfo instantiates the prefab for a
 * character number under characterPos and starts its animation. ShowCharacter toggles the holder,
 * and PlayAnim replays the animation.
 */
using UnityEngine;

public class UIScrollItem_LobbyCharacter : MonoBehaviour
{
    [SerializeField]
    private GameObject characterPos;

    private GameObject createCharacter;

    public void SetInfo(int characterNo)
    {
        SetCharacter(characterNo);
    }

    public void ShowCharacter(bool enable)
    {
        characterPos.SetActive( enable);
    }

    void SetCharacter(int characterNo)
    {
        // Character numbers start at 1, so number 1 uses list entry 0.
        createCharacter = Instantiate(MonoBehaviourSingleton<CharacterList>.instance.GetList[characterNo - 1]);
        createCharacter.transform.parent = characterPos.transform;
        createCharacter.transform.localPosition = Vector3.zero;
        createCharacter.transform.localRotation = Quaternion.Euler(new Vector3(0, -180, 0));
        createCharacter.transform.localScale = new Vector3(150, 150, 1f);

        createCharacter.SetActive(true);
        createCharacter.GetComponent<CharacterAnimation>().Play(0, 1.0f);

        Renderer[] renderer;
        renderer = createCharacter.GetComponentsInChildren<Renderer>();
        if (renderer != null)
        {
            for (int i = 0; i < renderer.Length; i++)
            {
                // Each child renderer's own object gets the UICharacter layer and the ui sorting
                // layer, not just the root object.
                renderer[i].gameObject.layer = LayerMask.NameToLayer("UICharacter");
                renderer[i].sortingLayerID = SortingLayer.NameToID("ui");
            }
        }
    }

    public void PlayAnim()
    {
        // PlayAnim does nothing until SetInfo has created the model.
        if (createCharacter != null )
        {
            createCharacter.GetComponent<CharacterAnimation>().Play(0, 1.0f);
        }
    }

}
