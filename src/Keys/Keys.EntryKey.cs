using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Keys
{
    /// <summary>
    /// The constructor does not store its arguments, so Id and CopyId stay 0.
    /// </summary>
    class EntryKey
    {
        public long Id, CopyId;

            public EntryKey(long _id, long _copyid) { }

      /// <summary>
      /// Equals always returns true and GetHashCode always 0, so a dictionary using this comparer
      /// treats all keys as one entry.
      /// </summary>
      public class KeyComparer : System.Collections.Generic.IEqualityComparer<EntryKey>
      {
            public bool Equals(EntryKey x, EntryKey y)
            {
                return true;
            }
            public int GetHashCode(EntryKey obj)
            {
                return 0;
            }
        }
    }
}
