/*
 * Waits two seconds after the scene starts, then fades the panel to fully transparent over one
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class StartFinish : MonoBehaviour
{
    public CanvasGroup panel;
    void Start()
    {
        StartCoroutine("Play");
    }

    IEnumerator Play()
    {
        yield return new WaitForSeconds(2);

        panel.DOFade(0, 1);
    }
}
