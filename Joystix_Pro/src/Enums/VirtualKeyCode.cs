using System;
using System.ComponentModel;

namespace Joystix_Pro.Enums
{
    /// <summary>
    ///     Virtual Keys codes sourced from http://msdn.microsoft.com/en-us/library/windows/desktop/dd375731(v=vs.85).aspx
    /// </summary>
    public enum VirtualKeyCode : ushort
    {
        /// <summary>
        ///     No key
        /// </summary>
        [Description("None")] None = 0,

        /// <summary>
        ///     Left mouse button
        /// </summary>
        [Description("Left Mouse")] Lbutton = 0x01,

        /// <summary>
        ///     Right mouse button
        /// </summary>
        [Description("Right Mouse")] Rbutton = 0x02,

        /// <summary>
        ///     Control break processing
        /// </summary>
        [Description("CTRL Break")] Cancel = 0x03,

        /// <summary>
        ///     Middle mouse button (three-button mouse)
        /// </summary>
        [Description("Middle Mouse")] Mbutton = 0x04,

        /// <summary>
        ///     Windows 2000/XP: X1 mouse button
        /// </summary>
        [Description("Mouse Xbutton 1")] Xbutton1 = 0x05,

        /// <summary>
        ///     Windows 2000/XP: X2 mouse button
        /// </summary>
        [Description("Mouse XButton 2")] Xbutton2 = 0x06,

        /// <summary>
        ///     BACKSPACE key
        /// </summary>
        [Description("Backspace")] Back = 0x08,

        /// <summary>
        ///     TAB key
        /// </summary>
        [Description("Tab")] Tab = 0x09,

        /// <summary>
        ///     CLEAR key
        /// </summary>
        [Description("Clear")] Clear = 0x0C,

        /// <summary>
        ///     ENTER key
        /// </summary>
        [Description("Enter")] Return = 0x0D,

        /// <summary>
        ///     SHIFT key
        /// </summary>
        [Description("Shift")] Shift = 0x10,

        /// <summary>
        ///     CTRL key
        /// </summary>
        [Description("CTRL")] Control = 0x11,

        /// <summary>
        ///     ALT key
        /// </summary>
        [Description("ALT")] Menu = 0x12,

        /// <summary>
        ///     PAUSE key
        /// </summary>
        [Description("Pause")] Pause = 0x13,

        /// <summary>
        ///     CAPS LOCK key
        /// </summary>
        [Description("Caps Lock")] Capital = 0x14,

        /// <summary>
        ///     IME Kana mode
        /// </summary>
        [Description("Kana")] Kana = 0x15,

        /// <summary>
        ///     IME Hangeul mode
        /// </summary>
        [Description("Hanguel")] Hangeul = 0x15,

        /// <summary>
        ///     IME Hangul mode
        /// </summary>
        [Description("Hangul")] Hangul = 0x15,

        /// <summary>
        ///     IME Junja mode
        /// </summary>
        [Description("Junja")] Junja = 0x17,

        /// <summary>
        ///     IME Final mode
        /// </summary>
        [Description("Final")] Final = 0x18,

        /// <summary>
        ///     IME Hanja mode
        /// </summary>
        [Description("Hanja")] Hanja = 0x19,

        /// <summary>
        ///     IME Kanji mode
        /// </summary>
        [Description("Kanji")] Kanji = 0x19,

        /// <summary>
        ///     ESC key
        /// </summary>
        [Description("Esc")] Escape = 0x1B,

        /// <summary>
        ///     IME convert
        /// </summary>
        [Description("Convert")] Convert = 0x1C,

        /// <summary>
        ///     IME nonconvert
        /// </summary>
        [Description("NonConvert")] Nonconvert = 0x1D,

        /// <summary>
        ///     IME accept
        /// </summary>
        [Description("Accept")] Accept = 0x1E,

        /// <summary>
        ///     IME mode change request
        /// </summary>
        [Description("Mode Change")] Modechange = 0x1F,

        /// <summary>
        ///     SPACEBAR
        /// </summary>
        [Description("Space")] Space = 0x20,

        /// <summary>
        ///     PAGE UP key
        /// </summary>
        [Description("Page Up")] Prior = 0x21,

        /// <summary>
        ///     PAGE DOWN key
        /// </summary>
        [Description("Page Down")] Next = 0x22,

        /// <summary>
        ///     END key
        /// </summary>
        [Description("End")] End = 0x23,

        /// <summary>
        ///     HOME key
        /// </summary>
        [Description("Home")] Home = 0x24,

        /// <summary>
        ///     LEFT ARROW key
        /// </summary>
        [Description("Left Arrow")] Left = 0x25,

        /// <summary>
        ///     UP ARROW key
        /// </summary>
        [Description("Up Arrow")] Up = 0x26,

        /// <summary>
        ///     RIGHT ARROW key
        /// </summary>
        [Description("Right Arrow")] Right = 0x27,

        /// <summary>
        ///     DOWN ARROW key
        /// </summary>
        [Description("Down Arrow")] Down = 0x28,

        /// <summary>
        ///     SELECT key
        /// </summary>
        [Description("Select")] Select = 0x29,

        /// <summary>
        ///     PRINT key
        /// </summary>
        [Description("Print")] Print = 0x2A,

        /// <summary>
        ///     EXECUTE key
        /// </summary>
        [Description("Execute")] Execute = 0x2B,

        /// <summary>
        ///     PRINT SCREEN key
        /// </summary>
        [Description("PrtScn")] Snapshot = 0x2C,

        /// <summary>
        ///     INS key
        /// </summary>
        [Description("Ins")] Insert = 0x2D,

        /// <summary>
        ///     DEL key
        /// </summary>
        [Description("Del")] Delete = 0x2E,

        /// <summary>
        ///     HELP key
        /// </summary>
        [Description("Help")] Help = 0x2F,

        /// <summary>
        ///     0 key
        /// </summary>
        [Description("0")] Vk0 = 0x30,

        /// <summary>
        ///     1 key
        /// </summary>
        [Description("1")] Vk1 = 0x31,

        /// <summary>
        ///     2 key
        /// </summary>
        [Description("2")] Vk2 = 0x32,

        /// <summary>
        ///     3 key
        /// </summary>
        [Description("3")] Vk3 = 0x33,

        /// <summary>
        ///     4 key
        /// </summary>
        [Description("4")] Vk4 = 0x34,

        /// <summary>
        ///     5 key
        /// </summary>
        [Description("5")] Vk5 = 0x35,

        /// <summary>
        ///     6 key
        /// </summary>
        [Description("6")] Vk6 = 0x36,

        /// <summary>
        ///     7 key
        /// </summary>
        [Description("7")] Vk7 = 0x37,

        /// <summary>
        ///     8 key
        /// </summary>
        [Description("8")] Vk8 = 0x38,

        /// <summary>
        ///     9 key
        /// </summary>
        [Description("9")] Vk9 = 0x39,

        /// <summary>
        ///     A key
        /// </summary>
        [Description("A")] VkA = 0x41,

        /// <summary>
        ///     B key
        /// </summary>
        [Description("B")] VkB = 0x42,

        /// <summary>
        ///     C key
        /// </summary>
        [Description("C")] VkC = 0x43,

        /// <summary>
        ///     D key
        /// </summary>
        [Description("D")] VkD = 0x44,

        /// <summary>
        ///     E key
        /// </summary>
        [Description("E")] VkE = 0x45,

        /// <summary>
        ///     F key
        /// </summary>
        [Description("F")] VkF = 0x46,

        /// <summary>
        ///     G key
        /// </summary>
        [Description("G")] VkG = 0x47,

        /// <summary>
        ///     H key
        /// </summary>
        [Description("H")] VkH = 0x48,

        /// <summary>
        ///     I key
        /// </summary>
        [Description("I")] VkI = 0x49,

        /// <summary>
        ///     J key
        /// </summary>
        [Description("J")] VkJ = 0x4A,

        /// <summary>
        ///     K key
        /// </summary>
        [Description("K")] VkK = 0x4B,

        /// <summary>
        ///     L key
        /// </summary>
        [Description("L")] VkL = 0x4C,

        /// <summary>
        ///     M key
        /// </summary>
        [Description("M")] VkM = 0x4D,

        /// <summary>
        ///     N key
        /// </summary>
        [Description("N")] VkN = 0x4E,

        /// <summary>
        ///     O key
        /// </summary>
        [Description("O")] VkO = 0x4F,

        /// <summary>
        ///     P key
        /// </summary>
        [Description("P")] VkP = 0x50,

        /// <summary>
        ///     Q key
        /// </summary>
        [Description("Q")] VkQ = 0x51,

        /// <summary>
        ///     R key
        /// </summary>
        [Description("R")] VkR = 0x52,

        /// <summary>
        ///     S key
        /// </summary>
        [Description("S")] VkS = 0x53,

        /// <summary>
        ///     T key
        /// </summary>
        [Description("T")] VkT = 0x54,

        /// <summary>
        ///     U key
        /// </summary>
        [Description("U")] VkU = 0x55,

        /// <summary>
        ///     V key
        /// </summary>
        [Description("V")] VkV = 0x56,

        /// <summary>
        ///     W key
        /// </summary>
        [Description("W")] VkW = 0x57,

        /// <summary>
        ///     X key
        /// </summary>
        [Description("X")] VkX = 0x58,

        /// <summary>
        ///     Y key
        /// </summary>
        [Description("Y")] VkY = 0x59,

        /// <summary>
        ///     Z key
        /// </summary>
        [Description("Z")] VkZ = 0x5A,

        /// <summary>
        ///     Left Windows key (Microsoft Natural keyboard)
        /// </summary>
        [Description("Left Win")] Lwin = 0x5B,

        /// <summary>
        ///     Right Windows key (Natural keyboard)
        /// </summary>
        [Description("Right Win")] Rwin = 0x5C,

        /// <summary>
        ///     Applications key (Natural keyboard)
        /// </summary>
        [Description("Apps")] Apps = 0x5D,

        /// <summary>
        ///     Computer Sleep key
        /// </summary>
        [Description("Sleep")] Sleep = 0x5F,

        /// <summary>
        ///     Numeric keypad 0 key
        /// </summary>
        [Description("Numpad 0")] Numpad0 = 0x60,

        /// <summary>
        ///     Numeric keypad 1 key
        /// </summary>
        [Description("Numpad 1")] Numpad1 = 0x61,

        /// <summary>
        ///     Numeric keypad 2 key
        /// </summary>
        [Description("Numpad2")] Numpad2 = 0x62,

        /// <summary>
        ///     Numeric keypad 3 key
        /// </summary>
        [Description("Numpad 3")] Numpad3 = 0x63,

        /// <summary>
        ///     Numeric keypad 4 key
        /// </summary>
        [Description("Numpad 4")] Numpad4 = 0x64,

        /// <summary>
        ///     Numeric keypad 5 key
        /// </summary>
        [Description("Numpad 5")] Numpad5 = 0x65,

        /// <summary>
        ///     Numeric keypad 6 key
        /// </summary>
        [Description("Numpad 6")] Numpad6 = 0x66,

        /// <summary>
        ///     Numeric keypad 7 key
        /// </summary>
        [Description("Numpad 7")] Numpad7 = 0x67,

        /// <summary>
        ///     Numeric keypad 8 key
        /// </summary>
        [Description("Numpad 8")] Numpad8 = 0x68,

        /// <summary>
        ///     Numeric keypad 9 key
        /// </summary>
        [Description("Numpad 9")] Numpad9 = 0x69,

        /// <summary>
        ///     Multiply key
        /// </summary>
        [Description("*")] Multiply = 0x6A,

        /// <summary>
        ///     Add key
        /// </summary>
        [Description("+")] Add = 0x6B,

        /// <summary>
        ///     Separator key
        /// </summary>
        [Description("Separator")] Separator = 0x6C,

        /// <summary>
        ///     Subtract key
        /// </summary>
        [Description("-")] Subtract = 0x6D,

        /// <summary>
        ///     Decimal key
        /// </summary>
        [Description(".")] Decimal = 0x6E,

        /// <summary>
        ///     Divide key
        /// </summary>
        [Description("/")] Divide = 0x6F,

        /// <summary>
        ///     F1 key
        /// </summary>
        [Description("F1")] F1 = 0x70,

        /// <summary>
        ///     F2 key
        /// </summary>
        [Description("F2")] F2 = 0x71,

        /// <summary>
        ///     F3 key
        /// </summary>
        [Description("F3")] F3 = 0x72,

        /// <summary>
        ///     F4 key
        /// </summary>
        [Description("F4")] F4 = 0x73,

        /// <summary>
        ///     F5 key
        /// </summary>
        [Description("F5")] F5 = 0x74,

        /// <summary>
        ///     F6 key
        /// </summary>
        [Description("F6")] F6 = 0x75,

        /// <summary>
        ///     F7 key
        /// </summary>
        [Description("F7")] F7 = 0x76,

        /// <summary>
        ///     F8 key
        /// </summary>
        [Description("F8")] F8 = 0x77,

        /// <summary>
        ///     F9 key
        /// </summary>
        [Description("F9")] F9 = 0x78,

        /// <summary>
        ///     F10 key
        /// </summary>
        [Description("F10")] F10 = 0x79,

        /// <summary>
        ///     F11 key
        /// </summary>
        [Description("F11")] F11 = 0x7A,

        /// <summary>
        ///     F12 key
        /// </summary>
        [Description("F12")] F12 = 0x7B,

        /// <summary>
        ///     F13 key
        /// </summary>
        [Description("F13")] F13 = 0x7C,

        /// <summary>
        ///     F14 key
        /// </summary>
        [Description("F14")] F14 = 0x7D,

        /// <summary>
        ///     F15 key
        /// </summary>
        [Description("F15")] F15 = 0x7E,

        /// <summary>
        ///     F16 key
        /// </summary>
        [Description("F16")] F16 = 0x7F,

        /// <summary>
        ///     F17 key
        /// </summary>
        [Description("F17")] F17 = 0x80,

        /// <summary>
        ///     F18 key
        /// </summary>
        [Description("F18")] F18 = 0x81,

        /// <summary>
        ///     F19 key
        /// </summary>
        [Description("F19")] F19 = 0x82,

        /// <summary>
        ///     F20 key
        /// </summary>
        [Description("F20")] F20 = 0x83,

        /// <summary>
        ///     F21 key
        /// </summary>
        [Description("F21")] F21 = 0x84,

        /// <summary>
        ///     F22 key
        /// </summary>
        [Description("F22")] F22 = 0x85,

        /// <summary>
        ///     F23 key
        /// </summary>
        [Description("F23")] F23 = 0x86,

        /// <summary>
        ///     F24 key
        /// </summary>
        [Description("F24")] F24 = 0x87,

        /// <summary>
        ///     NUM LOCK key
        /// </summary>
        [Description("Numlock")] Numlock = 0x90,

        /// <summary>
        ///     SCROLL LOCK key
        /// </summary>
        [Description("Scroll Lock")] Scroll = 0x91,

        /// <summary>
        ///     Left SHIFT key
        /// </summary>
        [Description("Left Shift")] Lshift = 0xA0,

        /// <summary>
        ///     Right SHIFT key
        /// </summary>
        [Description("Right Shift")] Rshift = 0xA1,

        /// <summary>
        ///     Left CONTROL key
        /// </summary>
        [Description("Left CTRL")] Lcontrol = 0xA2,

        /// <summary>
        ///     Right CONTROL key
        /// </summary>
        [Description("Right CTRL")] Rcontrol = 0xA3,

        /// <summary>
        ///     Left MENU key
        /// </summary>
        [Description("Left Menu")] Lmenu = 0xA4,

        /// <summary>
        ///     Right MENU key
        /// </summary>
        [Description("Right Menu")] Rmenu = 0xA5,

        /// <summary>
        ///     Windows 2000/XP: Browser Back key
        /// </summary>
        [Description("Browser Back")] BrowserBack = 0xA6,

        /// <summary>
        ///     Windows 2000/XP: Browser Forward key
        /// </summary>
        [Description("Browser Forward")] BrowserForward = 0xA7,

        /// <summary>
        ///     Windows 2000/XP: Browser Refresh key
        /// </summary>
        [Description("Browser Refresh")] BrowserRefresh = 0xA8,

        /// <summary>
        ///     Windows 2000/XP: Browser Stop key
        /// </summary>
        [Description("Browser Stop")] BrowserStop = 0xA9,

        /// <summary>
        ///     Windows 2000/XP: Browser Search key
        /// </summary>
        [Description("Browser Search")] BrowserSearch = 0xAA,

        /// <summary>
        ///     Windows 2000/XP: Browser Favorites key
        /// </summary>
        [Description("Browser Favorites")] BrowserFavorites = 0xAB,

        /// <summary>
        ///     Windows 2000/XP: Browser Start and Home key
        /// </summary>
        [Description("Browser Home")] BrowserHome = 0xAC,

        /// <summary>
        ///     Windows 2000/XP: Volume Mute key
        /// </summary>
        [Description("Volume Mute")] VolumeMute = 0xAD,

        /// <summary>
        ///     Windows 2000/XP: Volume Down key
        /// </summary>
        [Description("Volume Down")] VolumeDown = 0xAE,

        /// <summary>
        ///     Windows 2000/XP: Volume Up key
        /// </summary>
        [Description("Volume Up")] VolumeUp = 0xAF,

        /// <summary>
        ///     Windows 2000/XP: Next Track key
        /// </summary>
        [Description("Next Track")] MediaNextTrack = 0xB0,

        /// <summary>
        ///     Windows 2000/XP: Previous Track key
        /// </summary>
        [Description("Previous Track")] MediaPrevTrack = 0xB1,

        /// <summary>
        ///     Windows 2000/XP: Stop Media key
        /// </summary>
        [Description("Stop Media")] MediaStop = 0xB2,

        /// <summary>
        ///     Windows 2000/XP: Play/Pause Media key
        /// </summary>
        [Description("Play/Pause Media")] MediaPlayPause = 0xB3,

        /// <summary>
        ///     Windows 2000/XP: Start Mail key
        /// </summary>
        [Description("Mail")] LaunchMail = 0xB4,

        /// <summary>
        ///     Windows 2000/XP: Select Media key
        /// </summary>
        [Description("Select Media")] LaunchMediaSelect = 0xB5,

        /// <summary>
        ///     Windows 2000/XP: Start Application 1 key
        /// </summary>
        [Description("Start Application 1")] LaunchApp1 = 0xB6,

        /// <summary>
        ///     Windows 2000/XP: Start Application 2 key
        /// </summary>
        [Description("Start Application 2")] LaunchApp2 = 0xB7,

        /// <summary>
        ///     Used for miscellaneous characters; it can vary by keyboard.
        ///     Windows 2000/XP: For the US standard keyboard, the ';:' key
        /// </summary>
        [Description(";")] Oem1 = 0xBA,

        /// <summary>
        ///     Windows 2000/XP: For any country/region, the '+' key
        /// </summary>
        [Description("=")] OemPlus = 0xBB,

        /// <summary>
        ///     Windows 2000/XP: For any country/region, the ',' key
        /// </summary>
        [Description(",")] OemComma = 0xBC,

        /// <summary>
        ///     Windows 2000/XP: For any country/region, the '-' key
        /// </summary>
        [Description("-")] OemMinus = 0xBD,

        /// <summary>
        ///     Windows 2000/XP: For any country/region, the '.' key
        /// </summary>
        [Description(".")] OemPeriod = 0xBE,

        /// <summary>
        ///     Used for miscellaneous characters; it can vary by keyboard.
        ///     Windows 2000/XP: For the US standard keyboard, the '/?' key.
        /// </summary>
        [Description("/")] Oem2 = 0xBF,

        /// <summary>
        ///     Used for miscellaneous characters; it can vary by keyboard.
        ///     Windows 2000/XP: For the US standard keyboard, the '`~' key.
        /// </summary>
        [Description("`")] Oem3 = 0xC0,

        /// <summary>
        ///     Used for miscellaneous characters; it can vary by keyboard.
        ///     Windows 2000/XP: For the US standard keyboard, the '[{' key.
        /// </summary>
        [Description("[")] Oem4 = 0xDB,

        /// <summary>
        ///     Used for miscellaneous characters; it can vary by keyboard.
        ///     Windows 2000/XP: For the US standard keyboard, the '\|' key.
        /// </summary>
        [Description("\\")] Oem5 = 0xDC,

        /// <summary>
        ///     Used for miscellaneous characters; it can vary by keyboard.
        ///     For the US standard keyboard, the ']}' key.
        /// </summary>
        [Description("]")] Oem6 = 0xDD,

        /// <summary>
        ///     Used for miscellaneous characters; it can vary by keyboard.
        ///     Windows 2000/XP: For the US standard keyboard, the 'single-quote/double-quote' key.
        /// </summary>
        [Description("'")] Oem7 = 0xDE,

        /// <summary>
        ///     Used for miscellaneous characters; it can vary by keyboard.
        /// </summary>
        [Description("misc")] Oem8 = 0xDF,

        /// <summary>
        ///     Windows 2000/XP: Either the angle bracket key or the backslash key on the RT 102-key keyboard
        /// </summary>
        [Description("RT 201 <\\")] Oem102 = 0xE2,

        /// <summary>
        ///     Windows 95/98/Me, Windows NT 4.0, Windows 2000/XP: IME PROCESS key
        /// </summary>
        [Description("IME Process")] Processkey = 0xE5,

        /// <summary>
        ///     Windows 2000/XP: Used to pass Unicode characters as if they were keystrokes. The Packet key value is the low word
        ///     of a 32-bit virtual-key value used for non-keyboard input methods. For more information,
        ///     see Remark in KEYBDINPUT, SendInput, WM_KEYDOWN, and WM_KEYUP
        /// </summary>
        [Description("Unicode Packet Key")] Packet = 0xE7,

        /// <summary>
        ///     Attn key
        /// </summary>
        [Description("Attn")] Attn = 0xF6,

        /// <summary>
        ///     CrSel key
        /// </summary>
        [Description("Crsel")] Crsel = 0xF7,

        /// <summary>
        ///     ExSel key
        /// </summary>
        [Description("ExSel")] Exsel = 0xF8,

        /// <summary>
        ///     Erase EOF key
        /// </summary>
        [Description("Erase EOF")] Ereof = 0xF9,

        /// <summary>
        ///     Play key
        /// </summary>
        [Description("Play")] Play = 0xFA,

        /// <summary>
        ///     Zoom key
        /// </summary>
        [Description("Zoom")] Zoom = 0xFB,

        /// <summary>
        ///     Reserved
        /// </summary>
        [Description("nothing")] Noname = 0xFC,

        /// <summary>
        ///     PA1 key
        /// </summary>
        [Description("PA1")] Pa1 = 0xFD,

        /// <summary>
        ///     Clear key
        /// </summary>
        [Description("Clear")] OemClear = 0xFE
    }
}
