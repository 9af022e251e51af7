/*
 * Drives the recorder into three failures: an unreachable network share, a file the encoder can't
 * open, and an output that stops taking writes. Each case waits for RecordingFailed, checks the
 * reason and directory it reports, and confirms RecordingCompleted never follows; the network case
 * also checks the error log and that recording works again afterwards.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace FrameRecorder.Tests
{
    public class RecordingFailureTests
    {
        [Fact]
        public void AnUnreachableNetworkShareFailsWithNetworkLocationNotAccessable()
        {
            var factory = new Factory();
            var log = new StringWriter();
            var error = Console.Error;
            // The error reporter writes its log to standard error, so capturing it lets the test
            // check the failure message.
            Console.SetError(log);
            using (var recorder = factory.CreateStatefullFrameRecorder(factory.CreateFrameRecorder(new TestSettings())))
            {
                var failed = new TaskCompletionSource<RecordingFailedEventArgs>();
                var completed = false;
                recorder.RecordingFailed += (sender, e) => failed.TrySetResult(e);
                recorder.RecordingCompleted += (sender, e) => completed = true;

                // A /net/ path counts as a network path, so the directory validator reports its
                // missing directory as a network timeout rather than not found.
                recorder.StartRecording("/net/nohost/share/out.mp4", Recording.FrameRate, Recording.Frame(0));

                var failedInTime = failed.Task.Wait(10000);
                // Restored before any assert, so a failing assert doesn't leave standard error
                // captured.
                Console.SetError(error);
                Assert.True(failedInTime);
                Assert.Equal(RecordingFailureReason.NetworkLocationNotAccessable, failed.Task.Result.Reason);
                Assert.Equal("/net/nohost/share", failed.Task.Result.DirectoryPath);
                Assert.Contains("Failed to save: /net/nohost/share/out.mp4", log.ToString());
                // The wrapper goes back to Idle once the wrapped recorder fails.
                Assert.Equal(RecorderState.Idle, recorder.State);
                Assert.False(completed);

                // A normal recording afterwards shows the failure left the recorder usable.
                var file = Recording.Record(recorder, Recording.NewFile(), 3).RecordingFileName;
                Assert.NotNull(Recording.Stream(file, "video"));
            }
        }

        /// <summary>
        /// First case: a directory that doesn't exist and isn't a network path. Second: the
        /// directory exists, but 161 is odd, which Encoder.Open refuses.
        /// </summary>
        [Theory]
        [InlineData(false, 160)]
        [InlineData(true, 161)]
        public void AFileTheEncoderCannotOpenFails(Boolean directoryExists, Int32 width)
        {
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            if (directoryExists)
                Directory.CreateDirectory(directory);
            using (var recorder = new Factory().CreateFrameRecorder(new TestSettings()))
            {
                var failed = new TaskCompletionSource<RecordingFailedEventArgs>();
                var completed = false;
                recorder.RecordingFailed += (sender, e) => failed.TrySetResult(e);
                recorder.RecordingCompleted += (sender, e) => completed = true;

                recorder.StartRecording(Path.Combine(directory, "out.mp4"), Recording.FrameRate, new Bitmap(width, 120));

                Assert.True(failed.Task.Wait(10000));
                Assert.Equal(RecordingFailureReason.Unknown, failed.Task.Result.Reason);
                Assert.Equal(directory, failed.Task.Result.DirectoryPath);
                recorder.StopRecording();
                // Gives a late RecordingCompleted time to arrive before asserting it never came.
                Thread.Sleep(200);
                Assert.False(completed);
            }
        }

        [Fact]
        public void EncodingThatCanNoLongerBeWrittenFails()
        {
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(directory);
            var file = Path.Combine(directory, "out.mp4");
            // Writes to /dev/full fail for lack of space, so opening the output succeeds but the
            // encoded data can't be written; DirectoryPath is still the link's directory.
            Process.Start("ln", "-s /dev/full " + file).WaitForExit();
            using (var recorder = new Factory().CreateFrameRecorder(new TestSettings()))
            {
                var failed = new TaskCompletionSource<RecordingFailedEventArgs>();
                var completed = false;
                recorder.RecordingFailed += (sender, e) => failed.TrySetResult(e);
                recorder.RecordingCompleted += (sender, e) => completed = true;

                recorder.StartRecording(file, Recording.FrameRate, Recording.Frame(0));
                // Feeds at most 49 frames, 100 ms apart, stopping as soon as the failure is
                // reported.
                for (var i = 1; i < 50 && !failed.Task.Wait(100); i++)
                    recorder.RecordFrame(Recording.Frame(i));

                Assert.True(failed.Task.IsCompleted);
                Assert.Equal(RecordingFailureReason.Unknown, failed.Task.Result.Reason);
                Assert.Equal(directory, failed.Task.Result.DirectoryPath);
                recorder.StopRecording();
                Thread.Sleep(200);
                Assert.False(completed);
            }
        }
    }
}
