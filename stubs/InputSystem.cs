// Stand-in for Unity's Input System (UnityEngine.InputSystem): action maps whose actions read
// keyboard keys through bindings, and a keyboard whose keys the host presses. See README.md.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button }

    public class InputActionMap
    {
        readonly List<InputAction> actions = new();

        public InputActionMap(string name) { }

        public bool enabled { get; private set; }

        public InputAction this[string actionName] => actions.First(a => a.name == actionName);

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            var action = new InputAction(this, name);
            if (binding != null) action.bindings.Add((binding, 1f));
            actions.Add(action);
            return action;
        }

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
    }

    public class InputAction
    {
        readonly InputActionMap map;
        internal readonly List<(string path, float scale)> bindings = new();

        internal InputAction(InputActionMap map, string name)
        {
            this.map = map;
            this.name = name;
        }

        public string name { get; }

        /// <summary>A 1D axis: its "Positive" part reads +1, its "Negative" part -1.</summary>
        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        public TValue ReadValue<TValue>() where TValue : struct =>
            (TValue)(object)(map.enabled ? bindings.Where(b => Key(b.path).isPressed).Sum(b => b.scale) : 0f);

        public bool WasPressedThisFrame() => map.enabled && bindings.Any(b => Key(b.path).wasPressedThisFrame);

        static KeyControl Key(string path) => Keyboard.current[path.Substring(path.LastIndexOf('/') + 1)];
    }

    public struct CompositeSyntax
    {
        readonly InputAction action;

        internal CompositeSyntax(InputAction action) => this.action = action;

        public CompositeSyntax With(string name, string binding)
        {
            action.bindings.Add((binding, name == "Negative" ? -1f : 1f));
            return this;
        }
    }

    public class Keyboard
    {
        readonly Dictionary<string, KeyControl> keys = new();

        public static Keyboard current { get; } = new Keyboard();

        /// <summary>A key by its control name, as a binding path ends: "w", "space".</summary>
        public KeyControl this[string name] => keys.TryGetValue(name, out var key) ? key : keys[name] = new KeyControl();
    }

    public class KeyControl
    {
        int pressFrame = -1;

        public bool isPressed { get; private set; }
        public bool wasPressedThisFrame => pressFrame == Time.frameCount;

        /// <summary>The host presses the key; the next frame sees it go down.</summary>
        public void Press()
        {
            if (!isPressed) pressFrame = Time.frameCount + 1;
            isPressed = true;
        }

        public void Release() => isPressed = false;
    }
}
