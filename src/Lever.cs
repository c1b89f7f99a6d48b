/*
 * Checks a four-digit code entered on digit displays when the lever is pulled. The code is read
 * from PlayerPrefs under "Code", or generated and saved on first run, and is written to a text
 * behind a door. A pull rotates the lever down and back, disabling the listed Usables meanwhile.
 * If displayActive is shown, a match turns every display green, stops the timer and starts the
 * ending, while a miss marks the next display still showing "—" with a red X. Once no display
 * shows "—", a miss changes nothing.
 */
using System.Collections;
using DG.Tweening;
using FMODUnity;
using PixelCrushers.DialogueSystem;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Lever : MonoBehaviour
{
    public EventReference audioLever, audioFail, audioSuccess;
    
    public TMP_Text codeBehindDoor;
    
    public Timer timerScript;
    
    public GameObject displayActive;
    
    public Usable[] usables;
    
    public TMP_Text[] digitsTexts;
    
    public TMP_Text[] displayTexts;

    public Ease easeMode;

    public Transform secretDoor;
    
    public CanvasGroup fadePanel;

    string _answer = "";
    
    string _realCodeAnswer = "";

    private void Awake()
    {
        if (PlayerPrefs.HasKey("Code"))
        {
            print("Code Exists");
            _realCodeAnswer = PlayerPrefs.GetString("Code", "erorr404");
        }
        else
        {
            print("Generating Code");
            
            // Int Random.Range excludes its upper bound, so each of the four characters is a digit
            // from 0 to 9. The result is a string such as "0472", which keeps leading zeros.
            for (int i = 0; i < 4; i++)
            {
                var randomNumber = Random.Range(0, 10).ToString();
                _realCodeAnswer = _realCodeAnswer + randomNumber; 
            }
            
            PlayerPrefs.SetString("Code", _realCodeAnswer);
        }

        codeBehindDoor.text = _realCodeAnswer;
        print(_realCodeAnswer);
    }

    public void OnUse()
    {
        // The coroutine runs synchronously only up to its first yield, so the answer built in the
        // loop below is complete by the time the comparison runs after the 0.5 s wait.
        StartCoroutine("LeverPull");
        foreach (var text in digitsTexts)
        {
            // Digits are joined in array order. LeverPull clears _answer at its end, so each pull
            // starts from an empty answer.
            _answer = _answer + text.text;
            print(_answer);
        }
    }
    
    IEnumerator LeverPull()
    {
        foreach (var usable in usables)
        {
            usable.enabled = false;
        }
        
        transform.DORotate(new Vector3(0f, -90f, 0f), 0.5f, RotateMode.LocalAxisAdd).SetEase(easeMode);
        PlayAudio(audioLever);
        
        yield return new WaitForSeconds(0.5f);
        
        if (displayActive.activeSelf)
        {
            if (_answer.Equals(_realCodeAnswer))
            {
                foreach (var text in displayTexts)
                {
                    text.text = "o";
                    text.color = Color.green;
                }

                timerScript.StopTimer();
                StartCoroutine("EndGame");

                PlayAudio(audioSuccess);
                print("SOLVED");
            }
            else
            {
                for (var i = 0; i < displayTexts.Length; i++)
                {
                    var text = displayTexts[i];
                    // Strikes fill the displays from left to right: the first display still
                    // showing the dash takes the X, and the break limits each pull to one strike.
                    if (!text.text.Equals("—")) continue;
                    
                    // The first miss starts the timer, and the third cuts the remaining time to
                    // 0.5.
                    if (i == 0)
                    {
                        timerScript.StartTimer();
                    }
                    else if (i == 2)
                    {
                        timerScript.remainingT = 0.5f;
                    }

                    text.text = "X";
                    text.color = Color.red;
                    
                    PlayAudio(audioFail);
                    break;
                }
            }
        }
        
        yield return new WaitForSeconds(0.5f);
        
        transform.DORotate(new Vector3(0f, 90f, 0f), 0.5f, RotateMode.LocalAxisAdd).SetEase(easeMode);
        
        yield return new WaitForSeconds(0.5f);
        
        foreach (var usable in usables)
        {
            usable.enabled = true;
        }

        _answer = "";
    }

    /// <summary>
    /// Waits after the success sound, drops the secret door 6 units, fades to black, then loads
    /// build index 3.
    /// </summary>
    IEnumerator EndGame()
    {
        yield return new WaitForSeconds(1.5f);
        secretDoor.DOLocalMove(new Vector3(0f, -6f, 0f), 1f).SetEase(Ease.InSine);

        yield return new WaitForSeconds(2f);
        fadePanel.DOFade(1f, 0.5f);

        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(3);
    }

    private void PlayAudio(EventReference audioEvent)
    {
        FMOD.Studio.EventInstance instance = RuntimeManager.CreateInstance(audioEvent);
        RuntimeManager.AttachInstanceToGameObject(instance, transform);
        instance.start();
        instance.release();
    }
}
