// Stand-in for Unity's Input System package: a PlayerInput whose action map holds named actions
// that the host fires with a device's value.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : Behaviour
    {
        public InputActionMap currentActionMap { get; set; }
    }

    public class InputActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();

        public InputAction AddAction(string name)
        {
            var action = new InputAction(name);
            actions.Add(action);
            return action;
        }

        public InputAction FindAction(string actionNameOrId) => actions.FirstOrDefault(a => a.name == actionNameOrId);
    }

    public class InputAction
    {
        public string name { get; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;

        public InputAction(string name) => this.name = name;

        /// <summary>The host's way to pass a control's press: started, then performed, with its value.</summary>
        public void Press(object value = null)
        {
            var context = new CallbackContext(value);
            started?.Invoke(context);
            performed?.Invoke(context);
        }

        public struct CallbackContext
        {
            readonly object value;

            internal CallbackContext(object value) => this.value = value;

            public T ReadValue<T>() where T : struct => value is T t ? t : default;
        }
    }
}
