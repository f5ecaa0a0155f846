/*
 * Named integer key codes, in the Windows virtual-key numbering that KeyEventArgs.KeyValue
 * reports, used by IPCUtils to turn codes into hotkey text. It also holds a set of the six left
 * and right Shift, Ctrl and Alt codes.
 */
using System.Collections.Generic;

namespace GalriVia.ClientIPC
{
    public static class KeyCodeDefinitions
    {
        /// <summary>
        /// 键盘上ctrl,alt,shift在KeyEventArgs中没有相应的字段，当其中的键按住时，KeyValue的值为0xa2,0xa4,0xa0
        /// </summary>
        public const int SYSKEY_LEFT_WIN = 0x5B;
        /// <summary>
        /// The Win keys have no case in HotkeyTextFromKeyCode, so they end the hotkey text there.
        /// </summary>
        public const int SYSKEY_RIGHT_WIN = 0x5C;
        public const int SYSKEY_LEFT_SHIFT = 0xA0;
        public const int SYSKEY_RIGHT_SHIFT = 0xA1;
        public const int SYSKEY_LEFT_CTRL = 0xA2;
        public const int SYSKEY_RIGHT_CTRL = 0xA3;
        public const int SYSKEY_LEFT_ALT = 0xA4;
        public const int SYSKEY_RIGHT_ALT = 0xA5;
        public const int ARROW_LEFT = 0x25;
        public const int ARROW_UP = 0x26;
        public const int ARROW_RIGHT = 0x27;
        public const int ARROW_DOWN = 0x28;

        /// <summary>
        /// None of these lock, editing or control keys is mapped to text in HotkeyTextFromKeyCode.
        /// </summary>
        public const int CAPSLOCK = 0x14;
        public const int NUMLOCK = 0x90;
        public const int SCROLLLOCK = 0x91;
        public const int DELETE = 0x2E;
        public const int PAUSEBREAK = 0x13;
        public const int PRINTSCREEN = 0x2C;
        public const int TAB = 0x09;
        public const int ENTER = 0x0D;
        public const int BACK = 0x08;
        public const int ESCAPE = 0x1B;
        public const int SPACE = 0x20;
        public const int END = 0x23;
        public const int HOME = 0x24;
        public const int INSERT = 0x2D;

        /// <summary>
        /// Punctuation keys; each of these ten has its own character in HotkeyTextFromKeyCode.
        /// </summary>
        public const int SIGN_SEMICOLON = 0xBA;
        public const int SIGN_EQUAL = 0xBB;
        public const int SIGN_COMMA = 0xBC;
        public const int SIGN_MINUS = 0xBD;
        public const int SIGN_PERIOD = 0xBE;
        public const int SIGN_LEFT_SLASH = 0xBF;
        public const int SIGN_RIGHT_SLASH = 0xDC;
        public const int SIGN_INTERVAL = 0xC0;
        public const int SIGN_LEFT_SQUARE_BRACKET = 0xDB;
        public const int SIGN_RIGHT_SQUARE_BRACKET = 0xDD;

        /// <summary>
        /// F1 to F12 are the consecutive codes 0x70 to 0x7B.
        /// </summary>
        public const int F1 = 0x70;
        public const int F2 = 0x71;
        public const int F3 = 0x72;
        public const int F4 = 0x73;
        public const int F5 = 0x74;
        public const int F6 = 0x75;
        public const int F7 = 0x76;
        public const int F8 = 0x77;
        public const int F9 = 0x78;
        public const int F10 = 0x79;
        public const int F11 = 0x7A;
        public const int F12 = 0x7B;

        /// <summary>
        /// Holds only the six left and right Shift, Ctrl and Alt codes, without the Win keys. The
        /// field is public and mutable, so any caller can change its contents.
        /// </summary>
        public static HashSet<int> SYSTEM_KEY_SET = new HashSet<int>()
            {
                SYSKEY_LEFT_SHIFT,
                SYSKEY_RIGHT_SHIFT,
                SYSKEY_LEFT_CTRL,
                SYSKEY_RIGHT_CTRL,
                SYSKEY_LEFT_ALT,
                SYSKEY_RIGHT_ALT
            };
    }
}
