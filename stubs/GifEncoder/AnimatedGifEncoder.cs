// Stand-in for the GifEncoder library's AnimatedGifEncoder (a GIF writer): it collects frames and
// hands the encoding to the Sdcb.SimdCodecs.Gif package.
using System;
using System.Collections.Generic;
using System.IO;
using Sdcb.SimdCodecs.Gif;
using UnityEngine;

namespace GifEncoder
{
    public class AnimatedGifEncoder
    {
        private readonly string _path;
        private readonly List<GifAnimationFrame> _frames = new List<GifAnimationFrame>();
        private int _delay;
        private int _width;
        private int _height;

        public AnimatedGifEncoder(string path)
        {
            _path = path;
        }

        /// <summary>How long each frame shows, in milliseconds.</summary>
        public void SetDelay(int milliseconds) => _delay = milliseconds;

        /// <summary>
        /// Texture rows run bottom-up, GIF rows top-down. The frame is written opaque, from the
        /// pixels' colours.
        /// </summary>
        public void AddFrame(Texture2D frame)
        {
            _width = frame.width;
            _height = frame.height;
            Color[] pixels = frame.GetPixels();
            var rgba = new byte[_width * _height * 4];
            for (int y = 0; y < _height; y++)
            {
                for (int x = 0; x < _width; x++)
                {
                    Color c = pixels[(_height - 1 - y) * _width + x];
                    int i = (y * _width + x) * 4;
                    rgba[i] = ToByte(c.r);
                    rgba[i + 1] = ToByte(c.g);
                    rgba[i + 2] = ToByte(c.b);
                    rgba[i + 3] = 255;
                }
            }
            _frames.Add(new GifAnimationFrame(rgba, TimeSpan.FromMilliseconds(_delay)));
        }

        /// <summary>Writes the frames added as a looping animated GIF.</summary>
        public void Finish()
        {
            byte[] gif = global::Sdcb.SimdCodecs.Gif.GifEncoder.EncodeAnimation(_frames, _width, _height, 4, new GifEncodeOptions { LoopCount = 0 });
            File.WriteAllBytes(_path, gif);
        }

        private static byte ToByte(float v) => (byte)Math.Round(Mathf.Clamp01(v) * 255f);
    }
}
