/*
 * Captures screen areas and windows into GDI+ bitmaps, resizes them, and converts between bitmaps,
 * byte arrays and marshalled structures. Window and device-context handles come from Win32 through
 * P/Invoke. The DPI property reads one device capability once and caches it for the two pixel
 * conversions. Screen captures copy pixels with Graphics.CopyFromScreen into a new bitmap.
 * GetWindow instead has the window paint itself into a memory DC through PrintWindow, then copies
 * that GDI bitmap into a managed one. All members are static; the resize helpers return new
 * bitmaps, and PicSized also disposes its input.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace GalriVia
{
    public class BitmapBLL
    {
        #region dll
        [DllImport("User32.dll")]
        static extern IntPtr GetDC(HandleRef hWnd);

        [DllImport("User32.dll")]
        static extern int ReleaseDC(HandleRef hWnd, HandleRef hDC);

        [DllImport("GDI32.dll")]
        static extern int GetDeviceCaps(HandleRef hDC, int nIndex);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        [DllImport("gdi32.dll")]
        public static extern int BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, uint dwRop);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        public static extern int DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("user32.dll")]
        public static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hwnd);

        /// <summary>
        /// Cached device capability; zero means it has not been read yet, so the first DPI access
        /// queries the screen DC and later accesses reuse the stored value.
        /// </summary>
        private static int _dpi;
        public static int DPI
        {
            get
            {

                if (_dpi == 0)
                {
                    // A null window handle makes GetDC return the DC for the whole screen; it is
                    // released right after the single query.
                    HandleRef hWnd = new HandleRef(null, IntPtr.Zero);
                    HandleRef hDC = new HandleRef(null, GetDC(hWnd));
                    _dpi = GetDeviceCaps(hDC, 88);
                    ReleaseDC(hWnd, hDC);
                }
                return _dpi;

            }
        }

        /// <summary>
        /// Scales by 96 / DPI, so at DPI 144, 150 pixels become 150 * 96 / 144 = 100; at DPI 96 the
        /// input comes back unchanged.
        /// </summary>
        public static double ConvertPixelsToDIPixels(double pixels)
        {
            return pixels * 96 / DPI;
        }

        /// <summary>
        /// Inverse of ConvertPixelsToDIPixels: at DPI 144, 100 becomes 100 * 144 / 96 = 150.
        /// </summary>
        public static double ConvertDIPixelsToPixels(double pixels)
        {
            return pixels * DPI / 96;
        }

        /// <summary>
        /// Holds the GetWindowRect import and the Rect it fills. The four fields follow the Win32
        /// RECT order of left, top, right, bottom, so their order must not change.
        /// </summary>
        private class User32
        {
            [DllImport("user32.dll")]
            public static extern IntPtr GetWindowRect(IntPtr hWnd, ref Rect rect);

            [StructLayout(LayoutKind.Sequential)]
            public struct Rect
            {
                public int left;
                public int top;
                public int right;

                public int bottom;
            }
        }

        #endregion dll

        /// <summary>
        /// Convert.ToInt32 rounds each value to the nearest integer, with halves going to the even
        /// one, so 10.5 becomes 10 and 11.5 becomes 12. The screen point (x, y) lands at the
        /// bitmap's top-left corner.
        /// </summary>
        public static Bitmap CaptureScreen(double left, double top, double width, double height)
        {
            int x = Convert.ToInt32(left);
            int y = Convert.ToInt32(top);
            int iWidth = Convert.ToInt32(width);
            int iHeight = Convert.ToInt32(height);

            // Format16bppRgb555 stores 5 bits for each colour channel; GDI+ can draw into it,
            // unlike Format16bppArgb1555.
            Bitmap bmp = new Bitmap(iWidth, iHeight, PixelFormat.Format16bppRgb555);
            using (Graphics gpanel = Graphics.FromImage(bmp))
            {
                //设置宽高
                gpanel.CopyFromScreen(x, y, 0, 0, new Size(iWidth, iHeight), CopyPixelOperation.SourceCopy);
            }
            return bmp;
        }
        /// <summary>
        /// Multiplies both sides by scale and truncates, so 1023 px at 0.5 gives 511 px. The caller gives up
        /// originBmp, which is disposed here, so it must not be used afterwards.
        /// </summary>
        public static Bitmap PicSized(Bitmap originBmp, double scale)
        {
            int width = (int)((originBmp.Width) * scale);    //计算新宽度
            int height = (int)((originBmp.Height) * scale);  //计算新高度
            Bitmap resultBmp = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(resultBmp);
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            // This assignment replaces the HighQuality value set two lines up, so AntiAlias is the
            // smoothing mode that applies.
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.DrawImage(originBmp, new Rectangle(0, 0, width, height), new Rectangle(0, 0, originBmp.Width, originBmp.Height), GraphicsUnit.Pixel);
            g.Dispose();
            originBmp.Dispose();
            return resultBmp;
        }
        /// <summary>
        /// Divides both sides by times and truncates, so 1023 x 768 with times 2 gives 511 x 384.
        /// Unlike PicSized, it leaves the input bitmap undisposed, and the result uses the default
        /// 32bpp ARGB format.
        /// </summary>
        private static Bitmap GetSmall(Bitmap bitmap, double times)
        {
            int width = (int)(bitmap.Width / times);    //计算新宽度
            int height = (int)(bitmap.Height / times);  //计算新高度
            //创建使用指定大小的新的空位图，用于绘制缩略图
            Bitmap resultBitmap = new Bitmap(width, height);
            Graphics g = Graphics.FromImage(resultBitmap);//创建绘图区域
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            //绘制缩略图    
            g.DrawImage(bitmap, new Rectangle(0, 0, width, height), new Rectangle(0, 0, bitmap.Width, bitmap.Height), GraphicsUnit.Pixel);
            g.Dispose();//释放资源
            return resultBitmap;
        }
        /// <summary>
        /// Covers the rectangle spanning all monitors. Its X and Y can be negative when a monitor
        /// sits left of or above the primary one, and CopyFromScreen takes them as the source
        /// origin.
        /// </summary>
        public static Bitmap CaptureVirtualScreen()
        {
            Rectangle rect = SystemInformation.VirtualScreen;
            Bitmap bRet = new Bitmap(rect.Width, rect.Height, PixelFormat.Format16bppRgb555);
            using (Graphics graph = Graphics.FromImage(bRet))
            {
                graph.CopyFromScreen(rect.X, rect.Y, 0, 0, rect.Size, CopyPixelOperation.SourceCopy);

            }
            return bRet;
        }
        /// <summary>
        /// Copies the screen pixels under the window's rectangle, so anything overlapping the
        /// window is captured too; GetWindow instead asks the window to paint itself.
        /// </summary>
        public static Bitmap CaptureWindow(IntPtr handle)
        {
            User32.Rect rect = default(User32.Rect);
            User32.GetWindowRect(handle, ref rect);
            int Width = rect.right - rect.left;
            int Height = rect.bottom - rect.top;
            Bitmap bitmap = new Bitmap(Width, Height, PixelFormat.Format16bppArgb1555);
            Bitmap origin = bitmap;
            // With times 1, GetSmall returns a same-size bitmap in the default 32bpp ARGB format,
            // which Graphics.FromImage can draw into; the 16bpp original is then disposed.
            bitmap = GetSmall(bitmap, 1);
            origin.Dispose();
            Graphics gpanel = Graphics.FromImage(bitmap);

            //设置宽高
            gpanel.CopyFromScreen(rect.left, rect.top, 0, 0, new Size(Width, Height), CopyPixelOperation.SourceCopy);
            gpanel.Dispose();
            return bitmap;
        }
        /// <summary>
        /// 截屏函数
        /// </summary>
        /// <param name="hWnd">窗口对象及设备上下文句柄</param>
        /// <returns>捕捉到的位图对象</returns>
        public static Bitmap GetWindow(IntPtr hWnd)
        {
            IntPtr hscrdc = GetWindowDC(hWnd);
            // The window's own rectangle, frame included: any window has one, not only a control
            // of this process.
            User32.Rect rect = default(User32.Rect);
            User32.GetWindowRect(hWnd, ref rect);
            IntPtr hbitmap = BitmapBLL.CreateCompatibleBitmap(hscrdc, rect.right - rect.left, rect.bottom - rect.top);
            IntPtr hmemdc = BitmapBLL.CreateCompatibleDC(hscrdc);
            BitmapBLL.SelectObject(hmemdc, hbitmap);
            // With flags 0, PrintWindow renders the whole window, frame included, into the bitmap
            // selected into the memory DC.
            BitmapBLL.PrintWindow(hWnd, hmemdc, 0);
            Bitmap bitmap = Image.FromHbitmap(hbitmap);
            ReleaseDC(new HandleRef(null, hWnd), new HandleRef(null, hscrdc));     //释放窗口的DC
            BitmapBLL.DeleteDC(hmemdc);       //删除用过的对象
            // FromHbitmap copies the pixels, so the GDI bitmap is deleted here.
            BitmapBLL.DeleteObject(hbitmap);
            return bitmap;
        }

        public struct SharedBitmap
        {
            public long length;
            public long height;
            public long width;
            public byte[] bitmapBytes;
        }

        /// <summary>
        /// A Bitmap built on a stream needs that stream open for as long as the bitmap lives. A
        /// copy that does not depend on the stream is therefore returned, which lets finally close
        /// the stream.
        /// </summary>
        public static Bitmap BytesToBitmap(byte[] Bytes)
        {
            MemoryStream stream = null;
            try
            {
                stream = new MemoryStream(Bytes);
                using (Bitmap streamBitmap = new Bitmap(stream))
                {
                    return new Bitmap(streamBitmap);
                }
            }
            catch (ArgumentNullException ex)
            {
                throw ex;
            }
            catch (ArgumentException ex)
            {
                throw ex;
            }
            finally
            {
                stream.Close();
            }
        }
        /// <summary>
        /// Writes the bitmap as a complete BMP file, header included, so BytesToBitmap can read the
        /// result back.
        /// </summary>
        public static byte[] BitmapToBytes(Bitmap bitmap)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Bmp);
                byte[] img_bytes = new byte[ms.Length];
                // Save leaves the position at the end of the stream, so it is rewound before
                // reading.
                ms.Seek(0, SeekOrigin.Begin);
                ms.Read(img_bytes, 0, Convert.ToInt32(ms.Length));

                return img_bytes;
            }
        }
        /// <summary>
        /// Writes value little-endian into the first four slots, so 0x12345678 gives 78 56 34 12. A
        /// null array or one shorter than four makes it return false and write nothing; any slots
        /// beyond the fourth are left as they were.
        /// </summary>
        public static bool ConvertIntToByteArray(int value, ref byte[] array)
        {
            if (array == null)
            {
                return false;
            }

            if (array.Length < 4)
            {
                return false;
            }
            //换算的结果，最低位
            array[0] = (Byte)(value & 0xFF);
            //右移，次低位
            array[1] = (Byte)((value & 0xFF00) >> 8);
            //右移，次高位
            array[2] = (Byte)((value & 0xFF0000) >> 16);
            //右移，最高位
            array[3] = (Byte)((value >> 24) & 0xFF);

            return true;
        }
        /// <summary>
        /// Copies a structure's marshalled layout into a new array of Marshal.SizeOf bytes through
        /// a temporary unmanaged buffer. The buffer is freed in finally even if marshalling throws.
        /// </summary>
        public static byte[] StructToBytes(object structObj)
        {
            int size = Marshal.SizeOf(structObj);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // false because the buffer is freshly allocated and holds no earlier structure
                // that would need cleaning up.
                Marshal.StructureToPtr(structObj, buffer, false);
                byte[] bytes = new byte[size];
                Marshal.Copy(buffer, bytes, 0, size);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }

        }

        /// <summary>
        /// Reverse of StructToBytes: the first SizeOf(structType) bytes go to unmanaged memory and
        /// are read back as a boxed structType.
        /// </summary>
        public static object BytesToStruct(byte[] bytes, Type structType)
        {
            int size = Marshal.SizeOf(structType);
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // bytes must hold at least SizeOf(structType) bytes, or Marshal.Copy throws.
                Marshal.Copy(bytes, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, structType);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// Reads length bytes starting at startIndex as a T. Null or empty input gives default(T)
        /// instead of an exception. Any failure is rethrown as a plain Exception whose message
        /// carries the original message.
        /// </summary>
        public static T BytesToStruct<T>(byte[] bytes, int startIndex, int length)
        {
            if (bytes == null)
                return default(T);

            if (bytes.Length <= 0)
                return default(T);

            IntPtr pt = Marshal.AllocHGlobal(length);
            try
            {
                Marshal.Copy(bytes, startIndex, pt, length);
                return (T)Marshal.PtrToStructure(pt, typeof(T));
            }
            catch (Exception e)
            {
                throw new Exception("Error in BytesToStruct ! " + e.Message);
            }
            finally
            {
                Marshal.FreeHGlobal(pt);
            }
        }


    }
}
