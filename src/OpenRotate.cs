/*
 * Opens and closes a hinged object by tweening its local y rotation between two set angles. While
 * isLocked is true, each use only plays the locked sound and blocks use for 0.5 s, and Unlock
 * clears that flag. The first use after unlocking plays the unlock sound and sets unlock without
 * moving anything. Later uses swing the object and block use for the length of the tween.
 */
using System.Collections;
using DG.Tweening;
using FMODUnity;
using PixelCrushers.DialogueSystem;
using UnityEngine;

public class OpenRotate : MonoBehaviour
{
    public bool isLocked = true;
    
    public bool isOpened;
    
    public float openRotationValue, closeRotationValue, duration = 0.5f;

    public Ease easeMode;
    public EventReference lockedAudioEvent, interactAudioEvent, unlockAudioEvent;
    /// <summary>
    /// Records that the unlock sound has played; setting it true in the inspector skips that step.
    /// </summary>
    public bool unlock;

    public Usable usableComp;
    
    private void Start()
    {
        // Snaps to the closed angle at once so the pose matches isOpened starting false.
        transform.DOLocalRotate(new Vector3(0f, closeRotationValue, 0f), 0f);
    }
    
    public void OnUse()
    {
        if (!isLocked)
        {
            if (!unlock)
            {
                PlayAudio(unlockAudioEvent);
                unlock = true;
                return;
            }

            if (!isOpened)
            {
                PlayAudio(interactAudioEvent);
                
                transform.DOLocalRotate(new Vector3(0f, openRotationValue, 0f), duration).SetEase(easeMode);
                StartCoroutine(StopUsable(duration));
            }
            else
            {
                PlayAudio(interactAudioEvent);
                
                transform.DOLocalRotate(new Vector3(0f, closeRotationValue, 0f), duration).SetEase(easeMode);
                StartCoroutine(StopUsable(duration));
            }

            // Flipped after the tween starts, so the next use picks the opposite angle; for
            // example, false means the next use opens to openRotationValue.
            isOpened = !isOpened;
        }
        else
        {
            PlayAudio(lockedAudioEvent);
            StartCoroutine(StopUsable(0.5f));
        }
    }

    private void PlayAudio(EventReference audioEvent)
    {
        FMOD.Studio.EventInstance instance = RuntimeManager.CreateInstance(audioEvent);
        RuntimeManager.AttachInstanceToGameObject(instance, transform);
        instance.start();
        instance.release();
    }

    /// <summary>
    /// Blocks use for the given time: the tween duration, or 0.5 s after a locked try. isOpened is
    /// toggled by OnUse only when the door moves.
    /// </summary>
    IEnumerator StopUsable(float time)
    {
        usableComp.enabled = false;
        yield return new WaitForSeconds(time);
        usableComp.enabled = true;
    }

    public void Unlock()
    {
        isLocked = false;
    }
}
