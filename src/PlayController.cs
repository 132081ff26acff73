/*
 * Turns player input into attack commands for the assigned PlayCharacter, in one of two modes held
 * in controlMode. In pad mode, Update polls the MobileInputController joystick every frame and
 * sends a direction relative to the camera. In touch mode, a pointer press raycasts onto the floor
 * to start an attack, Update keeps retargeting while onClick holds, and release stops the attack.
 * The OnSelect methods switch modes at runtime and reconfigure the pad to match, and SetCharacter
 * shows or hides the left input panel and joystick guide along with the character.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PlayController : MonoBehaviourSingleton<PlayController>, 
    IPointerDownHandler,
    IPointerUpHandler, 
    IDragHandler
{
    [SerializeField]
    private ControlMode controlMode;
    [SerializeField]
    private GameObject m_inpul_left;
    [SerializeField]
    private GameObject m_inpul_Right;
    
    [SerializeField]
    private GameObject ButtonAttack;
    [SerializeField]
    private GameObject ButtonJump;

    private PlayCharacter character;

    private Vector3 touchPos;

    private bool onClick;

    public override void Awake()
    {
        base.Awake();
        // The left input panel stays hidden until SetCharacter receives a non-null character.
        this.m_inpul_left.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        if (controlMode == ControlMode.touch)
        {
            this.GetComponent<MobileInputController>().SetFinishDragEvent(this.OnDragEnd);
            this.GetComponent<MobileInputController>().SetEnablePad(false);
        }
        else
        {
            this.GetComponent<MobileInputController>().SetEnablePad(true);
        }
    }

    private void Update()
    {
        if(controlMode == ControlMode.pad)
        {
            if (this.character != null)
            {
                // Joystick axes map onto the ground plane: Vertical goes to world forward (z) and
                // Horizontal goes to world right (x).
                Vector3 dir = Vector3.forward * this.GetComponent<MobileInputController>().Vertical + Vector3.right * this.GetComponent<MobileInputController>().Horizontal;

                if (this.character != null)
                {
                    // Dead zone: a stick offset shorter than 0.05 counts as released, so the
                    // attack stops instead of receiving a tiny direction.
                    if (dir.magnitude < 0.05f)
                    {
                        this.character.OnAttackStop();

                        return;
                    }

                    // Rotates the input by the camera's yaw, so pushing up moves away from the
                    // camera whichever way the camera faces.
                    dir = Quaternion.Euler(0f, MonoBehaviourSingleton<PlayCameraController>.instance.GetCamera.transform.rotation.eulerAngles.y, 0f) * dir;
                    // Caps the length at 1 without boosting small inputs. (1,0,1) has length about
                    // 1.41 and becomes (0.71,0,0.71), while (0.3,0,0.4) stays as it is.
                    dir = dir.magnitude > 1 ? dir.normalized : dir;

                    this.character.OnAttackStartWithDir(dir);
                }
            }
        }
        else
        {
            if (onClick)
            {
                // While the pointer is held, the target follows the current mouse position. Only
                // Floor-layer hits within 500 units count, so a frame with the cursor off the
                // floor sends nothing.
                Ray ray = MonoBehaviourSingleton<PlayCameraController>.instance.gameObject.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                int floorLayer = LayerMask.NameToLayer("Floor");

                if (Physics.Raycast(ray, out hit, 500, 1 << floorLayer))
                {
                    this.touchPos = hit.point;
                    if (this.character != null)
                    {
                        this.character.OnAttackTargetPoint(touchPos);
                    }    
                }
            }
        }
    }

    public void SetCharacter(PlayCharacter character)
    {
        this.character = character;

        if (this.character != null)
        {
            this.m_inpul_left.SetActive(true);
            MonoBehaviourSingleton<UIManager>.instance.SetJoystickGuideEnable(true);
        }
        else
        {
            this.m_inpul_left.SetActive(false);
            MonoBehaviourSingleton<UIManager>.instance.SetJoystickGuideEnable(false);
        }
    }

    public void OnJump()
    {
    }

    public void OnAttack()
    {
        Debug.Log("OnAttack");
    }




    public Vector3 GetKnobPoint()
    {
        return this.GetComponent<MobileInputController>().Coordinate();
    }


    private void OnDragEnd(Vector3 dir)
    {
    }


    public void OnPointerDown(PointerEventData eventData)
    {
        // Ignored in pad mode. onClick is set even when the ray misses, so Update can still pick
        // up a target once the pointer moves over the floor.
        if (controlMode == ControlMode.touch)
        {
            Ray ray = MonoBehaviourSingleton<PlayCameraController>.instance.gameObject.GetComponent<Camera>().ScreenPointToRay(eventData.position);
            RaycastHit hit;
            int floorLayer = LayerMask.NameToLayer("Floor");

            if (Physics.Raycast(ray, out hit, 500, 1 << floorLayer))
            {
                this.touchPos = hit.point;

                if (this.character != null)
                {
                    this.character.OnAttackStart(touchPos);
                }
            }

            onClick = true;
        }
    }
    
    public void OnPointerUp(PointerEventData eventData)
    {
        if (controlMode == ControlMode.touch)
        {
            this.onClick = false;

            if (this.character != null)
            {
                this.character.OnAttackStop();
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
    }


    public void OnSelectTouchMode()
    {
        controlMode = ControlMode.touch;
        this.GetComponent<MobileInputController>().SetFinishDragEvent(this.OnDragEnd);
        this.GetComponent<MobileInputController>().SetEnablePad(false);
    }

    public void OnSelectPadMode()
    {
        controlMode = ControlMode.pad;
        this.GetComponent<MobileInputController>().SetEnablePad(true);
    }
}
