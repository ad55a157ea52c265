/*
 * Records a three-frame animated GIF by holding F5, then decodes the file to check its frame
 * count, size, frame timing and pixels. HOME is pointed at a temporary folder with a Desktop
 * subfolder so the output lands there, and it is restored afterwards.
 */
using System;
using System.IO;
using Sdcb.SimdCodecs.Abstractions;
using Sdcb.SimdCodecs.Gif;
using UnityEngine;
using Xunit;

public class CaptureTests : SceneTest
{
    [Fact]
    public void F5RecordsTheFramesIntoAGifOnTheDesktop()
    {
        string home = Environment.GetEnvironmentVariable("HOME");
        string testHome = Directory.CreateTempSubdirectory().FullName;
        Directory.CreateDirectory(Path.Combine(testHome, "Desktop"));
        Environment.SetEnvironmentVariable("HOME", testHome);
        try
        {
            var saver = Add<AnimatedScreenshotSaverComponent>("Capture");
            saver.cameras = new[] { MainCamera() };
            saver.framesPerSecond = 10;
            saver.numFrames = 3;
            Input.keysHeld.Add(KeyCode.F5);
            Frames(1);
            Assert.True(saver.capturing);
            // Each 0.1 s frame matches 10 frames per second and adds one captured frame.
            Frames(1, 0.1f);
            Assert.Equal(1, saver.currentNumFrames);
            Input.keysHeld.Clear();
            // A 0.02 s frame is shorter than the capture interval and adds nothing. Pressing F5
            // again while capturing continues the same recording rather than starting over.
            Frames(1, 0.02f);
            Input.keysHeld.Add(KeyCode.F5);
            Frames(1, 0.1f);
            Assert.Equal(2, saver.currentNumFrames);
            Frames(1, 0.1f);
            // Capturing ends by itself once numFrames, 3, is reached.
            Assert.False(saver.capturing);

            byte[] gif = File.ReadAllBytes(Path.Combine(testHome, "Desktop", "output1.gif"));
            GifInfo info = GifDecoder.ReadInfo(gif);
            Assert.Equal((3, 320, 240), (info.FrameCount, info.Width, info.Height));
            Assert.True(GifImageDecoder.TryOpenFrames(gif, out IImageFrameReader reader));
            Assert.True(reader.TryGetFrameInfo(2, out ImageFrameInfo frame));
            Assert.Equal(TimeSpan.FromMilliseconds(100), frame.Duration);
            var rgba = new byte[320 * 240 * 4];
            for (int i = 0; i < 3; i++)
            {
                Assert.True(reader.TryDecodeFrameInto(i, rgba, 0, PixelFormat.Rgba32, DecodeOptions.Default, default));
                for (int p = 0; p < rgba.Length; p += 4)
                {
                    // Every pixel must be opaque and within 1 of (48, 77, 120) in each channel.
                    Assert.True(Math.Abs(rgba[p] - 48) <= 1 && Math.Abs(rgba[p + 1] - 77) <= 1 && Math.Abs(rgba[p + 2] - 120) <= 1 && rgba[p + 3] == 255, "pixel " + p / 4);
                }
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("HOME", home);
        }
    }
}
