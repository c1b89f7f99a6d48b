/*
 * Toggles a drawer between open and closed by tweening its local position along y, or along x when
 * axisX is set, to fixed coordinates while the other two axes keep their current values. Each use
 * flips isOpened before the move starts. The coroutine then disables the Usable while the move
 * runs, so a second use cannot start a competing tween.
 */
using System.Collections;
using DG.Tweening;
using FMODUnity;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;

public class DrawerPull : MonoBehaviour
{
    public Usable usableComp;

    public bool isOpened;

    public bool axisX;


    public void OnUse()
    {
        if (!axisX)
        {
            if (isOpened)
            {
                isOpened = false;
                StartCoroutine(DrawerAction(new Vector3(transform.localPosition.x, 0.0085f, transform.localPosition.z)));
            }
            else
            {
                isOpened = true;
                StartCoroutine(DrawerAction(new Vector3(transform.localPosition.x, 0.003f, transform.localPosition.z)));
            }
        }
        else
        {
            if (isOpened)
            {
                isOpened = false;
                StartCoroutine(DrawerAction(new Vector3(0.006f, transform.localPosition.y, transform.localPosition.z)));
            }
            else
            {
                isOpened = true;
                StartCoroutine(DrawerAction(new Vector3(-0.0006f, transform.localPosition.y, transform.localPosition.z)));
            }
        }
    }
    
    IEnumerator DrawerAction(Vector3 vctr)
    {
        usableComp.enabled = false;

        transform.DOLocalMove(vctr, 0.5f);
        // The wait matches the 0.5 s tween, so the drawer is at rest before it can be used again.
        yield return new WaitForSeconds(0.5f);
        usableComp.enabled = true;
    }
}
