/*
 * Records ten frames with a silent PCM chunk before each later frame, then uses ffprobe to check
 * that the file has an audio stream only when the settings include audio.
 */
using System;
using Xunit;

namespace FrameRecorder.Tests
{
    public class AudioTests
    {
        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void RecordsTheAudioTrackOnlyWhenIncluded(Boolean includeAudio)
        {
            var settings = new TestSettings { IncludeAudio = includeAudio };
            // One frame interval of 16-bit audio: 22050 / 10 = 2205 samples × 2 channels × 2 bytes
            // = 8820 bytes.
            var chunkBytes = settings.SampleRate / Recording.FrameRate * settings.Channels * 2;
            using (var recorder = new Factory().CreateFrameRecorder(settings))
            {
                // A sound card's chunk for each frame interval, stamped with the time it began.
                var file = Recording.Record(recorder, Recording.NewFile(), 10, (i, start) =>
                    recorder.RecordAudio(new AudioSample(new Byte[chunkBytes], start.AddSeconds((i - 1.0) / Recording.FrameRate), chunkBytes))).RecordingFileName;

                var audio = Recording.Stream(file, "audio");
                Assert.NotNull(Recording.Stream(file, "video"));
                if (!includeAudio)
                {
                    Assert.Null(audio);
                    return;
                }
                Assert.Contains("sample_rate=22050|channels=2", audio);
                // Nine 0.1 s chunks stamped 0.0 to 0.8 s end the audio track at about 0.9 s.
                Assert.InRange(Recording.Duration(audio), 0.85, 0.95);
            }
        }
    }
}
