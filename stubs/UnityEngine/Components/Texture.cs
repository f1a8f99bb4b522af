// Stand-in for the Unity engine (UnityEngine.Texture, Texture2D): nothing is drawn; a texture keeps its size, and
// LoadImage reads the size from the PNG or JPEG data it is given.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal Texture()
        {
        }

        public int width { get; protected set; }

        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        internal Texture2D()
        {
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Takes the size of a PNG or JPEG image; false (and the texture unchanged) for other data.</summary>
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!PngSize(data, out w, out h) && !JpegSize(data, out w, out h))
            {
                return false;
            }
            width = w;
            height = h;
            return true;
        }

        // PNG: the signature, then the IHDR chunk with width and height (big-endian).
        private static bool PngSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24 || d[0] != 0x89 || d[1] != 'P' || d[2] != 'N' || d[3] != 'G')
            {
                return false;
            }
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }

        // JPEG: the segments up to a start-of-frame marker, which holds height and width.
        private static bool JpegSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8)
            {
                return false;
            }
            var i = 2;
            while (i + 9 < d.Length && d[i] == 0xFF)
            {
                var marker = d[i + 1];
                var len = (d[i + 2] << 8) | d[i + 3];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                {
                    h = (d[i + 5] << 8) | d[i + 6];
                    w = (d[i + 7] << 8) | d[i + 8];
                    return true;
                }
                i += 2 + len;
            }
            return false;
        }
    }
}
