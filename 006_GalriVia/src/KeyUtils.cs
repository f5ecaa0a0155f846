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
            // Always returns -1 whatever the input, so callers get the same value for every key
            // string.
            return -1;
        }
    }
}
