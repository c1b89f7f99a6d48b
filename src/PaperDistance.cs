using UnityEngine;

/// <summary>
/// Marks the paper as read as soon as anything leaves this trigger.
/// </summary>
public class PaperDistance : MonoBehaviour
{
    public PaperPickup paperScript;

    void OnTriggerExit(Collider other)
    {
        paperScript.read=true;
    }
}
