// Stand-in for the Dialogue System's Usable (PixelCrushers.DialogueSystem): while it is on, the
// player's use key sends OnUse to its object and runs the use event that the scene gives it.
using UnityEngine;
using UnityEngine.Events;

namespace PixelCrushers.DialogueSystem
{
    public class Usable : MonoBehaviour
    {
        public UnityEvent onUse = new UnityEvent();

        /// <summary>What the Dialogue System's selector does on the use key; false while the usable is off.</summary>
        public bool Use()
        {
            if (!enabled || !gameObject.activeInHierarchy) return false;
            gameObject.SendMessage("OnUse");
            onUse.Invoke();
            return true;
        }
    }
}
