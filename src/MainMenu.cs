/*
 * Drives the title screen. Awake picks the plain or the distorted title depending on whether a
 * "Finished" key exists in PlayerPrefs, and on the distorted path it also fills the digit texts
 * from the saved code. PlayButton then runs one of two scripted intros. Each intro fades the UI,
 * moves the camera, fades to black, starts music and shows four timed captions before loading the
 * next scene in build order. The second intro also lowers the secret door and sends the camera to
 * x 28.2 instead of 20.
 */
using System.Collections;
using DG.Tweening;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [Header("Main Menu Elements")]
    public CanvasGroup panelUI, fadePanel;

    public GameObject nameFirst, nameDistorted;

    public CanvasGroup fadeText;
    public TMP_Text text;

    public EventReference firstMusic, secondMusic;

    public Camera cam;

    public TMP_Text[] digits;
    
    public Transform secretDoor;
    
    private void Awake()
    {
        if (PlayerPrefs.HasKey("Finished"))
        {
            nameFirst.SetActive(false);
            nameDistorted.SetActive(true);

            for (int i = 0; i < digits.Length; i++)
            {
                // Digit i shows character i of the saved code; for example, code "3071" puts "3",
                // "0", "7" and "1" in four digits. "0000" is used when no code is stored.
                digits[i].text = PlayerPrefs.GetString("Code", "0000").Substring(i, 1);
            }
        }
        else
        {
            nameFirst.SetActive(true);
            nameDistorted.SetActive(false);
        }
    }

    public void PlayButton()
    {
        if (!PlayerPrefs.HasKey("Finished"))
        {
            StartCoroutine("ProceedMenuFirst");
        }
        else
        {
            StartCoroutine("ProceedMenuSecond");
        }
    }

    IEnumerator ProceedMenuFirst()
    {
        panelUI.DOFade(0f, 1f);
        yield return new WaitForSeconds(1f);
        // InExpo keeps the camera almost still at first. The fade starts at 1.1 s and ends at 2.1
        // s, just before the music and first caption at 2.2 s.
        cam.transform.DOMove(new Vector3(20f, 1.705f, 0.68f), 1f).SetEase(Ease.InExpo);
        yield return new WaitForSeconds(0.1f);
        fadePanel.DOFade(1f, 1f);
        yield return new WaitForSeconds(1.1f);
        PlayAudio(firstMusic);
        text.text = "You have decided to go explore a nearby cave.";
        // Each caption fades in over 0.5 s, holds, and fades out over 0.5 s. The text is swapped
        // only after the following wait, while it is invisible.
        fadeText.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(3f);
        fadeText.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(1f);
        text.text = "Everything is going as usual. A cave so peaceful, so quiet.";
        fadeText.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(4f);
        fadeText.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(1f);
        text.text = "Perhaps too quiet...";
        fadeText.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(3f);
        fadeText.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(1f);
        text.text = "You see the light, you know it is your only exit. The cave...";
        fadeText.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(5f);
        fadeText.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(0.7f);
        
        // Loads the scene after this one in the build list, so the build order decides where the
        // intro leads.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    
    IEnumerator ProceedMenuSecond()
    {
        panelUI.DOFade(0f, 1f);
        yield return new WaitForSeconds(1f);
        
        // Uses the same 6-unit door drop as Lever.EndGame, played before the camera moves through.
        secretDoor.DOLocalMove(new Vector3(0f, -6f, 0f), 1f).SetEase(Ease.InSine);
        yield return new WaitForSeconds(0.8f);
        
        cam.transform.DOMove(new Vector3(28.2f, 1.705f, 0.68f), 1f).SetEase(Ease.InExpo);
        yield return new WaitForSeconds(0.1f);
        fadePanel.DOFade(1f, 1f);
        yield return new WaitForSeconds(1.1f);
        PlayAudio(secondMusic);
        text.text = "You have decided to go explore a nearby cave... again?";
        fadeText.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(3f);
        fadeText.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(1f);
        text.text = "This isn't your first time, is it?";
        fadeText.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(4f);
        fadeText.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(1f);
        text.text = "You already know now.";
        fadeText.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(3f);
        fadeText.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(1f);
        text.text = "Go forth, use your knowledge to seek the truth.";
        fadeText.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(4f);
        fadeText.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(0.7f);
        
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }
    
    private void PlayAudio(EventReference audioEvent)
    {
        FMOD.Studio.EventInstance instance = RuntimeManager.CreateInstance(audioEvent);
        RuntimeManager.AttachInstanceToGameObject(instance, transform);
        instance.start();
        instance.release();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
