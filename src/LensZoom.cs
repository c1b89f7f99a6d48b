/*
 * Shows a full-screen lens view when the object is used. The player is frozen and the Usable is
 * disabled, a panel fades in with a zoom sound, and then a lens image fades in. The view stays
 * open until the Interact action starts and sets _finished through OnInteractInput. The steps then
 * run in reverse, the same sound plays again and control returns. Interact is subscribed in
 * OnEnable on an action instance created in Awake, and removed in OnDisable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
using UnityEngine.InputSystem;
using PixelCrushers.DialogueSystem;

public class LensZoom : MonoBehaviour
{
    public PlayerController playerScript;
    public CanvasGroup fadePanel;
    public CanvasGroup lensImageFade;
    public Usable usableComp;
    /// <summary>
    /// Becomes true when Interact starts and false when it is released. The zoom coroutine waits on
    /// it and clears it at the end.
    /// </summary>
    private bool _finished;
    public EventReference audioZoom;

    private PlayerInputActions _playerInputActions;

    private void Awake()
    {
        _playerInputActions = new PlayerInputActions();
    }

    public void OnUse()
    {
        StartCoroutine("Zoom");
    }

    IEnumerator Zoom()
    {
        // The Usable stays disabled for the whole sequence and is re-enabled only after control
        // returns.
        usableComp.enabled=false;
        playerScript.canLook = false;
        playerScript.canMove = false;

        fadePanel.DOFade(1, 0.3f);
        yield return new WaitForSeconds(0.1f);
        PlayAudio(audioZoom);
        yield return new WaitForSeconds(0.2f);
        lensImageFade.DOFade(1, 0.2f);
        yield return new WaitForSeconds(0.2f);

        // Checked once per frame. A press sets the flag and a release clears it, so the press must
        // still be held when the check runs.
        yield return new WaitUntil(()=> _finished);

        lensImageFade.DOFade(0, 0.2f);
        yield return new WaitForSeconds(0.2f);
        fadePanel.DOFade(0, 0.3f);
        yield return new WaitForSeconds(0.1f);
        PlayAudio(audioZoom);
        yield return new WaitForSeconds(0.2f);

        playerScript.canLook = true;
        playerScript.canMove = true;
        usableComp.enabled=true;
        // Cleared so the next use waits for a new press.
        _finished = false;
    }

    void OnInteractInput(InputAction.CallbackContext ctx)
    {
        if (ctx.started)
        {
            _finished = true;
            
        }
        else if (ctx.canceled)
        {
            _finished = false;
        }
    }

    private void PlayAudio(EventReference audioEvent){
        EventInstance instance = RuntimeManager.CreateInstance(audioEvent);
        // Attached to this object, so the sound is positioned where the lens is.
        RuntimeManager.AttachInstanceToGameObject(instance, transform);
        instance.start();
        instance.release();
    }

    void OnEnable()
    {
        _playerInputActions.Player.Interact.started += OnInteractInput;
        _playerInputActions.Player.Interact.canceled += OnInteractInput;
        _playerInputActions.Player.Interact.Enable();
    }

    void OnDisable()
    {
        _playerInputActions.Player.Interact.started -= OnInteractInput;
        _playerInputActions.Player.Interact.canceled -= OnInteractInput;
        _playerInputActions.Player.Interact.Disable();
    }
}
