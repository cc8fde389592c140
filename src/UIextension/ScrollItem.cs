using UnityEngine;

namespace UIextension
{
    /// <summary>
    /// One row of a ScrollView. Subclasses (RecordItem) also serve as plain data objects made with
    /// new, which have no GameObject; only rows made by the ScrollView have one.
    /// </summary>
    public class ScrollItem : MonoBehaviour
    {
    }
}
