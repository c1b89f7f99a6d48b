/*
 * Plays a scene intro. Awake freezes the player, hides the cursor and makes a black panel opaque.
 * Start then plays a footsteps event attached to the player, waits seven seconds and fades the
 * panel out over two seconds. Only after that are look and move turned back on and the cursor
 * locked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;
public class FinishManager : MonoBehaviour
{
    public CanvasGroup panelBlack;
    public EventReference stepsAudio;
    public PlayerController playerScript;
    public Transform player;

    void Awake()
    {
        playerScript.canLook = false;
        playerScript.canMove = false;
        Cursor.visible = false;
        // A duration of zero applies the fade at once, so the scene opens on black.
        panelBlack.DOFade(1,0);
    }

    void Start()
    {
        StartCoroutine("Enter");
    }

    public IEnumerator Enter()
    {
        PlayAudio(stepsAudio);

        yield return new WaitForSeconds(7);
        panelBlack.DOFade(0, 2);
        yield return new WaitForSeconds(2);
        
        playerScript.canLook = true;
        playerScript.canMove = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    private void PlayAudio(EventReference audioEvent) {
        EventInstance instance = RuntimeManager.CreateInstance(audioEvent);
        RuntimeManager.AttachInstanceToGameObject(instance, player);
        instance.start();
        // Releasing straight after start lets the event play to its end and then be freed by FMOD,
        // so no handle is kept.
        instance.release();
    }

}
