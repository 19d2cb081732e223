// Stand-in for the Spine runtime (Spine.Skeleton, Spine.Slot): one instance of a SkeletonData with
// the attachment each slot currently shows. The placeholder skeletons have no bones or
// constraints, so only slot attachments make up the pose.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        public SkeletonData data;
        internal List<Slot> slots = new List<Slot>();

        internal Skeleton(SkeletonData data)
        {
            if (data == null) throw new ArgumentNullException("data", "data cannot be null.");
            this.data = data;
            foreach (SlotData slotData in data.slots)
                slots.Add(new Slot(slotData));
            SetSlotsToSetupPose();
        }

        public int FindSlotIndex(string slotName)
        {
            return data.FindSlotIndex(slotName);
        }

        // Looks the attachment up in the default skin; null when the slot or the name is unknown.
        public Attachment GetAttachment(string slotName, string attachmentName)
        {
            return GetAttachment(data.FindSlotIndex(slotName), attachmentName);
        }

        internal Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            if (slotIndex < 0 || data.defaultSkin == null) return null;
            return data.defaultSkin.GetAttachment(slotIndex, attachmentName);
        }

        // A null attachment name empties the slot; an unknown slot or attachment throws.
        public void SetAttachment(string slotName, string attachmentName)
        {
            int slotIndex = FindSlotIndex(slotName);
            if (slotIndex == -1) throw new Exception("Slot not found: " + slotName);
            Attachment attachment = null;
            if (attachmentName != null)
            {
                attachment = GetAttachment(slotIndex, attachmentName);
                if (attachment == null) throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
            }
            slots[slotIndex].Attachment = attachment;
        }

        // Orders bones and constraints for updating; the placeholder skeletons have neither.
        public void UpdateCache()
        {
        }

        public void SetToSetupPose()
        {
            SetBonesToSetupPose();
            SetSlotsToSetupPose();
        }

        // Resets bone transforms; the placeholder skeletons have no bones.
        public void SetBonesToSetupPose()
        {
        }

        internal void SetSlotsToSetupPose()
        {
            for (int i = 0; i < slots.Count; i++)
            {
                string setup = slots[i].data.attachmentName;
                slots[i].Attachment = setup == null ? null : GetAttachment(i, setup);
            }
        }
    }

    internal class Slot
    {
        internal SlotData data;
        internal Attachment Attachment;

        internal Slot(SlotData data)
        {
            this.data = data;
        }
    }
}
