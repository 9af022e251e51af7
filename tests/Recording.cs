/*
 * Holds fixed test settings, a unique temporary file per run, frames with a moving square, and a
 * driver that feeds frames in real time at 10 per second and waits for completion. ffprobe reads
 * each written file back so the tests can check codec, size and duration. The tests cover a normal
 * recording, argument checks, and a stop before any frame.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Cameras.Settings;
using FrameRecorder;
using Xunit;

namespace FrameRecorder.Tests
{
    internal sealed class TestSettings : IRecordingSettings
    {
        /// <summary>
        /// Per the settings interface these are kbit/s, Hz, channels and bits per sample;
        /// IncludeAudio is settable and defaults to false, so tests that don't set it record video
        /// only.
        /// </summary>
        public Int32 Bitrate { get { return 500; } }
        public Int32 SampleRate { get { return 22050; } }
        public Int32 Channels { get { return 2; } }
        public Int32 BitsPerSample { get { return 16; } }
        public Boolean IncludeAudio { get; set; }
    }

    /// <summary>
    /// Records as a camera does, and reads the file back with ffprobe.
    /// </summary>
    internal static class Recording
    {
        public const Int32 FrameRate = 10;

        public static String NewFile()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mp4");
        }

        /// <summary>
        /// 160×120 keeps both sizes even, as the encoder requires, and the 20×20 white square moves
        /// 10 px per index so consecutive frames differ.
        /// </summary>
        public static Bitmap Frame(Int32 index)
        {
            var frame = new Bitmap(160, 120);
            using (var graphics = Graphics.FromImage(frame))
                graphics.FillRectangle(Brushes.White, 10 * index, 40, 20, 20);
            return frame;
        }

        /// <summary>
        /// Records <paramref name="frames"/> frames at <see cref="FrameRate"/> as they come, calling <paramref name="beforeFrame"/> before each frame after the first, then stops.
        /// </summary>
        public static RecordingCompletedEventArgs Record(IFrameRecorder recorder, String file, Int32 frames, Action<Int32, DateTime> beforeFrame = null)
        {
            var completed = new TaskCompletionSource<RecordingCompletedEventArgs>();
            // TrySetResult rather than SetResult, so a second completion event doesn't throw;
            // subscribing before StartRecording means an early completion isn't missed.
            EventHandler<RecordingCompletedEventArgs> handler = (sender, e) => completed.TrySetResult(e);
            recorder.RecordingCompleted += handler;
            var start = DateTime.Now;
            // The first frame carries the start time and each later one is stamped with
            // DateTime.Now after a 100 ms sleep, so the video lasts about frames × 0.1 s.
            recorder.StartRecording(file, FrameRate, Frame(0), start);
            for (var i = 1; i < frames; i++)
            {
                Thread.Sleep(1000 / FrameRate);
                beforeFrame?.Invoke(i, start);
                recorder.RecordFrame(new VideoSample(Frame(i), DateTime.Now));
            }
            // A last interval so the final frame gets its own duration before the stop.
            Thread.Sleep(1000 / FrameRate);
            recorder.StopRecording();
            Assert.True(completed.Task.Wait(30000), "RecordingCompleted");
            // Later recordings on the same recorder no longer reach this completion source.
            recorder.RecordingCompleted -= handler;
            return completed.Task.Result;
        }

        /// <summary>
        /// Gets ffprobe's line for the file's stream of <paramref name="codecType"/>, or null.
        /// </summary>
        public static String Stream(String file, String codecType)
        {
            // compact=p=0 prints one line per stream, its fields written as key=value and joined
            // by '|'.
            var ffprobe = Process.Start(new ProcessStartInfo("ffprobe", "-v error -show_entries stream=codec_type,codec_name,width,height,sample_rate,channels,duration -of compact=p=0 \"" + file + "\"")
            {
                RedirectStandardOutput = true,
                UseShellExecute = false
            });
            var lines = ffprobe.StandardOutput.ReadToEnd().Split('\n');
            ffprobe.WaitForExit();
            // Array.Find gives null when the file has no stream of that type, which the audio test
            // uses to assert the track is absent.
            return Array.Find(lines, line => line.Contains("codec_type=" + codecType));
        }

        public static Double Duration(String stream)
        {
            // Parses from after "duration=" (9 characters) to the end of the line, so duration
            // must be the line's last field.
            return Double.Parse(stream.Substring(stream.IndexOf("duration=") + 9), System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class RecordingTests
    {
        [Fact]
        public void RecordsTheFramesAsAnH264VideoLastingAsLongAsTheyCame()
        {
            var factory = new Factory();
            using (var recorder = factory.CreateFrameRecorder(new TestSettings()))
            {
                var file = Recording.NewFile();
                var completed = Recording.Record(recorder, file, 10);

                Assert.Equal(file, completed.RecordingFileName);
                Assert.True(completed.EndTime > completed.StartTime);
                var video = Recording.Stream(file, "video");
                Assert.Contains("codec_name=h264", video);
                Assert.Contains("width=160|height=120", video);
                // Ten frames 0.1 s apart fill ten slots at 10 fps, about 1.0 s; the range allows
                // for sleep jitter.
                Assert.InRange(Recording.Duration(video), 0.8, 1.3);
            }
        }

        [Fact]
        public void RejectsAnEmptyPathAndNullSamples()
        {
            using (var recorder = new Factory().CreateFrameRecorder(new TestSettings()))
            {
                Assert.Throws<ArgumentNullException>(() => recorder.StartRecording("", Recording.FrameRate));
                // The cast picks the Image overload; a bare null would be ambiguous with the
                // IVideoSample overload.
                Assert.Throws<ArgumentNullException>(() => recorder.RecordFrame((Image)null));
                Assert.Throws<ArgumentNullException>(() => recorder.RecordAudio(null));
            }
        }

        [Fact]
        public void AStopBeforeAnyFrameCompletesWithNoFile()
        {
            using (var recorder = new Factory().CreateFrameRecorder(new TestSettings()))
            {
                var completed = new TaskCompletionSource<RecordingCompletedEventArgs>();
                recorder.RecordingCompleted += (sender, e) => completed.TrySetResult(e);
                var file = Recording.NewFile();
                recorder.StartRecording(file, Recording.FrameRate);
                recorder.StopRecording();

                Assert.True(completed.Task.Wait(10000));
                // A recording stopped before any frame still completes, but with a null file name
                // and nothing on disk.
                Assert.Null(completed.Task.Result.RecordingFileName);
                Assert.False(File.Exists(file));
            }
        }
    }
}
