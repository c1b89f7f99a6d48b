/*
 * First-person controller built on a CharacterController and PlayerInputActions. Input callbacks,
 * added in OnEnable and removed in OnDisable, only store state: held sprint and crouch flags, look
 * sensitivity chosen per device, the jump velocity and the pause toggle. Update polls the move and
 * look actions every frame and does all camera rotation, FOV, gravity, sprint, crouch and
 * movement. Ladder triggers switch to climbing, where OnTriggerStay writes a vertical velocity
 * directly. Other scripts freeze the player through canMove and canLook.
 */
using UnityEngine;
using UnityEngine.InputSystem;
public class PlayerController : MonoBehaviour{
    /// <summary>
    /// Multiplier on look input. OnLookInput replaces it with mouseSensitivity, or with
    /// gamepadSensitivity times ten, depending on the device of the last look event.
    /// </summary>
    private float lookSensitivity = 0.5f;
    [Range(0, 1)]
    public float mouseSensitivity = 0.5f;
    [Range(0, 1)]
    public float gamepadSensitivity = 0.5f;

    [Space(10)]
    [Header("Camera Settings")]
    public Transform cameraTransform;
    [Tooltip("Limits angle inside which the player is able to look on the Vertical Axis")]
    [Range(10, 120)]
    public float cameraClampLimit = 80f;
    [Range(0, 120)]
    public float defaultFOV = 65;
    [Range(0, 120)]
    public float sprintFOV = 70;
    [Range(0, 5)]
    public float FOVTransitionSpeed = 4;
    [Range(0, 2)]
    public float crouchHeight = 1.2f;
    [HideInInspector]
    public bool canLook = true;

    private Camera playerCamera;
    /// <summary>
    /// Standing height read in Start. Standing up lerps back toward it while the height differs.
    /// </summary>
    private float defaultHeight;
    /// <summary>
    /// Accumulated camera pitch in degrees. Yaw is not stored; it is applied straight to the body's
    /// rotation.
    /// </summary>
    private float rotationX;

    [HideInInspector]
    public CharacterController characterController;
    [HideInInspector]
    public bool isMoving = false;
    [HideInInspector]
    public bool isSprinting = false;
    [HideInInspector]
    public bool isCrouching = false;
    [HideInInspector]
    public bool isFalling = false;
    [HideInInspector]
    public bool isJumping = false;
    [Space(10)]
    [Header("Player Controller")]
    [Range(0, 20)]
    public float gravity = 9.81f;
    [Range(1, 10)]
    public float walkSpeed = 5;
    [HideInInspector]
    public float walkValue;
    [Range(1, 5)]
    public float crouchSpeed = 3;
    [Range(2, 20)]
    public float sprintSpeed = 7;
    [HideInInspector]
    public float sprintValue;
    [Range(0, 5)]
    public float sprintTransitionSpeed = 2;
    [Range(0, 20)]
    public float jumpSpeed = 4.5f;
    [HideInInspector]
    public Vector3 moveDirection = Vector3.zero;
    [HideInInspector]
    public bool canMove = true;
    [HideInInspector]
    public bool canSprint = true;
    [HideInInspector]
    public float directionY;
    [HideInInspector]
    public float directionX;

    [HideInInspector]
    public bool isClimbing = false;
    [Space(10)]
    [Header("Climbing")]
    public bool canClimb = true;
    [Range(1,25)]
    public float climbSpeed = 2f;

    /// <summary>
    /// Tracks the pause toggle in OnCancelInput.
    /// </summary>
    public bool pauseMenuOn;
    private PlayerInputActions playerInputActions;
    private PlayerInput playerInput;
    private InputAction movementAction;
    private InputAction lookAction;
    public Vector2 lookInput = Vector2.zero;
    public Vector2 moveInput = Vector2.zero;
    private bool sprintInput;
    private bool crouchInput;
    private Gamepad gamepad;
    private Keyboard keyboard;
    private Mouse mouse;
    [HideInInspector]
    public string controlScheme;

    private void Awake()
    {
        playerInputActions = new PlayerInputActions();
        playerInput = GetComponent<PlayerInput>();

        characterController = GetComponent<CharacterController>();
        playerCamera = GetComponentInChildren<Camera>();
    }

    private void Start()
    {
        defaultHeight = characterController.height;
        playerCamera.fieldOfView = defaultFOV;
        sprintValue = sprintSpeed;
        walkValue = walkSpeed;
    }

    private void Update()
    {
        // Getting devices
        mouse = Mouse.current;
        keyboard = Keyboard.current;
        gamepad = Gamepad.current;

        // ### CAMERA ROTATION & FOV ###

        if(Cursor.lockState == CursorLockMode.Locked && canLook)
        {
            // Look is read only while the cursor is locked and canLook holds, so the camera stays
            // still while paused or during scripted sequences.
            lookInput = lookAction.ReadValue<Vector2>();

            // Subtracting y turns upward input into negative x rotation, which pitches the camera
            // up. Example: y = 4 at sensitivity 0.5 changes pitch by -2 degrees this frame. The
            // value is not scaled by deltaTime.
            rotationX -= lookInput.y * (lookSensitivity);
            rotationX = Mathf.Clamp(rotationX, -cameraClampLimit, cameraClampLimit);
            cameraTransform.transform.localRotation = Quaternion.Euler(rotationX, 0, 0);

            // Yaw turns the whole body, so the forward and right vectors used for movement follow
            // the view.
            transform.rotation *= Quaternion.Euler(0, lookInput.x * (lookSensitivity), 0);

            if (isSprinting && isMoving)
            {
                // With a factor of FOVTransitionSpeed * deltaTime, a speed of 4 at 60 fps closes
                // about 6.7% of the gap to the target each frame.
                playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, sprintFOV, FOVTransitionSpeed * Time.deltaTime);
            }
            else
            {
                playerCamera.fieldOfView = Mathf.Lerp(playerCamera.fieldOfView, defaultFOV, FOVTransitionSpeed * Time.deltaTime);
            }
        }

        // Gravity builds only while airborne and off a ladder, so a climbing velocity is not
        // pulled down.
        if (!characterController.isGrounded && !isClimbing)
        {
            isJumping = false;
            isFalling = true;
            // Example: gravity 9.81 at 50 fps removes about 0.196 from the vertical speed each
            // frame.
            moveDirection.y -= gravity * Time.deltaTime;
        }
        else
        {
            isFalling = false;
            // On the ground the speed of the last fall is dropped, keeping one frame of gravity to
            // hold the controller down, so the next fall starts from rest.
            if (characterController.isGrounded && moveDirection.y < 0)
            {
                moveDirection.y = -gravity * Time.deltaTime;
            }
        }

        // ### PLAYER MOVEMENT ###

        moveInput = movementAction.ReadValue<Vector2>();
        var forward = transform.TransformDirection(Vector3.forward);
        var right = transform.TransformDirection(Vector3.right);

        bool isGrounded = characterController.isGrounded;

        // Sprinting needs canSprint, no crouch, ground contact and a held sprint input. If any one
        // of these fails, the result is false.
        isSprinting = canSprint ? isCrouching ? false : ((isGrounded) ? sprintInput : false) : false;

        // When canMove is false, both components are zero. That also makes isMoving false, for
        // example on a ladder.
        directionY = (canMove) ? ((isSprinting) ? sprintValue : walkValue) * moveInput.y : 0;
        directionX = (canMove) ? ((isSprinting) ? sprintValue : walkValue) * moveInput.x : 0;

        if (isSprinting)
        {
            // directionY and directionX above used the previous sprintValue, so each step of this
            // ramp takes effect one frame later.
            sprintValue = Mathf.Lerp(sprintValue, sprintSpeed, sprintTransitionSpeed * Time.deltaTime);
        }
        else
        {
            sprintValue = walkValue;
        }

        // ### CROUCHING ###

        if (crouchInput && characterController.isGrounded){

            // While crouch is held on the ground, the height eases toward crouchHeight at rate 5
            // and the walk speed toward crouchSpeed at rate 6, both scaled by deltaTime.
            isCrouching = true;
            float lerpHeight = Mathf.Lerp(characterController.height, crouchHeight, 5f * Time.deltaTime);
            characterController.height = lerpHeight;
            walkValue = Mathf.Lerp(walkValue, crouchSpeed, 6f * Time.deltaTime);
        }
        else if(Physics.Raycast(playerCamera.transform.position, transform.TransformDirection(Vector3.up), out RaycastHit hit, 0.8f, 1) == false && characterController.height != defaultHeight)
        {
            // Standing happens only when an upward ray from the camera, 0.8 units long on layer
            // mask 1 (layer 0), hits nothing, so the player stays crouched under a low ceiling. It
            // continues while the height differs from defaultHeight.
            isCrouching = false;
            float lerpHeight = Mathf.Lerp(characterController.height, defaultHeight, 6f * Time.deltaTime);
            characterController.height = lerpHeight;
            walkValue = Mathf.Lerp(walkValue, walkSpeed, 4f * Time.deltaTime);
        }

        if (isGrounded)
        {
            // Horizontal velocity is rebuilt only on the ground. In the air the last ground
            // velocity is kept, so a jump carries its speed and air input has no effect. The
            // current y is carried over.
            moveDirection = (forward * directionY) + (right * directionX)+ new Vector3(0,moveDirection.y,0);
        }

        // Move takes a displacement, which is why velocity is multiplied by deltaTime here.
        characterController.Move(moveDirection * Time.deltaTime);

        // This reflects the requested speeds, not actual displacement, so walking into a wall
        // still counts as moving.
        isMoving = (directionX != 0 || directionY != 0) ? true : false;
    }

    public void ControlScheme(InputAction.CallbackContext ctx) 
    {
        // Compares against the gamepad cached in Update. Any other device, including when no
        // gamepad is connected, is labelled mouse and keyboard.
        if (ctx.control.device == gamepad) 
        {
            controlScheme = "Gamepad";
        }
        else
        {
            controlScheme = "Mouse & Keyboard";
        }
    }

    public void OnMoveInput(InputAction.CallbackContext ctx)
    {
    }

    public void OnLookInput(InputAction.CallbackContext ctx)
    {

        if(ctx.control.device == gamepad)
        {
            // Gamepad sensitivity is scaled by ten. A value of 0.5 gives 5 degrees per frame at
            // full deflection of the look input.
            lookSensitivity = gamepadSensitivity * 10;
        }
        else
        {
            lookSensitivity = mouseSensitivity;
        }
    }

    public void OnSprintInput(InputAction.CallbackContext ctx)
    {
        if (ctx.started)
        {
            // Stored as a held flag. Update decides whether sprinting is actually allowed.
            sprintInput = true;
        }
        else if (ctx.canceled)
        {
            sprintInput = false;
        }
    }

    public void OnJumpInput(InputAction.CallbackContext ctx)
    {
        // Only sets the upward speed. Gravity in Update brings it down. It is subscribed to
        // started only, so each press jumps at most once.
        if (canMove && characterController.isGrounded && !isClimbing)
        {
            moveDirection.y = jumpSpeed;
            isJumping = true;
        }
    }

    public void OnCrouchInput(InputAction.CallbackContext ctx)
    {
        if (ctx.started)
        {
            crouchInput = true;
        }
        else if (ctx.canceled)
        {
            crouchInput = false;
        }
    }

    public void OnCancelInput(InputAction.CallbackContext ctx)
    {
        if (canMove)
        {
            // Toggles only while canMove holds, so Cancel is ignored on ladders or while another
            // script has frozen the player. The cursor is freed for menu clicks and locked again
            // on resume.
            if (!pauseMenuOn)
            {
                Time.timeScale = 0; //nije u update-u nego ovdje jer time gasi update
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
                pauseMenuOn = true;
            }
            else
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
                Time.timeScale = 1;
                pauseMenuOn = false;
            }
        }
    }

    void OnTriggerEnter(Collider other) {
        //If we enter a ladder climb trigger start climbing
        if (other.tag == "Ladder" && canClimb)
        {
            // A ladder turns off normal movement and sprinting and halves walk speed.
            // OnTriggerExit reverses each of these.
            canMove = false;
            canSprint = false;
            isClimbing = true;
            walkValue/=2;
        }
    }

    void OnTriggerStay(Collider other) {
        if (other.tag == "Ladder" && canClimb)
        {
            if (moveInput.y>0){
                // Only the sign of the vertical input matters. Any push up or down gives full
                // climbSpeed, and no input holds the player still.
                moveDirection = new Vector3(0, climbSpeed, 0);
             }else if (moveInput.y<0){
                moveDirection = new Vector3(0, -climbSpeed, 0);
             }else {
                moveDirection = Vector3.zero;
             }
        }
    }

    void OnTriggerExit(Collider other) {
        //If we exit a ladder climb trigger stop climbing
        if (other.tag == "Ladder" && canClimb){
            canMove = true;
            canSprint = true;
            isClimbing = false;
            // Doubling undoes the halving from OnTriggerEnter.
            walkValue*=2;
        }
    }

    public void OnEnable()
    {
        // Receives every action triggered through the PlayerInput component, which keeps
        // controlScheme current.
        playerInput.onActionTriggered += ControlScheme;

        // Move and look are kept as fields because Update polls them with ReadValue. Their
        // performed handlers do not move anything themselves.
        movementAction = playerInputActions.Player.Move;
        movementAction.performed += OnMoveInput;
        movementAction.Enable();

        lookAction = playerInputActions.Player.Look;
        lookAction.performed += OnLookInput;
        lookAction.Enable();

        playerInputActions.Player.Jump.started += OnJumpInput;
        playerInputActions.Player.Jump.Enable();

        playerInputActions.Player.Sprint.started += OnSprintInput;
        playerInputActions.Player.Sprint.canceled += OnSprintInput;
        playerInputActions.Player.Sprint.Enable();

        playerInputActions.Player.Crouch.started += OnCrouchInput;
        playerInputActions.Player.Crouch.canceled += OnCrouchInput;
        playerInputActions.Player.Crouch.Enable();

        playerInputActions.Player.Cancel.started += OnCancelInput;
        playerInputActions.Player.Cancel.Enable();

        // The cursor starts locked, which Update requires before it reads look input.
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

    }

    public void OnDisable()
    {
        // Removes exactly the handlers OnEnable added, then disables the actions and frees the
        // cursor.
        playerInput.onActionTriggered -= ControlScheme;
        movementAction.performed -= OnMoveInput;
        lookAction.performed -= OnLookInput;
        playerInputActions.Player.Jump.started -= OnJumpInput;
        playerInputActions.Player.Sprint.started -= OnSprintInput;
        playerInputActions.Player.Sprint.canceled -= OnSprintInput;
        playerInputActions.Player.Crouch.started -= OnCrouchInput;
        playerInputActions.Player.Crouch.canceled -= OnCrouchInput;
        playerInputActions.Player.Cancel.started -= OnCancelInput;

        movementAction.Disable();
        lookAction.Disable();

        playerInputActions.Player.Jump.Disable();
        playerInputActions.Player.Sprint.Disable();
        playerInputActions.Player.Crouch.Disable();
        playerInputActions.Player.Cancel.Disable();

        Cursor.lockState = CursorLockMode.None;
        Cursor.visible = true;
    }

}
