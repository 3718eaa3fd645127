/*
 * Abstract input source that answers, per logical button, whether it is held, just pressed or just
 * released, with enable and disable hooks. getInputProcess builds the concrete source, choosing
 * between a touch process that is handed the on-screen JoystickController and a keyboard process
 * that maps buttons to keys through Unity's Input.
 */
using UnityEngine;

namespace Nortetec.Controller
{
    public abstract class InputProcess
    {
        public enum ButtonType
        {
            Left,
            Right,
            Up,
            Down,
            Fire,
            Alt,
            F1,
            F2,
            F3,
            F4,
            F5,
            F6,
            F7,
            F8,
            F9,
            F10,
            F11,
            F12
        };

        public static InputProcess getInputProcess(JoystickController screenController)
        {
            // Uses TouchInputProcess and KeyInputProcess as the touch and key types.
            return getInputProcess<TouchInputProcess, KeyInputProcess>(screenController);
        }

        /// <summary>
        /// T must be a TouchInputProcessAbstract so it can receive the controller through
        /// SetControllerPrefab; both T and K need parameterless constructors because new() builds
        /// them.
        /// </summary>
        public static InputProcess getInputProcess<T, K>(JoystickController screenController) where T : TouchInputProcessAbstract, new()
            where K : InputProcess, new()
        {
            bool EmulateTouch = false;
            InputProcess detector = null;
            if (Application.platform == RuntimePlatform.IPhonePlayer
                || Application.platform == RuntimePlatform.Android)
            {
                EmulateTouch = true;
            }
            
            EmulateTouch = true;
            if (EmulateTouch)
            {
                var screenProcess = new T();
                screenProcess.SetControllerPrefab(screenController);
                detector = screenProcess;
            }
            else
            {
                detector = new K();
            }
            return detector;
        }
        

        public abstract bool Button(ButtonType b);

        public abstract bool ButtonDown(ButtonType b);

        public abstract bool ButtonUp(ButtonType b);

        public abstract void disable();

        public abstract void enable();
    }

    public class KeyInputProcess : InputProcess
    {
        public override bool Button(ButtonType b)
        {
            // Held, pressed and released map to Input.GetKey, GetKeyDown and GetKeyUp on the same
            // key.
            return Input.GetKey(getKeyCode(b));
        }

        public override bool ButtonDown(ButtonType b)
        {
            return Input.GetKeyDown(getKeyCode(b));
        }

        public override bool ButtonUp(ButtonType b)
        {
            return Input.GetKeyUp(getKeyCode(b));
        }

        /// <summary>
        /// Only the four directions, Fire and Alt have keys (W, A, S, D, Space, Z); any other
        /// button logs an error and falls back to A, so asking for F1 reads the Left key.
        /// </summary>
        private KeyCode getKeyCode(ButtonType b)
        {
            switch (b)
            {
                case ButtonType.Down:
                    return KeyCode.S;
                case ButtonType.Up:
                    return KeyCode.W;
                case ButtonType.Left:
                    return KeyCode.A;
                case ButtonType.Right:
                    return KeyCode.D;
                case ButtonType.Fire:
                    return KeyCode.Space;
                case ButtonType.Alt:
                    return KeyCode.Z;
                default:
                    Debug.LogError("ButtonType not valid: " + b);
                    return KeyCode.A;
            }
        }


        /// <summary>
        /// The key source keeps no state, and both hooks do nothing.
        /// </summary>
        public override void disable() { }

        public override void enable(){}
    }
}
