/*
 * Describes keyboard state sent between processes. Each PressedKeyInfo records one key with its
 * code, display text, press start and hold duration, and KeyboardStateMessage bundles a list of
 * them with Shift and CapsLock flags and a removal marker. PressedKeyInfo.GetTextParts turns a few
 * key codes into fixed labels before handing back the text.
 */
using System.Collections.Generic;

namespace GalriVia.ClientIPC
{
    public class PressedKeyInfo
    {
        /// <summary>
        /// 键值
        /// </summary>
        public int KeyCode;
        /// <summary>
        /// 按键文本
        /// </summary>
        public string KeyText;
        /// <summary>
        /// 起始时间戳，毫秒
        /// </summary>
        public long PressedTimeMs;
        /// <summary>
        /// 持续时间，毫秒
        /// </summary>
        public long DurationMs;

        public PressedKeyInfo(int keyCode, string keyText, long pressedTimeMs, long durationMs)
        {
            this.KeyCode = keyCode;
            this.KeyText = keyText;
            this.PressedTimeMs = pressedTimeMs;
            this.DurationMs = durationMs;
        }
        /// <summary>
        /// An iterator: the switch runs only when the result is enumerated, and it overwrites
        /// KeyText itself, so the new label sticks for later reads. It yields exactly one string.
        /// For instance, a key whose code is SYSKEY_RIGHT_SHIFT yields "Shift" and leaves KeyText
        /// as "Shift".
        /// </summary>
        public IEnumerable<string> GetTextParts()
        {
            switch (this.KeyCode)
            {
                case KeyCodeDefinitions.SYSKEY_LEFT_SHIFT:
                case KeyCodeDefinitions.SYSKEY_RIGHT_SHIFT:
                    this.KeyText = "Shift";
                    break;
                case KeyCodeDefinitions.ARROW_LEFT:
                    this.KeyText = "←";
                    break;
                case KeyCodeDefinitions.ARROW_UP:
                    this.KeyText = "↑";
                    break;
                case KeyCodeDefinitions.ARROW_RIGHT:
                    this.KeyText = "→";
                    break;
                case KeyCodeDefinitions.ARROW_DOWN:
                    this.KeyText = "↓";
                    break;
                case KeyCodeDefinitions.SPACE:
                    this.KeyText = "Space";
                    break;
                // These four codes, like any code not listed, keep the KeyText they were
                // constructed with.
                case 33:
                case 34:
                case KeyCodeDefinitions.END:
                case KeyCodeDefinitions.HOME:
                    break;
                case KeyCodeDefinitions.BACK:
                    this.KeyText = "Back";
                    break;
                case KeyCodeDefinitions.ENTER:
                    this.KeyText = "Enter";
                    break;
            }
            yield return this.KeyText;
        }
    }

    public class KeyboardStateMessage
    {
        public string MessageType = "KeyboardStateMessage";
        public List<PressedKeyInfo> PressedKeysList = new System.Collections.Generic.List<PressedKeyInfo>();
        /// <summary>
        /// Shift按键是否被按下(底层构造了该标记位，故弃用这个字段)
        /// </summary>
        public bool IsShiftDown;
        /// <summary>
        /// CapsLock键是否被激活
        /// </summary>
        public bool IsCapsLockActive;
        /// <summary>
        /// 创建时间戳，ms
        /// </summary>
        public long TimeStamp;
        /// <summary>
        /// 是否是移除键盘消息节点
        /// </summary>
        public bool IsRemoveMessage = false;

        /// <summary>
        /// The argument replaces the empty list from the field initializer, so passing null leaves
        /// PressedKeysList null. isRemoveMessage defaults to false when omitted.
        /// </summary>
        public KeyboardStateMessage(List<PressedKeyInfo> pressedKeysList , bool isShiftDown , bool isCapsLockActive , long timeStamp , bool isRemoveMessage = false)
        {
            this.PressedKeysList = pressedKeysList;
            this.IsShiftDown = isShiftDown;
            this.IsCapsLockActive = isCapsLockActive;
            this.TimeStamp = timeStamp;
            this.IsRemoveMessage = isRemoveMessage;
        }
    }
}
