// Stand-in for UnityEngine.InputSystem: an action that knows the frame it was performed or
// released in, and the callback context PlayerInput hands to its handlers.
namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        private int _performedFrame = -1;
        private int _releasedFrame = -1;

        /// <summary>
        /// Stand-in: the control was actuated this frame.
        /// </summary>
        public void Perform() => _performedFrame = Time.frameCount;

        /// <summary>
        /// Stand-in: the control was let go this frame.
        /// </summary>
        public void Release() => _releasedFrame = Time.frameCount;

        public bool WasPerformedThisFrame() => _performedFrame == Time.frameCount;
        public bool WasReleasedThisFrame() => _releasedFrame == Time.frameCount;

        public struct CallbackContext
        {
            public InputAction action { get; }
            public InputControl control { get; }

            public CallbackContext(InputAction action, InputControl control)
            {
                this.action = action;
                this.control = control;
            }
        }
    }

    public class InputControl
    {
        public InputDevice device { get; set; }
    }

    public class InputDevice : InputControl
    {
        public Layouts.InputDeviceDescription description { get; set; }

        public InputDevice(string deviceClass)
        {
            device = this;
            description = new Layouts.InputDeviceDescription { deviceClass = deviceClass };
        }
    }
}

namespace UnityEngine.InputSystem.Layouts
{
    public struct InputDeviceDescription
    {
        public string deviceClass { get; set; }
    }
}
