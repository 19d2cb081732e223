// Stand-in for the Spine runtime (Spine.SkeletonJson): reads a placeholder skeleton file.
//
// Format (plain JSON, Assets/Resources/<SkeletonDataAsset.skeletonJSON>.json):
// {
//   "slots": [ { "name": "N_eyebrow", "attachment": "N_eyebrow0" }, { "name": "N_shy" } ],
//       draw order; "attachment" names the slot's setup attachment in the default skin
//       (omitted or null: the slot starts empty)
//   "skins": { "default": { "N_eyebrow": { "N_eyebrow0": { "width": 10, "height": 10 } } } },
//       skin -> slot -> attachment name -> region attachment; every geometry key is optional:
//       "x", "y", "rotation" (default 0), "scaleX", "scaleY" (default 1), "width", "height"
//       (default 0), "path" (default: the attachment name)
//   "animations": { "daiji": 1, "kaichang": 0.5 }
//       animation name -> duration in seconds
// }
// A skin entry for a slot that "slots" does not list is an error, as in Spine.
using System.IO;
using System.Text.Json;

namespace Spine
{
    internal static class SkeletonJson
    {
        internal static SkeletonData ReadSkeletonData(string path)
        {
            var data = new SkeletonData();
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
            {
                JsonElement root = doc.RootElement;
                JsonElement e;
                if (root.TryGetProperty("slots", out e))
                {
                    foreach (JsonElement s in e.EnumerateArray())
                    {
                        JsonElement a;
                        string attachment = s.TryGetProperty("attachment", out a) && a.ValueKind == JsonValueKind.String ? a.GetString() : null;
                        data.slots.Add(new SlotData(s.GetProperty("name").GetString(), attachment));
                    }
                }
                if (root.TryGetProperty("skins", out e))
                {
                    foreach (JsonProperty skinEntry in e.EnumerateObject())
                    {
                        var skin = new Skin(skinEntry.Name);
                        foreach (JsonProperty slotEntry in skinEntry.Value.EnumerateObject())
                        {
                            int slotIndex = data.FindSlotIndex(slotEntry.Name);
                            if (slotIndex == -1) throw new System.Exception("Slot not found: " + slotEntry.Name);
                            foreach (JsonProperty att in slotEntry.Value.EnumerateObject())
                                skin.AddAttachment(slotIndex, att.Name, ReadRegion(att.Name, att.Value));
                        }
                        data.skins.Add(skin);
                        if (skin.Name == "default") data.defaultSkin = skin;
                    }
                }
                if (root.TryGetProperty("animations", out e))
                {
                    foreach (JsonProperty anim in e.EnumerateObject())
                        data.animations.Add(new Animation(anim.Name, anim.Value.GetSingle()));
                }
            }
            return data;
        }

        static RegionAttachment ReadRegion(string name, JsonElement map)
        {
            var region = new RegionAttachment(name);
            region.Path = GetString(map, "path", name);
            region.X = GetFloat(map, "x", 0);
            region.Y = GetFloat(map, "y", 0);
            region.Rotation = GetFloat(map, "rotation", 0);
            region.ScaleX = GetFloat(map, "scaleX", 1);
            region.ScaleY = GetFloat(map, "scaleY", 1);
            region.Width = GetFloat(map, "width", 0);
            region.Height = GetFloat(map, "height", 0);
            region.UpdateOffset();
            return region;
        }

        static float GetFloat(JsonElement map, string key, float defaultValue)
        {
            JsonElement v;
            return map.TryGetProperty(key, out v) ? v.GetSingle() : defaultValue;
        }

        static string GetString(JsonElement map, string key, string defaultValue)
        {
            JsonElement v;
            return map.TryGetProperty(key, out v) ? v.GetString() : defaultValue;
        }
    }
}
