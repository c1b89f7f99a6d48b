// Stand-in for Unity's Input System (UnityEngine.InputSystem): a keyboard, a mouse and a gamepad
// whose controls the host presses or moves, and actions bound to those controls. keyboard/wasd
// stands for the keyboard's two-axis WASD composite.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class InputDevice
    {
        internal readonly List<InputControl> controls;

        internal InputDevice(string name, params string[] controls)
        {
            this.controls = controls.Select(c => new InputControl { device = this, path = name + "/" + c }).ToList();
        }
    }

    public class InputControl
    {
        public InputDevice device { get; internal set; }
        public string path { get; internal set; }
        internal Vector2 value;
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current { get; } = new Keyboard();
        Keyboard() : base("keyboard", "wasd", "space", "escape", "e", "leftShift", "leftCtrl") { }
    }

    public class Mouse : InputDevice
    {
        public static Mouse current { get; } = new Mouse();
        Mouse() : base("mouse", "delta") { }
    }

    public class Gamepad : InputDevice
    {
        public static Gamepad current { get; } = new Gamepad();
        Gamepad() : base("gamepad", "leftStick", "rightStick", "buttonSouth", "buttonEast", "buttonWest", "start", "leftStickPress") { }
    }

    public static class InputSystem
    {
        static InputControl Find(string path) =>
            new InputDevice[] { Keyboard.current, Mouse.current, Gamepad.current }.SelectMany(d => d.controls)
                .FirstOrDefault(c => string.Equals(c.path, path.Replace("<", "").Replace(">", ""), StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The host's device feed: sets a control (a button is 1 while pressed) and tells every
        /// enabled action bound to it. False for a control that no device has.
        /// </summary>
        public static bool Actuate(string path, Vector2 value)
        {
            var control = Find(path);
            if (control == null) return false;
            var old = control.value;
            control.value = value;
            foreach (var action in InputAction.enabledActions.Where(a => a.bindings.Contains(control)).ToList()) action.Changed(control, old != Vector2.zero);
            return true;
        }

        internal static InputControl Control(string path) => Find(path) ?? throw new ArgumentException("No control " + path);
    }

    public enum InputActionPhase { Started, Performed, Canceled }

    /// <summary>
    /// Started and performed when a bound control leaves rest, performed again as it changes,
    /// canceled when it comes back to rest.
    /// </summary>
    public class InputAction
    {
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();
        internal readonly List<InputControl> bindings = new List<InputControl>();
        public string name { get; }
        public event Action<CallbackContext> started, performed, canceled;

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            if (binding != null) AddBinding(binding);
        }

        public void AddBinding(string path) => bindings.Add(InputSystem.Control(path));

        public void Enable()
        {
            if (!enabledActions.Contains(this)) enabledActions.Add(this);
        }

        /// <summary>
        /// Unity cancels an action in progress on Disable and calls its canceled callbacks; this
        /// stub only stops telling the action of changes, so a held control never sends canceled.
        /// </summary>
        public void Disable() => enabledActions.Remove(this);

        /// <summary>The value of the bound control that is moved the furthest.</summary>
        public TValue ReadValue<TValue>() where TValue : struct =>
            (TValue)(object)bindings.Select(c => c.value).OrderByDescending(v => v.magnitude).First();

        internal void Changed(InputControl control, bool wasActuated)
        {
            bool actuated = control.value != Vector2.zero;
            if (actuated && !wasActuated) started?.Invoke(new CallbackContext(InputActionPhase.Started, control));
            if (actuated) performed?.Invoke(new CallbackContext(InputActionPhase.Performed, control));
            else if (wasActuated) canceled?.Invoke(new CallbackContext(InputActionPhase.Canceled, control));
        }

        public struct CallbackContext
        {
            public InputActionPhase phase { get; }
            public InputControl control { get; }
            public bool started => phase == InputActionPhase.Started;
            public bool canceled => phase == InputActionPhase.Canceled;

            internal CallbackContext(InputActionPhase phase, InputControl control)
            {
                this.phase = phase;
                this.control = control;
            }
        }
    }

    public class InputActionMap
    {
        internal readonly List<InputAction> actions = new List<InputAction>();

        public InputAction AddAction(string name, string binding = null)
        {
            var action = new InputAction(name, binding);
            actions.Add(action);
            return action;
        }
    }

    public class InputActionAsset
    {
        internal readonly List<InputActionMap> maps = new List<InputActionMap>();
        internal IEnumerable<InputAction> actions => maps.SelectMany(m => m.actions);

        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap();
            maps.Add(map);
            return map;
        }

        public void Enable() => actions.ToList().ForEach(a => a.Enable());
        public void Disable() => actions.ToList().ForEach(a => a.Disable());
    }

    /// <summary>Enables its actions asset and tells onActionTriggered of each of its actions' callbacks.</summary>
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
        public event Action<InputAction.CallbackContext> onActionTriggered;

        void Awake()
        {
            foreach (var action in actions.actions)
            {
                action.started += Trigger;
                action.performed += Trigger;
                action.canceled += Trigger;
            }
        }

        void Trigger(InputAction.CallbackContext context) => onActionTriggered?.Invoke(context);
        void OnEnable() => actions.Enable();
        void OnDisable() => actions.Disable();
    }
}
