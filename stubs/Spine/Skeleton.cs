// Stand-in for Spine's Skeleton, Skin, Slot and Attachment (the real package is not available here).
using System.Collections.Generic;

namespace Spine
{
    public class Skin
    {
        public Skin(string name) { Name = name; }
        public string Name { get; }
    }

    public class Attachment
    {
        public Attachment(string name) { Name = name; }
        public string Name { get; }
    }

    public class SlotData
    {
        public SlotData(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>A view of one slot of the skeleton; its attachment lives in Skeleton.Attachments.</summary>
    public class Slot
    {
        internal Slot(Skeleton skeleton, string name) { Skeleton = skeleton; Data = new SlotData(name); }
        public Skeleton Skeleton { get; }
        public SlotData Data { get; }
        public Attachment Attachment
        {
            get => Skeleton.Attachments.TryGetValue(Data.Name, out var n) ? new Attachment(n) : null;
            set => Skeleton.SetAttachment(Data.Name, value?.Name);
        }
    }

    /// <summary>Keeps the skin name and, per slot name, the name of the attachment (atlas region) shown there.</summary>
    public class Skeleton
    {
        /// <summary>Slot name → attachment name, e.g. "head_hair" → "head_hair_017". Survives SetSkin.</summary>
        public readonly Dictionary<string, string> Attachments = new Dictionary<string, string>();
        /// <summary>Null while the default skin is in use.</summary>
        public Skin Skin { get; set; }
        public void SetSkin(string skinName) => Skin = string.IsNullOrEmpty(skinName) ? null : new Skin(skinName);
        public void SetSkin(Skin newSkin) => Skin = newSkin;
        public Slot FindSlot(string slotName) => slotName == null ? null : new Slot(this, slotName);
        /// <summary>Shows attachment (region) `attachmentName` in slot `slotName`; null clears the slot.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            if (attachmentName == null) Attachments.Remove(slotName); else Attachments[slotName] = attachmentName;
        }
        public Attachment GetAttachment(string slotName, string attachmentName) => attachmentName == null ? null : new Attachment(attachmentName);
        public void SetSlotsToSetupPose() { }
    }
}
