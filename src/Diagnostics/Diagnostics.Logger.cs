/*
 * Static logging calls by source, action, message and details, plus reading a session and
 * flushing; the class holds no state.
 */
using Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Diagnostics
{
    internal class Logger
    {
        internal static void Log(string source, string action, string message, string details) { }
        internal static string ReadSession()
        {
            return "";
        }
        internal static void Flush() { }
    }
}
