/*
 * Shows a paper image when the object is used and hides it again once read becomes true. While
 * picked is set, read is set by leaving the trigger collider or by the interact action starting,
 * and releasing the interact action clears it. The coroutine polls read each frame, then restores
 * the Usable and resets both flags for the next pickup.
 */
using System.Collections;
using FMODUnity;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using UnityEngine.InputSystem;

public class PaperPickup : MonoBehaviour
{
    public GameObject img;
    
    public EventReference audioPickUp;
    
    private PlayerInputActions _playerInputActions;
    
    public bool read;

    bool picked;
    
    public Usable usableComp;

    private void Awake()
    {
        // Created in Awake because OnEnable, which Unity calls after Awake, subscribes to this
        // instance's actions.
        _playerInputActions = new PlayerInputActions();
        img.SetActive(false);
    }

    public void OnUse()
    {
        picked = true;
        StartCoroutine("Read");
    }
    
    IEnumerator Read()
    {
        usableComp.enabled = false;
        PlayAudio(audioPickUp);
        
        img.SetActive(true);
        yield return new WaitUntil(() => read);
        img.SetActive(false);
        
        usableComp.enabled = true;
        // Resetting read here stops a leftover true from closing the paper at once on the next
        // pickup.
        read = false;
        picked = false;
    }
    
    private void PlayAudio(EventReference audioEvent)
    {
        FMOD.Studio.EventInstance instance = RuntimeManager.CreateInstance(audioEvent);
        RuntimeManager.AttachInstanceToGameObject(instance, transform);
        instance.start();
        instance.release();
    }

    private void OnTriggerExit(Collider other)
    {
        if (picked)
        {
            read = true;
        }
    }

    private void OnInteractInput(InputAction.CallbackContext ctx)
    {
        // Input is ignored until OnUse sets picked, so pressing interact elsewhere has no effect
        // on read.
        if (picked)
        {
            if (ctx.started)
            {
                read = true;
            }
            else if (ctx.canceled)
            {
                read = false;
            }
        }
    }
    private void OnEnable()
    {
        // The started and canceled events share one handler, which tells them apart by the context
        // phase.
        _playerInputActions.Player.Interact.started += OnInteractInput;
        _playerInputActions.Player.Interact.canceled += OnInteractInput;
        _playerInputActions.Player.Interact.Enable();
    }

    private void OnDisable()
    {
        _playerInputActions.Player.Interact.started -= OnInteractInput;
        _playerInputActions.Player.Interact.canceled -= OnInteractInput;
        _playerInputActions.Player.Interact.Disable();
    }
}
