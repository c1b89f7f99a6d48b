/*
 * Plays a scene intro with a rumble. Awake freezes the player, hides the cursor, makes the panel
 * opaque and disables the rumble object. Start enables the rumble, waits five seconds and fades
 * the panel out over two seconds. It then restores look, move and the locked cursor, and disables
 * the rumble again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;

public class GameManager : MonoBehaviour
{
    public CanvasGroup panel;
    public GameObject rumbleAudio;
    public PlayerController playerScript;

    void Awake()
    {
        playerScript.canLook = false;
        playerScript.canMove = false;
        Cursor.visible = false;
        panel.DOFade(1,0);
        // Kept off until Rumble enables it, so the sound starts with the coroutine and not when
        // the object loads.
        rumbleAudio.SetActive(false);
    }

    void Start()
    {
        StartCoroutine("Rumble");
    }

    public IEnumerator Rumble()
    {
        rumbleAudio.SetActive(true);

        yield return new WaitForSeconds(5);
        panel.DOFade(0, 2);
        yield return new WaitForSeconds(2);

        playerScript.canLook = true;
        playerScript.canMove = true;
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        rumbleAudio.SetActive(false);
    }

}
