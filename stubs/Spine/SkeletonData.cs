// Stand-in for the Spine runtime (Spine.SkeletonData, Spine.SlotData): the setup data read from a
// placeholder skeleton file: slots with their setup attachments, skins and animations.
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        internal List<SlotData> slots = new List<SlotData>();
        internal List<Skin> skins = new List<Skin>();
        internal Skin defaultSkin;
        internal List<Animation> animations = new List<Animation>();

        public Skin FindSkin(string skinName)
        {
            // A null name gives null here, as no skin is named null; Spine's FindSkin throws
            // ArgumentNullException instead.
            foreach (Skin skin in skins)
                if (skin.Name == skinName) return skin;
            return null;
        }

        internal int FindSlotIndex(string slotName)
        {
            for (int i = 0; i < slots.Count; i++)
                if (slots[i].name == slotName) return i;
            return -1;
        }

        internal Animation FindAnimation(string animationName)
        {
            foreach (Animation animation in animations)
                if (animation.Name == animationName) return animation;
            return null;
        }
    }

    internal class SlotData
    {
        internal string name;
        internal string attachmentName;

        internal SlotData(string name, string attachmentName)
        {
            this.name = name;
            this.attachmentName = attachmentName;
        }
    }
}
