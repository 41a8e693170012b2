using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
namespace Text
{
    /// <summary>
    /// Private constructor prevents instances; FromSafeText and ToSafeText always return an empty
    /// string.
    /// </summary>
    sealed class TextUtil
    {
            private TextUtil() { }

            internal static string FromSafeText(string text)
            {
                return "";
            }

            internal static string ToSafeText(string text)
            {
                return "";
            }

            /// <summary>
            /// A block's report: its caption centred between two rules (50 minus half its length,
            /// plus 1), then one line for each of lines.
            /// </summary>
            internal static string Report(string caption, params string[] lines)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.AppendLine(new string('-', 100));
                stringBuilder.AppendLine(new string(' ', Convert.ToInt32(50.0 - Math.Floor(caption.Length / 2.0)) + 1) + caption);
                stringBuilder.AppendLine(new string('-', 100));
                foreach (string line in lines)
                {
                    stringBuilder.AppendLine(line);
                }
                stringBuilder.AppendLine();
                stringBuilder.AppendLine();
                return stringBuilder.ToString();
            }
    }
}
