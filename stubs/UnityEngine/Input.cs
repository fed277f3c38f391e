// Stand-in of Unity's Input System package (no engine runs here): keyboard and mouse, the actions asset, composites,
// processors, and PlayerInput in Send Messages mode. The host presses keys and moves the mouse through the public fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
    public enum Key
    {
        None, Space, Enter, Tab, Escape, Backspace, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftShift, RightShift, LeftAlt, RightAlt, LeftCtrl, RightCtrl, LeftArrow, RightArrow, UpArrow, DownArrow
    }

    public class InputControl { }

    public class Keyboard
    {
        readonly Dictionary<Key, KeyControl> keys = new();
        public static Keyboard current { get; } = new Keyboard();
        public KeyControl this[Key key] => keys.TryGetValue(key, out var control) ? control : keys[key] = new KeyControl();
        internal IEnumerable<KeyControl> allKeys => keys.Values;
    }

    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public Vector2 delta, scroll; // zero again after each frame
    }

    public class InputValue
    {
        readonly object value;
        internal InputValue(object value) => this.value = value;
        public TValue Get<TValue>() where TValue : struct => (TValue)value;
    }

    public abstract class InputProcessor
    {
        internal abstract object Process(object value);
    }

    public abstract class InputProcessor<TValue> : InputProcessor where TValue : struct
    {
        public abstract TValue Process(TValue value, InputControl control);
        internal override object Process(object value) => Process((TValue)value, null);
    }

    public abstract class InputBindingComposite
    {
        internal abstract object Read(ref InputBindingCompositeContext context);
    }

    public abstract class InputBindingComposite<TValue> : InputBindingComposite where TValue : struct
    {
        public abstract TValue ReadValue(ref InputBindingCompositeContext context);
        internal override object Read(ref InputBindingCompositeContext context) => ReadValue(ref context);
    }

    public struct InputBindingCompositeContext
    {
        internal Func<int, float> part;
        public TValue ReadValue<TValue>(int partNumber) where TValue : struct => (TValue)(object)part(partNumber);
    }

    public static class InputSystem
    {
        static readonly Dictionary<string, Type> registered = new();
        public static void RegisterBindingComposite<T>() => registered[typeof(T).Name.Replace("Composite", "")] = typeof(T);
        public static void RegisterProcessor<T>() => registered[typeof(T).Name.Replace("Processor", "")] = typeof(T);

        internal static object Create(string name) => registered.TryGetValue(name, out var type) ? Activator.CreateInstance(type)
            : throw new InvalidOperationException($"No composite or processor '{name}' is registered.");

        /// <summary>
        /// The mouse delta and scroll are cleared here, so a value the host writes lasts one frame.
        /// </summary>
        internal static void EndFrame() {
            foreach (var key in Keyboard.current.allKeys) key.last = key.isPressed;
            Mouse.current.delta = Mouse.current.scroll = default;
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        internal JsonElement map;
        public static InputActionAsset FromJson(string json) =>
            new InputActionAsset { map = JsonDocument.Parse(json).RootElement.GetProperty("maps")[0] };
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;
        readonly Dictionary<string, object> values = new();

        static string Text(JsonElement e, string property) => e.TryGetProperty(property, out var v) ? v.ToString() : "";

        // Each frame before Update: every action of the first map that changed goes to "On" + its name.
        internal void Read() {
            if (actions == null) return;
            var bindings = actions.map.GetProperty("bindings").EnumerateArray().ToList();
            foreach (var action in actions.map.GetProperty("actions").EnumerateArray()) {
                var name = Text(action, "name");
                var at = bindings.FindIndex(b => Text(b, "action") == name);
                var binding = bindings[at];
                object value;
                if (Text(binding, "isComposite") == "True") {
                    var parts = bindings.Skip(at + 1).TakeWhile(b => Text(b, "isPartOfComposite") == "True").ToList();
                    var composite = (InputBindingComposite)InputSystem.Create(Text(binding, "path"));
                    for (var i = 0; i < parts.Count; i++) composite.GetType().GetField(Text(parts[i], "name")).SetValue(composite, i + 1);
                    var context = new InputBindingCompositeContext { part = n => (float)Control(Text(parts[n - 1], "path")) };
                    value = composite.Read(ref context);
                } else {
                    value = Control(Text(binding, "path"));
                }
                // Processor parameters in parentheses are dropped here, while the real package
                // applies them.
                foreach (var processor in Text(binding, "processors").Split(',', StringSplitOptions.RemoveEmptyEntries))
                    value = ((InputProcessor)InputSystem.Create(processor.Split('(')[0].Trim())).Process(value);
                if (!Equals(values.TryGetValue(name, out var last) ? last : Activator.CreateInstance(value.GetType()), value)) {
                    values[name] = value;
                    gameObject.SendMessage("On" + name, new InputValue(value));
                }
            }
        }

        /// <summary>
        /// Only the mouse delta, the mouse scroll's y, and keyboard keys are supported. Any other
        /// path throws.
        /// </summary>
        static object Control(string path) => path switch {
            "<Mouse>/delta" => Mouse.current.delta,
            "<Mouse>/scroll/y" => Mouse.current.scroll.y,
            _ when path.StartsWith("<Keyboard>/") => Keyboard.current[Enum.Parse<Key>(path.Substring(11), true)].isPressed ? 1f : 0f,
            _ => throw new NotSupportedException(path)
        };
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class KeyControl : InputControl
    {
        public bool isPressed; // the host presses and releases the key here
        internal bool last;
        public bool wasPressedThisFrame => isPressed && !last;
        public bool wasReleasedThisFrame => !isPressed && last;
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    public class InputControlAttribute : System.Attribute { public string layout; }
}

namespace UnityEngine.InputSystem.Utilities
{
    public class DisplayStringFormatAttribute : System.Attribute
    {
        public DisplayStringFormatAttribute(string formatString) { }
    }
}
