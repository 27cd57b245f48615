// Stand-in for the Unity engine: the art assets (textures, materials, shaders); blank, nothing is drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] internal int mWidth;
        [SerializeField] internal int mHeight;

        public int width
        {
            get { return mWidth; }
        }

        public int height
        {
            get { return mHeight; }
        }
    }

    /// <summary>Keeps its pixels in memory; the screen it reads from is blank (black).</summary>
    public class Texture2D : Texture
    {
        [SerializeField] private Color[] mPixels = new Color[0];

        private Texture2D()
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            mWidth = width;
            mHeight = height;
            mPixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < mWidth && y < mHeight) mPixels[y * mWidth + x] = color;
        }

        public Color[] GetPixels()
        {
            return (Color[])mPixels.Clone();
        }

        /// <summary>Copies the screen area into the texture at (destX, destY): nothing is drawn, so it reads black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
            }
        }

        public void Apply()
        {
        }

        public void Apply(bool updateMipmaps)
        {
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        ARGB32 = 5
    }

    public class Material : Object
    {
        private readonly System.Collections.Generic.Dictionary<string, Texture> mTextures = new System.Collections.Generic.Dictionary<string, Texture>();

        private readonly Shader mShader;

        public Material(Shader shader)
        {
            mShader = shader;
        }

        public void SetTexture(string name, Texture value)
        {
            mTextures[name] = value;
        }
    }

    public class Shader : Object
    {
        /// <summary>A blank shader of that name.</summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }
}
