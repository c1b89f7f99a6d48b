/*
 * Runs the in-game settings menu. The Cancel action toggles the settings panel while the player
 * can move. The sensitivity slider writes the player's mouse sensitivity, the audio slider writes
 * AudioManager.masterVolume, and a confirmation panel is shown or hidden before the application
 * quits.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
public class SettingsMenu : MonoBehaviour
{
    //player input
    public PlayerController playerScript;
    public GameObject settingsPanel;
    public GameObject quitPanel;

    //settings input
    public Slider sensSlider;
    public Slider audioSlider;

    private PlayerInputActions _playerInputActions;

    private void Awake()
    {
        _playerInputActions = new PlayerInputActions();
    }

    private void Start()
    {
        settingsPanel.SetActive(false);
        // The slider starts at the player's current sensitivity, so the first SensChange keeps the
        // existing value instead of resetting it.
        sensSlider.value = playerScript.mouseSensitivity;
    }

    public void SensChange()
    {
        playerScript.mouseSensitivity = sensSlider.value;
    }

    public void AudioChange()
    {
        // Writes a static field, so the value is shared with whatever reads
        // AudioManager.masterVolume.
        AudioManager.masterVolume = audioSlider.value;
    }

    public void AskQuit()
    {
        quitPanel.SetActive(true);
    }

    public void NoQuit()
    {
        quitPanel.SetActive(false);
    }
   
    public void QuitGame()
    {
        Application.Quit();
        // Application.Quit has no effect in the editor, so the log line shows that the call was
        // reached.
        Debug.Log("Game Quit");
    }

    private void OnEnable()
    {
        _playerInputActions.Player.Cancel.performed += OnCancelInput;
        _playerInputActions.Player.Cancel.Enable();
    }

    private void OnDisable()
    {
        _playerInputActions.Player.Cancel.performed -= OnCancelInput;
        _playerInputActions.Player.Cancel.Disable();
    }

    public void OnCancelInput(InputAction.CallbackContext ctx)
    {
        // Listens on performed of its own action instance, while PlayerController pauses on
        // started of another. One press therefore reaches both, and both require canMove.
        if (playerScript.canMove)
        {
            settingsPanel.SetActive(!settingsPanel.activeSelf);
        }
    }
}
