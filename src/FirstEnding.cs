/*
 * Plays a text cutscene. Three lines are shown in turn in the same text element, each faded in
 * over half a second, held, then faded out. Scene 0 is loaded after the last line.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class FirstEnding : MonoBehaviour
{
    public CanvasGroup fadeText;
    public TMP_Text text;

    void Start()
    {
        StartCoroutine("Cutscene");
    }

    IEnumerator Cutscene()
    {
        yield return new WaitForSeconds(1);
        text.text="A code?";
        fadeText.DOFade(1,0.5f);
        // Each wait includes the half-second fade-in, so the lines stay fully visible for about
        // 1.5, 3.5 and 4.5 seconds.
        yield return new WaitForSeconds(2);
        fadeText.DOFade(0,0.5f);
        yield return new WaitForSeconds(1);

        text.text="A code, locked away behind the very door it's supposed to unlock...";
        fadeText.DOFade(1,0.5f);
        yield return new WaitForSeconds(4);
        fadeText.DOFade(0,0.5f);
        yield return new WaitForSeconds(1);

        text.text="This can't be the true ending... There's more to it. You can feel it.";
        fadeText.DOFade(1,0.5f);
        yield return new WaitForSeconds(5);
        fadeText.DOFade(0,0.5f);
        // 0.7 seconds is longer than the 0.5-second fade, so the last line has gone before the
        // scene changes.
        yield return new WaitForSeconds(0.7f);

        SceneManager.LoadScene(0);
    }
}
