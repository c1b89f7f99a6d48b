using FMOD.Studio;
using FMODUnity;
using UnityEngine;

/// <summary>
/// Holds the master volume that the settings slider sets and applies it to FMOD's master bus each
/// frame, so every sound started afterwards plays at it.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static float masterVolume = 1;

    private Bus _masterBus;

    private void Awake()
    {
        _masterBus = RuntimeManager.GetBus("bus:/");
    }

    private void Update()
    {
        _masterBus.setVolume(masterVolume);
    }
}
