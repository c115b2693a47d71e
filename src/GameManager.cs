/*
 * Tracks whether the player last used keyboard and mouse or a gamepad, checking every frame. On a
 * change it copies the matching look and pivot speeds into the CameraController. It also shows
 * devicesScreen[0] for keyboard and mouse or devicesScreen[1] for gamepad, so both entries must be
 * assigned. The gamepad is tested second, so when both report input in one frame the gamepad wins.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public enum InputDeviceType
{
    KeyboardMouse,
    Gamepad
}

public class GameManager : MonoBehaviour
{
    public InputDeviceType currentInputDevice;
    public CameraController cameraController;
    
    public GameObject[] devicesScreen;
    
    /// <summary>
    /// Stick magnitude is compared against this value. AnalogMoved compares squares, so 0.2 becomes
    /// 0.04 and no square root is needed.
    /// </summary>
    public float analogMovementThreshold = 0.2f;

    void Update()
    {
        // Verifica se foi um clique do mouse ou uma tecla do teclado
        if (Keyboard.current != null && Keyboard.current.anyKey.wasPressedThisFrame ||
            Mouse.current != null && (Mouse.current.leftButton.wasPressedThisFrame || MouseMoved()))
        {
            // The test above groups as (keyboard present and any key pressed) or (mouse present
            // and clicked or moved), since && binds tighter than ||. This guard writes speeds and
            // screens only on an actual switch.
            if (currentInputDevice != InputDeviceType.KeyboardMouse)
            {
                currentInputDevice = InputDeviceType.KeyboardMouse;
                cameraController.cameraLookSpeed = cameraController.cameraLookKeyboardSpeed;
                cameraController.cameraPivotSpeed = cameraController.cameraPivotKeyboardSpeed;
                devicesScreen[0].SetActive(true);
				devicesScreen[1].SetActive(false);
            }
        }

        // Verifica se algum gamepad foi detectado
        if (Gamepad.current != null)
        {
            // Detecta movimentos nos analógicos ou os botões do gamepad
            if (WasAnyGamepadButtonPressed(Gamepad.current) || AnalogMoved(Gamepad.current))
            {
                // Same once-per-switch guard. Sticks resting inside the threshold with no button
                // pressed leave the device unchanged.
                if (currentInputDevice != InputDeviceType.Gamepad)
                {
                    currentInputDevice = InputDeviceType.Gamepad;
                    cameraController.cameraLookSpeed = cameraController.cameraLookGamepadSpeed;
                    cameraController.cameraPivotSpeed = cameraController.cameraPivotGamepadSpeed;
                    devicesScreen[0].SetActive(false);
					devicesScreen[1].SetActive(true);
                }
            }
        }
    }

    private bool MouseMoved()
    {
        // Verifica se o mouse se moveu
        if (Mouse.current != null)
        {
            // A squared delta above 0.01 means the mouse moved more than 0.1 this frame.
            return Mouse.current.delta.ReadValue().sqrMagnitude > 0.01f;
        }
        return false;
    }

    private bool AnalogMoved(Gamepad gamepad)
    {
        // Detecta o movimento significativo dos analógicos esquerdo e direito
        return gamepad.leftStick.ReadValue().sqrMagnitude > analogMovementThreshold * analogMovementThreshold ||
               gamepad.rightStick.ReadValue().sqrMagnitude > analogMovementThreshold * analogMovementThreshold;
    }

    /// <summary>
    /// Checks sixteen controls for a press this frame, including both triggers and the four d-pad
    /// directions.
    /// </summary>
    private bool WasAnyGamepadButtonPressed(Gamepad gamepad)
    {
        // Verifica se algum botão do gamepad foi pressionado
        return gamepad.buttonSouth.wasPressedThisFrame ||
               gamepad.buttonNorth.wasPressedThisFrame ||
               gamepad.buttonWest.wasPressedThisFrame ||
               gamepad.buttonEast.wasPressedThisFrame ||
               gamepad.leftShoulder.wasPressedThisFrame ||
               gamepad.rightShoulder.wasPressedThisFrame ||
               gamepad.startButton.wasPressedThisFrame ||
               gamepad.selectButton.wasPressedThisFrame ||
               gamepad.leftStickButton.wasPressedThisFrame ||
               gamepad.rightStickButton.wasPressedThisFrame ||
               gamepad.dpad.up.wasPressedThisFrame ||
               gamepad.dpad.down.wasPressedThisFrame ||
               gamepad.dpad.left.wasPressedThisFrame ||
               gamepad.dpad.right.wasPressedThisFrame ||
               gamepad.leftTrigger.wasPressedThisFrame ||
               gamepad.rightTrigger.wasPressedThisFrame;
    }
}
