// Stand-in for the Spine runtime (Spine.Skin): attachments keyed by slot index and name.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Skin
    {
        private readonly Dictionary<(int, string), Attachment> m_attachments = new Dictionary<(int, string), Attachment>();

        public string Name { get; private set; }

        internal Skin(string name)
        {
            if (name == null) throw new ArgumentNullException("name", "name cannot be null.");
            Name = name;
        }

        // Adds the attachment, replacing any attachment already held under this slot and name.
        public void AddAttachment(int slotIndex, string name, Attachment attachment)
        {
            if (slotIndex < 0) throw new ArgumentException("slotIndex must be >= 0.", "slotIndex");
            if (attachment == null) throw new ArgumentNullException("attachment", "attachment cannot be null.");
            m_attachments[(slotIndex, name)] = attachment;
        }

        internal Attachment GetAttachment(int slotIndex, string name)
        {
            Attachment attachment;
            m_attachments.TryGetValue((slotIndex, name), out attachment);
            return attachment;
        }
    }
}
