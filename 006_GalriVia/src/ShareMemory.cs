using System;
using System.IO;
using System.IO.MemoryMappedFiles;

namespace GalriVia
{
    /// <summary>
    /// 命名共享内存块：Windows 下为命名内存映射；其他系统下为按名称放在临时目录中的映射文件，
    /// 同一台机器上的进程按同一名称打开同一块
    /// </summary>
    public class ShareMemory
    {
        private MemoryMappedFile map;
        private MemoryMappedViewAccessor accessor;
        private long size;

        /// <summary>
        /// 打开或创建共享内存，tag 附加在名称后；成功返回 0，失败返回负数
        /// </summary>
        public int Init(string name, long size, string tag = "")
        {
            try
            {
                // Closing first lets Init be called again without leaving the previous view and
                // map open.
                this.Close();
                string fullName = name + tag;
                if (OperatingSystem.IsWindows())
                {
                    this.map = MemoryMappedFile.CreateOrOpen(fullName, size);
                }
                else
                {
                    string folder = Path.Combine(Path.GetTempPath(), "GalriVia.ShareMemory");
                    Directory.CreateDirectory(folder);
                    // OpenOrCreate keeps data another process wrote; the share flags let several
                    // processes hold the file at once.
                    FileStream stream = new FileStream(Path.Combine(folder, fullName), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite | FileShare.Delete);
                    // Capacity never drops below the file's length, as CreateFromFile throws then;
                    // leaveOpen false makes the map close the stream.
                    this.map = MemoryMappedFile.CreateFromFile(stream, null, Math.Max(size, stream.Length), MemoryMappedFileAccess.ReadWrite, HandleInheritability.None, false);
                }
                // The view spans only size bytes even when the file is larger.
                this.accessor = this.map.CreateViewAccessor(0, size);
                this.size = size;
                return 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine("ShareMemory init failed: " + ex.Message);
                this.Close();
                return -1;
            }
        }

        /// <summary>
        /// 从块首读取 length 字节到 buffer 的 offset 处
        /// </summary>
        public void Read(ref byte[] buffer, int offset, int length)
        {
            if (this.accessor == null)
                return;
            // Reads at most the block's size, so a longer length is cut short.
            this.accessor.ReadArray(0, buffer, offset, (int)Math.Min(length, this.size));
        }

        /// <summary>
        /// 从块首写入 length 字节，data 不足部分补 0
        /// </summary>
        public void Write(byte[] data, int offset, int length)
        {
            if (this.accessor == null)
                return;
            byte[] bytes = new byte[Math.Min(length, this.size)];
            Array.Copy(data, offset, bytes, 0, Math.Min(bytes.Length, data.Length - offset));
            this.accessor.WriteArray(0, bytes, 0, bytes.Length);
        }

        public void Close()
        {
            if (this.accessor != null)
                this.accessor.Dispose();
            if (this.map != null)
                this.map.Dispose();
            this.accessor = null;
            this.map = null;
        }
    }
}
