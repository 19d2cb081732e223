// Stand-in for the Spine runtime (Spine.AtlasRegion, Spine.AtlasPage, Spine.TextureWrap): the
// texture region an attachment draws and the page (texture/material) it lies on.
namespace Spine
{
    public enum TextureWrap
    {
        ClampToEdge,
    }

    public class AtlasPage
    {
        public string name;
        public int width, height;
        public TextureWrap uWrap, vWrap;
        public object rendererObject;
    }

    public class AtlasRegion
    {
        public AtlasPage page;
        public int width, height;
        public int originalWidth, originalHeight;
        public bool rotate;
    }
}
