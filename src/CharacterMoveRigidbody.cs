using UnityEngine;

public class CharacterMoveRigidbody : MonoBehaviour
{

    [SerializeField]
    private float force = 1000.0f;

    [SerializeField]
    private float cutSpeed = 4.0f;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
