using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace Keys
{
    /// <summary>
    /// The key of a stored transaction: its Id and CopyId.
    /// </summary>
    class EntryKey
    {
        public long Id, CopyId;

            public EntryKey(long _id, long _copyid) { Id = _id; CopyId = _copyid; }

      /// <summary>
      /// Two keys are one entry when both their Id and their CopyId are equal.
      /// </summary>
      public class KeyComparer : System.Collections.Generic.IEqualityComparer<EntryKey>
      {
            public bool Equals(EntryKey x, EntryKey y)
            {
                return x.Id == y.Id && x.CopyId == y.CopyId;
            }
            public int GetHashCode(EntryKey obj)
            {
                return (obj.Id * 31 + obj.CopyId).GetHashCode();
            }
        }
    }
}
