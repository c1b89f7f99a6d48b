/*
 * Opens a secret door when used. It runs only once, only while the generator reports generatorOn
 * and only while the card object is inactive. The sequence stops the timer, hides planeDoor, shows
 * codeBehindDoor and plays the card sound here. After 1.5 seconds it plays a rumble at the door,
 * starts the smoke and lowers the door over one second.
 */
using System.Collections;
using System.Collections.Generic;
using PixelCrushers.DialogueSystem;
using UnityEngine;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;

public class UnlockBoxLevel : MonoBehaviour
{
    public GameObject card;
    public Transform secretDoor;
    public Generator generatorScript;
    public GameObject planeDoor;
    public GameObject codeBehindDoor;
    public EventReference audioCard;
    public EventReference doorRumble;
    private bool _finished;

    public ParticleSystem smokeDoors;

    public Timer timerScript;

    public void OnUse()
    {
        if (!card.activeSelf && generatorScript.generatorOn && !_finished)
        {
            StartCoroutine("EndGameFirst");
            // Set right after the coroutine starts, so any later use is refused, including while
            // the sequence is still running.
            _finished = true;
        }
    }

    IEnumerator EndGameFirst()
    {
        // Stopping the timer here also hides it, so the countdown cannot reach its explosion once
        // the door opens.
        timerScript.StopTimer();
        planeDoor.SetActive(false);
        codeBehindDoor.SetActive(true);
        PlayAudio(audioCard, this.transform);
        yield return new WaitForSeconds(1.5f);
        PlayAudio(doorRumble, secretDoor);
        smokeDoors.Play();
        // DOLocalMove goes to the local position (0, -6, 0), not six units below wherever the door
        // currently is.
        secretDoor.DOLocalMove(new Vector3(0, -6, 0), 1).SetEase(Ease.InSine);
        yield return new WaitForSeconds(2);
    }

    private void PlayAudio(EventReference audioEvent, Transform t){
        EventInstance instance = RuntimeManager.CreateInstance(audioEvent);
        // Each sound is attached to the transform passed in, so the card sound plays at this
        // object and the rumble plays at the door.
        RuntimeManager.AttachInstanceToGameObject(instance, t);
        instance.start();
        instance.release();
    }
}
