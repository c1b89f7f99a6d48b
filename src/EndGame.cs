/*
 * Ends the game when used: it records the finished flag in PlayerPrefs, fades a panel to opaque
 * over one second, waits three seconds and then loads the next scene in build order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PixelCrushers.DialogueSystem;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class EndGame : MonoBehaviour
{
    public CanvasGroup fadePanel;
    public void OnUse() 
    {
        StartCoroutine("EndGameFirst");
        // The coroutine runs up to its first yield inside StartCoroutine, so the fade has already
        // begun when this flag is stored.
        PlayerPrefs.SetString("Finished", "true");
    }

    IEnumerator EndGameFirst()
    {
        print("This is the first ending");
        fadePanel.DOFade(1, 1);
        yield return new WaitForSeconds(3);
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex+1);
    }
}
