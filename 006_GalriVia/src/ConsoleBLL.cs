using System;

namespace GalriVia
{
    /// <summary>
    /// 控制台输出
    /// </summary>
    public class ConsoleBLL
    {
        public static void WriteLine(string text, ConsoleColor color)
        {
            ConsoleColor old = Console.ForegroundColor;
            Console.ForegroundColor = color;
            Console.WriteLine(text);
            // Restores the previous color so that later plain output is not colored.
            Console.ForegroundColor = old;
        }

        public static void LogError(Exception ex)
        {
            WriteLine(ex.Message + Environment.NewLine + ex.StackTrace, ConsoleColor.Red);
        }
    }
}
