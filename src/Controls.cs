using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions: the left stick moves the player, the south button places a new tile.
/// </summary>
public class Controls
{
    public PlayerActions Player { get; } = new PlayerActions();

    public void Enable()
    {
        Player.Move.Enable();
        Player.PlaceNewTile.Enable();
    }

    public void Disable()
    {
        Player.Move.Disable();
        Player.PlaceNewTile.Disable();
    }

    /// <summary>
    /// The actions of the Player map.
    /// </summary>
    public class PlayerActions
    {
        public InputAction Move { get; } = new InputAction("Move", binding: "<Gamepad>/leftStick");
        public InputAction PlaceNewTile { get; } = new InputAction("PlaceNewTile", binding: "<Gamepad>/buttonSouth");
    }
}
