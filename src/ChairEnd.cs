/*
 * Runs the closing sequence when the chair is used: it wipes saved preferences, freezes the player
 * and moves the camera to endPoint. It then fades the monitor and the screen, shows two captions
 * in turn and quits. With every PlayerPrefs key deleted, the next run has no stored "Code" or
 * "Finished", so Lever generates a new code and MainMenu plays its first intro.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

public class ChairEnd : MonoBehaviour
{
    public Transform endPoint, player, cam;

    public PlayerController playerScript;

    public CharacterController characterController;

    public GameObject crosshair;

    public Material monitorMat;

    public CanvasGroup fadePanel, text;

    public TMP_Text textText;

    private void Awake()
    {
        // A zero-length fade sets the monitor fully opaque at once, so the later one-second fade
        // to zero starts from a known value.
        monitorMat.DOFade(1f, 0f);
        textText.text = "Thank you for experiencing.";
    }

    public void OnUse()
    {
        StartCoroutine("Ending");
    }

    IEnumerator Ending()
    {
        PlayerPrefs.DeleteAll();

        crosshair.SetActive(false);
        playerScript.enabled = false;
        Cursor.visible = false;
        characterController.enabled = false;

        yield return new WaitForSeconds(0.5f);

        cam.DOMove(endPoint.position, 1f);
        cam.DORotate(endPoint.rotation.eulerAngles, 1f);

        yield return new WaitForSeconds(3f);

        monitorMat.DOFade(0f, 1f);
        yield return new WaitForSeconds(2f);

        fadePanel.DOFade(1f, 1f);
        yield return new WaitForSeconds(1f);
        text.DOFade(1f, 1f);
        yield return new WaitForSeconds(4f);
        text.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(0.6f);
        textText.text = "Created by\nSAM RIVERS";
        text.DOFade(1f, 1f);
        yield return new WaitForSeconds(4f);
        Application.Quit();
    }
}
