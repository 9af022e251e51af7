/*
 * Records three seconds of generated video, optionally with a tone, through a stateful recorder
 * wrapped around a plain frame recorder. Main subscribes to the recorder's events, starts it with
 * frame 0, and then feeds frames and audio chunks paced at ten per second. A ManualResetEvent
 * shared with the completion and failure handlers lets either event cut the loop short. It also
 * makes Main wait for the final event before the recorder is disposed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using Cameras.Settings;
using FrameRecorder;

namespace Example
{
    /// <summary>
    /// The camera application's recording settings.
    /// </summary>
    internal sealed class RecordingSettings : IRecordingSettings
    {
        public Int32 Bitrate { get { return 1000; } }
        public Int32 SampleRate { get { return 44100; } }
        public Int32 Channels { get { return 1; } }
        /// <summary>
        /// Tone writes samples that match these values: one channel, two bytes per sample.
        /// </summary>
        public Int32 BitsPerSample { get { return 16; } }
        public Boolean IncludeAudio { get; set; }
    }

    /// <summary>
    /// Records three seconds of a moving ball, and with --audio a 440 Hz tone, to the file named on the command line.
    /// </summary>
    internal static class Program
    {
        private const Int32 FrameRate = 10;

        private static Int32 Main(String[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: Example.exe <output.mp4> [--audio]");
                return 2;
            }
            var settings = new RecordingSettings { IncludeAudio = args.Contains("--audio") };
            var factory = new Factory();
            var ended = new ManualResetEvent(false);
            using (var recorder = factory.CreateStatefullFrameRecorder(factory.CreateFrameRecorder(settings)))
            {
                Console.WriteLine("State: {0}", recorder.State);
                recorder.StateChanged += (sender, e) => Console.WriteLine("StateChanged: {0}", e.State);
                recorder.RecordingStarted += (sender, e) => Console.WriteLine("RecordingStarted: {0}", e.FilePath);
                recorder.RecordingCompleted += (sender, e) =>
                {
                    Console.WriteLine("RecordingCompleted: {0}, {1:HH:mm:ss.fff} to {2:HH:mm:ss.fff}", e.RecordingFileName, e.StartTime, e.EndTime);
                    ended.Set();
                };
                recorder.RecordingFailed += (sender, e) =>
                {
                    Console.WriteLine("RecordingFailed: {0}, {1}", e.Reason, e.DirectoryPath);
                    ended.Set();
                };

                var start = DateTime.Now;
                using (var initialFrame = DrawFrame(0))
                    recorder.StartRecording(args[0], FrameRate, initialFrame, start);
                for (var i = 1; i <= 3 * FrameRate; i++)
                {
                    // Paced as a camera delivers them, until the recording fails; the sound card hands over the tone of the last frame's interval.
                    var due = start.AddSeconds((Double)i / FrameRate);
                    // Waits until this frame's due time, or not at all if already late, and
                    // returns true early if the recording ended. For example, i = 5 is due 0.5 s
                    // after start.
                    if (ended.WaitOne(TimeSpan.FromTicks(Math.Max(0, (due - DateTime.Now).Ticks))))
                        break;
                    if (settings.IncludeAudio)
                        recorder.RecordAudio(Tone(i - 1, settings.SampleRate / FrameRate, start.AddSeconds((i - 1.0) / FrameRate)));
                    // Frame 0 went to StartRecording, so frames 1 to 29 follow, and the last pass
                    // delivers only audio.
                    if (i < 3 * FrameRate)
                        recorder.RecordFrame(DrawFrame(i), DateTime.Now);
                }
                // Stops only if still recording. After a failure or completion the state differs
                // and the handler has already set the event.
                if (recorder.State == RecorderState.Recording)
                    recorder.StopRecording();
                // Blocks until RecordingCompleted or RecordingFailed fires, so disposal waits for
                // the recorder's outcome.
                ended.WaitOne();
            }
            return 0;
        }

        private static Bitmap DrawFrame(Int32 index)
        {
            var frame = new Bitmap(320, 240);
            using (var graphics = Graphics.FromImage(frame))
            {
                graphics.Clear(Color.Navy);
                // The ball moves 10 px per frame, so frame 29 is drawn at x = 290.
                graphics.FillEllipse(Brushes.Orange, 10 * index, 100, 40, 40);
            }
            return frame;
        }

        private static AudioSample Tone(Int32 chunk, Int32 samples, DateTime timeStamp)
        {
            var buffer = new Byte[samples * 2];
            for (var i = 0; i < samples; i++)
            {
                // Uses the absolute sample index across chunks, so the sine stays continuous
                // between chunks. The amplitude is 8000.
                var value = (Int16)(8000 * Math.Sin(2 * Math.PI * 440 * (chunk * samples + i) / 44100.0));
                // Little-endian order: low byte first, then high byte.
                buffer[2 * i] = (Byte)value;
                buffer[2 * i + 1] = (Byte)(value >> 8);
            }
            return new AudioSample(buffer, timeStamp, buffer.Length);
        }
    }
}
