/*
 * A minimal id-and-name record for a scroll list item.
 */
using UnityEngine;

namespace UIextension
{
    public struct DefaultScrollItemData
    {
        public int id;
        public string name;
    }
}
