using UnityEngine;

/// <summary>
/// Marks the paper as read when anything leaves this trigger while its note is shown.
/// </summary>
public class PaperDistance : MonoBehaviour
{
    public PaperPickup paperScript;

    void OnTriggerExit(Collider other)
    {
        if (paperScript.img.activeSelf)
        {
            paperScript.read=true;
        }
    }
}
