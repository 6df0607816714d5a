/*
 * Keeps one static cursor mode shared by all callers and applies it to Unity's Cursor on each
 * change.
 */
using UnityEngine;

public class UIMouseManager : MonoBehaviour
{
    public enum MOUSESTATE
    {
        Locked,
        Available,
    }

    /// <summary>
    /// Starts as Available, but Cursor is not touched until SetMouseState is first called.
    /// </summary>
    private static MOUSESTATE _mouseState = MOUSESTATE.Available;

    public static void SetMouseState(MOUSESTATE state)
    {
        _mouseState = state;
        UpdateMouse();
    }

    private static void UpdateMouse()
    {
        if (_mouseState == MOUSESTATE.Locked)
        {
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
        }
        else if (_mouseState == MOUSESTATE.Available)
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
    }

}
