/*
 * Toggles a power generator each time it is used, keeping the display text, button colour and
 * position, smoke particles, linked objects and looping audio object in step with generatorOn.
 * Start forces the off state, with zero-duration tweens so the button snaps instead of animating.
 * Turning on starts the shared Timer only if its timerInitiated flag is already set, while turning
 * off always stops it. Null entries in both arrays are skipped.
 */
using DG.Tweening;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class Generator : MonoBehaviour
{
    public Timer timerScript;

    public Transform buttonCylinder;
    public Material buttonMat;

    public GameObject generatorAudio;

    public TMP_Text generatorDisplayText;

    public bool generatorOn;

    public ParticleSystem[] smokeParticles;

    [FormerlySerializedAs("doorDisplay")] public GameObject[] objectsTurnOn;

    public EventReference audioButton;

    private void Start()
    {
        generatorOn = false;
        generatorAudio.SetActive(false);
        generatorDisplayText.text = "POWER\nOFF";
        buttonMat.DOColor(Color.red, 0f);
        // An x of 5.37 is the button's off position, and turning on moves it to 5.16 over 0.2 s.
        buttonCylinder.DOLocalMove(new Vector3(5.37f, -2.27f, -1.71f), 0f);

        for (int i = 0; i < smokeParticles.Length; i++)
        {
            if (smokeParticles[i] != null)
            {
                smokeParticles[i].Stop(true, ParticleSystemStopBehavior.StopEmitting);
            }
        }

        for (int i = 0; i < objectsTurnOn.Length; i++)
        {
            if (objectsTurnOn[i] != null)
            {
                objectsTurnOn[i].SetActive(false);
            }
        }
    }

    public void OnUse()
    {
        if (!generatorOn)
        {
            // When timerInitiated is false, the power still comes on but the countdown stays idle.
            if (timerScript.timerInitiated)
            {
                timerScript.StartTimer();
            }
            
            generatorOn = true;
            generatorDisplayText.text = "POWER\nON";
            buttonMat.DOColor(Color.green, 0f);
            buttonCylinder.DOLocalMove(new Vector3(5.16f, -2.27f, -1.71f), 0.2f);

            for (int i = 0; i < smokeParticles.Length; i++)
            {
                if (smokeParticles[i] != null)
                {
                    smokeParticles[i].Play();
                }
            }
            
            for (int i = 0; i < objectsTurnOn.Length; i++)
            {
                if (objectsTurnOn[i] != null)
                {
                    objectsTurnOn[i].SetActive(true);
                }
            }
            
            generatorAudio.SetActive(true);
            PlayAudio(audioButton);
        }
        else
        {
            generatorOn = false;
            generatorDisplayText.text = "POWER OFF"; 
            buttonMat.DOColor(Color.red, 0f);
            buttonCylinder.DOLocalMove(new Vector3(5.37f, -2.27f, -1.71f), 0.2f);

            for (int i = 0; i < smokeParticles.Length; i++)
            {
                if (smokeParticles[i] != null)
                {
                    smokeParticles[i].Stop(true, ParticleSystemStopBehavior.StopEmitting);
                }
            }
            
            for (int i = 0; i < objectsTurnOn.Length; i++)
            {
                if (objectsTurnOn[i] != null)
                {
                    objectsTurnOn[i].SetActive(false);
                }
            }

            // The click plays on both paths, while the looping generator audio object is switched
            // off only here.
            PlayAudio(audioButton);
            
            generatorAudio.SetActive(false);

            timerScript.StopTimer();
        }
    }

    /// <summary>
    /// One-shot playback: the instance follows this transform, starts, and is released at once, so
    /// no handle is kept and FMOD frees it when playback ends.
    /// </summary>
    private void PlayAudio(EventReference audioEvent)
    {
        FMOD.Studio.EventInstance instance = RuntimeManager.CreateInstance(audioEvent);
        RuntimeManager.AttachInstanceToGameObject(instance, transform);
        instance.start();
        instance.release();
    }
}
