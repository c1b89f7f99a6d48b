/*
 * Runs a countdown shown on a UI panel and on a display text. StartTimer shows both and sets
 * timerStart. Update then subtracts deltaTime from remainingT, turns the text orange below 30
 * seconds and red below 10, and writes minutes, seconds and milliseconds each frame. Reaching zero
 * starts Explosion once; it fades to white, plays the explosion event and reloads scene 0.
 * StopTimer hides and halts the timer, while WinTimer halts it, turns it green and leaves it
 * visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using DG.Tweening;
using FMOD.Studio;
using FMODUnity;

public class Timer : MonoBehaviour
{
    public GameObject timerUIPanel;
    public TMP_Text timerUIText;
    public TMP_Text timerDisplayText;
    public float remainingT;
    public bool timerStart = false;
    /// <summary>
    /// Set on the first running frame. Nothing in this class clears it.
    /// </summary>
    public bool timerInitiated = false;
    public CanvasGroup whiteFade;
    public EventReference explosionAudio;
    /// <summary>
    /// Makes sure the explosion starts only once after the time runs out.
    /// </summary>
    public bool timerFinished;

    void Awake()
    {
        timerUIPanel.SetActive(false);
        timerDisplayText.enabled=false;
        timerDisplayText.color=Color.white;
    }

    void Update()
    {
        if(timerStart){
            timerInitiated=true;
            if(remainingT>0){
                remainingT-=Time.deltaTime;
                // Both checks run every frame. Below 10 the red check runs second and overrides
                // the orange.
                if(remainingT<30){
                    timerUIText.color= new Color(1, 0.5f, 0);
                    timerDisplayText.color= new Color(1, 0.35f, 0); 
                }
                if(remainingT<10){
                    timerUIText.color= Color.red;
                    timerDisplayText.color=Color.red;
                }
            }else if(!timerFinished){
                // Clamped so the display reads 00:00:000 instead of a negative time.
                remainingT=0;
                StartCoroutine("Explosion");
                timerFinished=true;
            }

            // Example: remainingT = 75.25 gives minutes 1, seconds 15 and milliseconds 250, shown
            // as 01:15:250.
            int minutes =  Mathf.FloorToInt(remainingT / 60);
            int seconds =  Mathf.FloorToInt(remainingT % 60);
            int milliseconds = Mathf.FloorToInt((remainingT - Mathf.Floor(remainingT))*1000);

            timerUIText.text = string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, milliseconds);
            timerDisplayText.text= string.Format("{0:00}:{1:00}:{2:000}", minutes, seconds, milliseconds);
        }
    }

    public void StartTimer()
    {
        timerUIPanel.SetActive(true);
        timerDisplayText.enabled=true;
        timerStart=true;
    }

    public void StopTimer()
    {
        timerUIPanel.SetActive(false);
        timerDisplayText.enabled=false;
        timerStart=false;
    }

    public void WinTimer()
    {
        timerStart=false;
        timerUIText.color=Color.green;
        timerDisplayText.color=Color.green;
    }

    IEnumerator Explosion()
    {
        timerUIPanel.SetActive(false);
        // The OutExpo ease makes the screen almost white early. The sound plays at 0.9 seconds,
        // near the end of the one-second fade.
        whiteFade.DOFade(1,1).SetEase(Ease.OutExpo);
        yield return new WaitForSeconds(0.9f);
        PlayAudio(explosionAudio);
        yield return new WaitForSeconds(5);
        SceneManager.LoadScene(0);
    }

    private void PlayAudio(EventReference audioEvent){
        EventInstance instance = RuntimeManager.CreateInstance(audioEvent);
        RuntimeManager.AttachInstanceToGameObject(instance, transform);
        instance.start();
        instance.release();
    }
}
