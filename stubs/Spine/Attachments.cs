// Stand-in for the Spine runtime (Spine.Attachment, Spine.RegionAttachment): a named attachment
// and a textured quad with its placement in the slot's bone space. Nothing is drawn; the values
// are kept for the code that copies them.
using System;

namespace Spine
{
    public abstract class Attachment
    {
        public string Name { get; private set; }

        protected Attachment(string name)
        {
            if (name == null) throw new ArgumentNullException("name", "name cannot be null");
            Name = name;
        }
    }

    public class RegionAttachment : Attachment
    {
        internal float x, rotation, scaleX = 1, scaleY = 1, width, height;
        public float y;
        // Quad corners (x, y pairs: bottom-left, top-left, top-right, bottom-right) in bone space.
        public float[] offset = new float[8];
        // Texture coordinates of the same corners.
        internal float[] uvs = new float[8];

        public float X { get { return x; } set { x = value; } }
        public float Y { get { return y; } set { y = value; } }
        public float Rotation { get { return rotation; } set { rotation = value; } }
        public float ScaleX { get { return scaleX; } set { scaleX = value; } }
        public float ScaleY { get { return scaleY; } set { scaleY = value; } }
        public float Width { get { return width; } set { width = value; } }
        public float Height { get { return height; } set { height = value; } }
        public string Path { get; set; }
        public object RendererObject { get; set; }

        public RegionAttachment(string name) : base(name)
        {
        }

        // Places the quad: width x height, scaled, rotated (degrees) and moved by (x, y).
        internal void UpdateOffset()
        {
            float halfW = width * scaleX / 2, halfH = height * scaleY / 2;
            double r = rotation * Math.PI / 180;
            float cos = (float)Math.Cos(r), sin = (float)Math.Sin(r);
            float[] localX = { -halfW, -halfW, halfW, halfW };
            float[] localY = { -halfH, halfH, halfH, -halfH };
            for (int i = 0; i < 4; i++)
            {
                offset[i * 2] = localX[i] * cos - localY[i] * sin + x;
                offset[i * 2 + 1] = localX[i] * sin + localY[i] * cos + y;
            }
        }

        // (u, v) and (u2, v2) are opposite corners of the region in the texture; a rotated region
        // is stored turned 90 degrees, so its corners shift by one.
        public void SetUVs(float u, float v, float u2, float v2, bool rotate)
        {
            float[] cornersU = { u, u, u2, u2 };
            float[] cornersV = { v2, v, v, v2 };
            int shift = rotate ? 1 : 0;
            for (int i = 0; i < 4; i++)
            {
                uvs[i * 2] = cornersU[(i + shift) % 4];
                uvs[i * 2 + 1] = cornersV[(i + shift) % 4];
            }
        }
    }
}
