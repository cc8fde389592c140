// Stand-in for Spine's Skeleton and Skin (the real package is not available here).
using System.Collections.Generic;

namespace Spine
{
    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>Keeps the skin name and, per slot name, the name of the attachment (atlas region) shown there.</summary>
    public class Skeleton
    {
        /// <summary>Slot name → attachment name, e.g. "head_hair" → "head_hair_017". Survives SetSkin.</summary>
        public readonly Dictionary<string, string> Attachments = new Dictionary<string, string>();
        /// <summary>Null while the default skin is in use.</summary>
        public Skin Skin { get; private set; }
        public void SetSkin(string skinName) => Skin = string.IsNullOrEmpty(skinName) ? null : new Skin(skinName);
        /// <summary>Shows attachment (region) `attachmentName` in slot `slotName`; null clears the slot.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            if (attachmentName == null) Attachments.Remove(slotName); else Attachments[slotName] = attachmentName;
        }
    }
}
