using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Text
{
    /// <summary>
    /// Private constructor prevents instances; both methods always return an empty string.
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
    }
}
