using UnityEngine.InputSystem;

/// <summary>
/// The project's input actions, which Unity generates from its input actions asset. One map,
/// "Ship": Thrust is W/S (W positive), Rotate is A/D (A positive, turning the nose
/// counter-clockwise), Dash is Space.
/// </summary>
public class InputSystem_Actions
{
    public ShipActions Ship { get; }

    public InputSystem_Actions()
    {
        var map = new InputActionMap("Ship");
        map.AddAction("Thrust").AddCompositeBinding("1DAxis").With("Positive", "<Keyboard>/w").With("Negative", "<Keyboard>/s");
        map.AddAction("Rotate").AddCompositeBinding("1DAxis").With("Positive", "<Keyboard>/a").With("Negative", "<Keyboard>/d");
        map.AddAction("Dash", InputActionType.Button, "<Keyboard>/space");
        Ship = new ShipActions(map);
    }

    public class ShipActions
    {
        private readonly InputActionMap map;

        public ShipActions(InputActionMap map) => this.map = map;

        public InputAction Thrust => map["Thrust"];
        public InputAction Rotate => map["Rotate"];
        public InputAction Dash => map["Dash"];

        public void Enable() => map.Enable();
        public void Disable() => map.Disable();
    }
}
