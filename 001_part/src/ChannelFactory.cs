using GalriVia;
using Newtonsoft.Json;
using System.Text;

namespace CalabashShareMemory
{
    /// <summary>
    /// 打开场景与服务的共享内存块，并写入状态、文本（均以 \0 结尾）
    /// </summary>
    public class ChannelFactory
    {
        public enum ChannelKind
        {
            Font = 11, // 字体
            Text = 12, // 文本
        }

        /// <summary>
        /// 同一场景的文本块与字体块同名（"T"/"L"+guid），按种类区分：种类编号附加在名称后
        /// </summary>
        public static ShareMemory Open(ChannelKind kind, string name, int size)
        {
            ShareMemory block = new ShareMemory();
            // The kind number is the suffix, so Text passes "12" and Font "11". This keeps a
            // scene's text and font blocks apart.
            block.Init(name, size, ((int)kind).ToString());
            return block;
        }

        /// <summary>
        /// 按原名打开；打开失败的块写入时什么也不做
        /// </summary>
        public static ShareMemory Open(string name, int size)
        {
            ShareMemory block = new ShareMemory();
            block.Init(name, size);
            return block;
        }

        public static void WriteState(ShareMemory block, int state, bool terminate)
        {
            // The state is written as decimal text, e.g. 3 becomes "3\0" when terminate is true.
            ChannelFactory.WriteText(block, state.ToString(), terminate);
        }

        public static void WriteText(ShareMemory block, string text, bool terminate)
        {
            // A null block is skipped.
            if (block == null)
                return;
            // Size is in UTF-8 bytes, not characters, e.g. "歌" takes 3 bytes. The \0 marks where a
            // shorter text ends.
            byte[] bytes = Encoding.UTF8.GetBytes(terminate ? text + Encrypt.TEXT("\0") : text);
            block.Write(bytes, 0, bytes.Length);
        }

        public static void WriteFont(ShareMemory block, FontPayload payload, bool terminate)
        {
            ChannelFactory.WriteText(block, JsonConvert.SerializeObject(payload), terminate);
        }
    }
}
