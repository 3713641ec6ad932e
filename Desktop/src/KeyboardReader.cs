/*
 * Snapshots 22 key states through user32's GetKeyState into a DesktopKeyboardState, and compares
 * two snapshots field by field. Six keys are not fixed letters: the static constructor asks
 * GetKeyNameText for the names of six scan codes and parses each into Keys, falling back to Q, W,
 * E, A, S or D. The other letters, arrows and modifiers are read as fixed virtual keys.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Desktop.Commands;

internal sealed class KeyboardReader
{
    /// <summary>
    /// Immutable record of one key's pressed and toggled flags as read by GetKeyStateInfo.
    /// </summary>
    private struct KeyStateInfo
    {
        private Keys key;

        private bool isPressed;

        private bool isToggled;

        public KeyStateInfo(Keys key, bool isPressed, bool isToggled)
        {
            this.key = key;
            this.isPressed = isPressed;
            this.isToggled = isToggled;
        }

        public static KeyStateInfo Empty()
        {
            return new KeyStateInfo(Keys.None, false, false);
        }

        public Keys GetKey()
        {
            return this.key;
        }

        public bool IsPressed()
        {
            return this.isPressed;
        }

        public bool IsToggled()
        {
            return this.isToggled;
        }
    }

    [DllImport("user32", EntryPoint = "GetKeyNameText", SetLastError = true)]
    private static extern int GetKeyNameText(int lParam, StringBuilder buffer, int size);

    [DllImport("user32", EntryPoint = "GetKeyState")]
    private static extern short GetKeyState(int virtualKey);

    /// <summary>
    /// Set once in the static constructor from scan codes, so they follow the names the current
    /// layout gives those physical keys.
    /// </summary>
    private static readonly Keys qKey;

    private static readonly Keys wKey;

    private static readonly Keys eKey;

    private static readonly Keys aKey;

    private static readonly Keys sKey;

    private static readonly Keys dKey;

    public static DesktopKeyboardState ReadKeyboardState()
    {
        KeyStateInfo state = GetKeyStateInfo(aKey);
        DesktopKeyboardState keyboardState = new DesktopKeyboardState();
        keyboardState.A = state.IsPressed();
        state = GetKeyStateInfo(dKey);
        keyboardState.D = state.IsPressed();
        state = GetKeyStateInfo(eKey);
        keyboardState.E = state.IsPressed();
        state = GetKeyStateInfo(sKey);
        keyboardState.S = state.IsPressed();
        state = GetKeyStateInfo(wKey);
        keyboardState.W = state.IsPressed();
        state = GetKeyStateInfo(qKey);
        keyboardState.Q = state.IsPressed();
        state = GetKeyStateInfo(Keys.C);
        keyboardState.C = state.IsPressed();
        state = GetKeyStateInfo(Keys.V);
        keyboardState.V = state.IsPressed();
        state = GetKeyStateInfo(Keys.Z);
        keyboardState.Z = state.IsPressed();
        state = GetKeyStateInfo(Keys.Y);
        keyboardState.Y = state.IsPressed();
        state = GetKeyStateInfo(Keys.T);
        keyboardState.T = state.IsPressed();
        state = GetKeyStateInfo(Keys.O);
        keyboardState.O = state.IsPressed();
        state = GetKeyStateInfo(Keys.R);
        keyboardState.R = state.IsPressed();
        state = GetKeyStateInfo(Keys.F);
        keyboardState.F = state.IsPressed();
        state = GetKeyStateInfo(Keys.X);
        keyboardState.X = state.IsPressed();
        state = GetKeyStateInfo(Keys.LShiftKey);
        // Left and right variants are OR-ed, so Shift, Control and Alt are true when either side
        // is down; LMenu and RMenu are the Alt keys.
        keyboardState.Shift = state.IsPressed();
        bool shift = keyboardState.Shift;
        state = GetKeyStateInfo(Keys.RShiftKey);
        keyboardState.Shift = shift | state.IsPressed();
        state = GetKeyStateInfo(Keys.LControlKey);
        keyboardState.Control = state.IsPressed();
        bool control = keyboardState.Control;
        state = GetKeyStateInfo(Keys.RControlKey);
        keyboardState.Control = control | state.IsPressed();
        state = GetKeyStateInfo(Keys.LMenu);
        keyboardState.Alt = state.IsPressed();
        bool alt = keyboardState.Alt;
        state = GetKeyStateInfo(Keys.RMenu);
        keyboardState.Alt = alt | state.IsPressed();
        state = GetKeyStateInfo(Keys.Up);
        keyboardState.Up = state.IsPressed();
        state = GetKeyStateInfo(Keys.Down);
        keyboardState.Down = state.IsPressed();
        state = GetKeyStateInfo(Keys.Left);
        keyboardState.Left = state.IsPressed();
        state = GetKeyStateInfo(Keys.Right);
        keyboardState.Right = state.IsPressed();
        return keyboardState;
    }

    public static bool AreKeyboardStatesEqual(DesktopKeyboardState first, DesktopKeyboardState second)
    {
        // True only when all 22 fields ReadKeyboardState fills are equal, so any key change
        // between two reads makes it false.
        if (first.A == second.A && first.D == second.D && first.E == second.E && first.S == second.S && first.W == second.W && first.C == second.C && first.V == second.V && first.Z == second.Z && first.Y == second.Y && first.T == second.T && first.O == second.O && first.Q == second.Q && first.R == second.R && first.F == second.F && first.X == second.X && first.Shift == second.Shift && first.Control == second.Control && first.Alt == second.Alt && first.Up == second.Up && first.Down == second.Down && first.Left == second.Left)
        {
            return first.Right == second.Right;
        }
        return false;
    }

    private static string GetKeyName(byte scanCode)
    {
        StringBuilder stringBuilder = new StringBuilder(20);
        // GetKeyNameText takes the scan code in bits 16–23 of lParam. A result of Capacity−1
        // characters may be truncated, so capacity doubles and the call repeats; an empty result
        // ends the loop, fails to parse and triggers the fallback.
        while (GetKeyNameText(scanCode << 16, stringBuilder, stringBuilder.Capacity) == stringBuilder.Capacity - 1)
        {
            stringBuilder.Capacity *= 2;
        }
        return stringBuilder.ToString();
    }

    private static KeyStateInfo GetKeyStateInfo(Keys key)
    {
        // GetKeyState sets the high-order bit while a key is down and the low-order bit when it is
        // toggled; on a little-endian machine byte 0 is the low half and byte 1 the high half,
        // each tested as a whole.
        byte[] array = BitConverter.GetBytes(GetKeyState((int)key));
        bool isToggled = array[0] > 0;
        bool isPressed = array[1] > 0;
        return new KeyStateInfo(key, isPressed, isToggled);
    }

    /// <summary>
    /// A name parses only if it matches a Keys member, such as "Q"; otherwise the fixed letter is
    /// used.
    /// </summary>
    static KeyboardReader()
    {
        if (!System.Enum.TryParse(GetKeyName(16), out qKey))
        {
            qKey = Keys.Q;
        }
        if (!System.Enum.TryParse(GetKeyName(17), out wKey))
        {
            wKey = Keys.W;
        }
        if (!System.Enum.TryParse(GetKeyName(18), out eKey))
        {
            eKey = Keys.E;
        }
        if (!System.Enum.TryParse(GetKeyName(30), out aKey))
        {
            aKey = Keys.A;
        }
        if (!System.Enum.TryParse(GetKeyName(31), out sKey))
        {
            sKey = Keys.S;
        }
        if (!System.Enum.TryParse(GetKeyName(32), out dKey))
        {
            dKey = Keys.D;
        }
    }
}
