using System.Windows.Input;
using Key = System.Windows.Input.Key;

namespace GalriVia
{
    /// <summary>
    ///   Helper functions for logging input as text
    /// </summary>
    public class KeyUtils
    {
        /// <summary>
        ///   Returns the virtual key given the WPF key
        /// </summary>
        public static int VirtualKeyFromKey(string keyString)
        {
            return KeyInterop.VirtualKeyFromKey(System.Enum.Parse<Key>(keyString));
        }
    }
}
