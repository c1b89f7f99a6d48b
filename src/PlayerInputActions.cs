using UnityEngine.InputSystem;

/// <summary>
/// The class Unity's Input System generates from the game's actions asset. Each instance has its
/// own actions: the Player map, each action bound to a keyboard/mouse and a gamepad control.
/// </summary>
public class PlayerInputActions
{
    public InputActionAsset asset { get; } = new InputActionAsset();
    public PlayerActions Player { get; }

    public PlayerInputActions()
    {
        var map = asset.AddActionMap("Player");

        InputAction Bind(string name, string keyboardMouse, string gamepad)
        {
            var action = map.AddAction(name, binding: keyboardMouse);
            action.AddBinding(gamepad);
            return action;
        }

        Player = new PlayerActions
        {
            Move = Bind("Move", "<Keyboard>/wasd", "<Gamepad>/leftStick"),
            Look = Bind("Look", "<Mouse>/delta", "<Gamepad>/rightStick"),
            Jump = Bind("Jump", "<Keyboard>/space", "<Gamepad>/buttonSouth"),
            Sprint = Bind("Sprint", "<Keyboard>/leftShift", "<Gamepad>/leftStickPress"),
            Crouch = Bind("Crouch", "<Keyboard>/leftCtrl", "<Gamepad>/buttonEast"),
            Cancel = Bind("Cancel", "<Keyboard>/escape", "<Gamepad>/start"),
            Interact = Bind("Interact", "<Keyboard>/e", "<Gamepad>/buttonWest"),
        };
    }

    public class PlayerActions
    {
        public InputAction Move, Look, Jump, Sprint, Crouch, Cancel, Interact;
    }
}
