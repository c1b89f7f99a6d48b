/*
 * Plays footstep sounds based on the distance walked, tagging each one with a surface value from
 * the layer under the player. Each frame, a downward ray picks 0, 1 or 2 for the Ground, Rock or
 * Metal layer. If the ray misses or hits another layer, the previous value stays.
 */
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class PlayerMovementAudio : MonoBehaviour
{
    [Header("FMOD Settings")]
    public EventReference footstepsEvent;

    public string reverbParameter;
    public string surfaceParameter;
    
    private float surfaceValue;

    [Header("Level Settings")] 
    public PlayerController playerController;
    public Transform playerTransform;
    public float rayDistance = 2;

    [Header("Audio Playback Settings")] 
    public float stepDistance = 1;
    
    Vector3 lastPosition;
    float distanceTraveled;

    void Start()
    {
        lastPosition = playerTransform.position;
        distanceTraveled = 0;
    }

    private void Update()
    {
        RaycastHit rayCastHit;
        Physics.Raycast(playerTransform.position, Vector3.down, out rayCastHit, rayDistance);
        Debug.DrawRay(playerTransform.position, Vector3.down * rayCastHit.distance, Color.blue);

        if (rayCastHit.collider)
        {
            if(rayCastHit.collider.gameObject.layer == LayerMask.NameToLayer("Ground"))
            {
                surfaceValue = 0;
            }

            if (rayCastHit.collider.gameObject.layer == LayerMask.NameToLayer("Rock"))
            {
                surfaceValue = 1;
            }
            
            if (rayCastHit.collider.gameObject.layer == LayerMask.NameToLayer("Metal"))
            {
                surfaceValue = 2;
            }
        }
        
        // Returning here also skips the distance update at the bottom, so the count stays frozen
        // while falling.
        if (playerController.isFalling) return;
        
        // distanceTraveled comes from the previous frame's update at the bottom. When the player
        // stops after more than half a step, one last footstep plays. For example, with
        // stepDistance 1, stopping after 0.6 plays it and stopping after 0.4 does not, and both
        // cases reset the count.
        if (distanceTraveled > stepDistance/2 && playerController.moveInput == Vector2.zero)
        {
            PlayFootstep();
            lastPosition = playerTransform.position;
            distanceTraveled = 0;
        }
        else if (playerController.moveInput == Vector2.zero)
        {
            lastPosition = playerTransform.position;
            distanceTraveled = 0;
        }
        else if (distanceTraveled > stepDistance + Random.Range(0f,0.06f))
        {
            PlayFootstep();
            distanceTraveled = 0;
            lastPosition = playerTransform.position;
        }
        
        distanceTraveled = Vector3.Distance(lastPosition, playerTransform.position);
    }

    void PlayFootstep()
    {
        FMOD.Studio.EventInstance instance = RuntimeManager.CreateInstance(footstepsEvent);
        RuntimeManager.AttachInstanceToGameObject(instance, playerTransform);
        // The surface is set before start so the event plays with the current ground value.
        instance.setParameterByName(surfaceParameter, surfaceValue);
        instance.start();
        instance.release(); 
    }
}
