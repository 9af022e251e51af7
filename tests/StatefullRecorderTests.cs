using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace FrameRecorder.Tests
{
    public class StatefullRecorderTests
    {
        [Fact]
        public void FollowsTheRecordingCycleTwice()
        {
            var factory = new Factory();
            using (var recorder = factory.CreateStatefullFrameRecorder(factory.CreateFrameRecorder(new TestSettings())))
            {
                // The starting state is recorded by hand because StateChanged reports only
                // changes, so the leading Idle would otherwise be missing.
                var states = new List<RecorderState> { recorder.State };
                var statesAtCompletion = new List<RecorderState>();
                recorder.StateChanged += (sender, e) => states.Add(e.State);
                recorder.RecordingCompleted += (sender, e) => statesAtCompletion.Add(recorder.State);

                var first = Recording.Record(recorder, Recording.NewFile(), 3);
                var second = Recording.Record(recorder, Recording.NewFile(), 3);

                Assert.Equal("Idle,Starting,Recording,Stopping,Idle,Starting,Recording,Stopping,Idle", String.Join(",", states));
                // RecordingCompleted is raised only after the recorder is back in Idle, for both
                // cycles.
                Assert.Equal("Idle,Idle", String.Join(",", statesAtCompletion));
                Assert.NotNull(Recording.Stream(first.RecordingFileName, "video"));
                Assert.NotNull(Recording.Stream(second.RecordingFileName, "video"));
            }
        }

        [Fact]
        public void RefusesWhatTheStateDoesNotAllow()
        {
            var factory = new Factory();
            using (var recorder = factory.CreateStatefullFrameRecorder(factory.CreateFrameRecorder(new TestSettings())))
            {
                var error = Assert.Throws<InvalidOperationException>(() => recorder.RecordFrame(Recording.Frame(0)));
                // The message names the state's type, so this exact text depends on that type's
                // name.
                Assert.Equal("The operation 'RecordFrame' is not allowed in the current recorder state 'IdleRecorders.IdleRecorder'.", error.Message);
                Assert.Throws<InvalidOperationException>(() => recorder.StopRecording());

                // The callback runs while frames are being recorded, so StartRecording is tried in
                // the Recording state, and its error is checked afterwards.
                Recording.Record(recorder, Recording.NewFile(), 2, (i, start) =>
                    error = Assert.Throws<InvalidOperationException>(() => recorder.StartRecording(Recording.NewFile(), Recording.FrameRate)));
                Assert.Contains("'StartRecording'", error.Message);
                Assert.Contains("RecordingRecorder", error.Message);
            }
        }

        [Fact]
        public void DisposeWhileRecordingGoesThroughDisposingAndCompletesTheFile()
        {
            var factory = new Factory();
            // There is no using block, because Dispose is called mid-recording and is itself under
            // test.
            var recorder = factory.CreateStatefullFrameRecorder(factory.CreateFrameRecorder(new TestSettings()));
            var states = new List<RecorderState>();
            RecordingCompletedEventArgs completed = null;
            recorder.StateChanged += (sender, e) => states.Add(e.State);
            recorder.RecordingCompleted += (sender, e) => completed = e;
            var file = Recording.NewFile();

            recorder.StartRecording(file, Recording.FrameRate, Recording.Frame(0), DateTime.Now);
            recorder.RecordFrame(Recording.Frame(1), DateTime.Now.AddSeconds(0.5));
            System.Threading.Thread.Sleep(500);
            recorder.Dispose();

            // Disposing while recording replaces Stopping, and no Idle follows it.
            Assert.Equal("Starting,Recording,Disposing", String.Join(",", states));
            Assert.Equal(file, completed.RecordingFileName);
            Assert.Contains("codec_name=h264", Recording.Stream(file, "video"));
        }
    }
}
