/*
 * Drives one digit of a combination lock: each use advances a displayed digit that cycles from 0
 * to 9, spins the button and plays a sound while further use is blocked.
 */
using DG.Tweening;
using FMODUnity;
using PixelCrushers.DialogueSystem;
using System.Collections;
using TMPro;
using UnityEngine;

public class LockButton : MonoBehaviour
{
    public Ease easeMode = Ease.InOutBack;
    public EventReference audioButtonDigit;
    private GameObject _textObject;
    private TMP_Text _text;
    private int _number;
    public Usable usableComp;

    private void Awake()
    {
        _text = GetComponentInChildren<TMP_Text>();
        _textObject = transform.GetChild(0).gameObject;
    }

    private void Start()
    {
        _text.text = "0";
        _number = 0;
    }

    public void OnUse()
    {

        // Use is ignored while the first child object is inactive.
        if (_textObject.activeSelf)
        {
            _number += 1;
            StartCoroutine("NextNumber");
        }
    }

    private IEnumerator NextNumber()
    {
        usableComp.enabled = false;
        transform.DOLocalRotate(new Vector3(0, -360f, 0), 0.2f, RotateMode.LocalAxisAdd).SetEase(easeMode).SetLoops(1, LoopType.Incremental);
        PlayAudio(audioButtonDigit);
        // The digit text changes at 0.15 s, before the 0.2 s spin ends.
        yield return new WaitForSeconds(0.15f);
        _text.text = _number.ToString();
        yield return new WaitForSeconds(0.05f);
        usableComp.enabled = true;

        // After 9 is shown, -1 makes the next increment show 0, so digits cycle from 0 to 9.
        if(_number == 9)
        {
            _number = -1;
        }
    }

    private void PlayAudio(EventReference audioEvent)
    {
        FMOD.Studio.EventInstance instance = RuntimeManager.CreateInstance(audioEvent);
        RuntimeManager.AttachInstanceToGameObject(instance, transform, false);
        instance.start();
        // Releasing right after start lets FMOD free the instance once the sound finishes.
        instance.release();
    }
}
