namespace FrameRecorder
{
    using System;
    using System.Drawing;
    using Cameras.Settings;
    using IdleRecorders;
    using RecorderBase;
    using StateChangingEvents;

    /// <summary>
    /// An <see cref="IStatefullFrameRecorder"/> that runs the recorder state engine over the recorder it wraps
    /// </summary>
    internal sealed class StatefullFrameRecorder : IStatefullFrameRecorder
    {
        /// <summary>
        /// The wrapped <see cref="IFrameRecorder"/> implementation
        /// </summary>
        private readonly IFrameRecorder recorder;

        /// <summary>
        /// The current recorder state
        /// </summary>
        private FrameRecorderBase state;

        /// <summary>
        /// Initialises a new instance of the <see cref="StatefullFrameRecorder"/> class in the <see cref="RecorderState.Idle"/> state.
        /// </summary>
        /// <param name="recorder">The <see cref="IFrameRecorder"/> to wrap.</param>
        public StatefullFrameRecorder(IFrameRecorder recorder)
        {
            // The recorder's events are hooked only after the first state exists, because their
            // handlers read this.state.
            this.recorder = recorder;
            this.state = new IdleRecorder(recorder);
            this.state.AddStateChangingHandler(this.OnStateChanging);
            recorder.RecordingStarted += this.OnRecordingStarted;
            recorder.RecordingCompleted += this.OnRecordingEnded;
            // A failed recording ends the same way as a completed one: back to Idle, or release
            // while disposing.
            recorder.RecordingFailed += this.OnRecordingEnded;
        }

        /// <inheritdoc />
        public event EventHandler<StateChangedEventArgs> StateChanged;

        /// <inheritdoc />
        public event EventHandler<RecordingStartedEventArgs> RecordingStarted
        {
            // These subscriptions go straight to the wrapped recorder and are not filtered by the
            // state, so they fire whatever the current state is.
            add { this.recorder.RecordingStarted += value; }
            remove { this.recorder.RecordingStarted -= value; }
        }

        /// <inheritdoc />
        public event EventHandler<RecordingCompletedEventArgs> RecordingCompleted
        {
            add { this.recorder.RecordingCompleted += value; }
            remove { this.recorder.RecordingCompleted -= value; }
        }

        /// <inheritdoc />
        public event EventHandler<RecordingFailedEventArgs> RecordingFailed
        {
            add { this.recorder.RecordingFailed += value; }
            remove { this.recorder.RecordingFailed -= value; }
        }

        /// <inheritdoc />
        public RecorderState State
        {
            get { return this.state.GetCurrentState(); }
        }

        /// <inheritdoc />
        public IRecordingSettings Settings
        {
            get { return this.recorder.Settings; }
            set { this.recorder.Settings = value; }
        }

        /// <inheritdoc />
        public int MaxFramesInQueue
        {
            get { return this.recorder.MaxFramesInQueue; }
            set { this.recorder.MaxFramesInQueue = value; }
        }

        /// <inheritdoc />
        public void StartRecording(string filePath, double recordingFrameRate)
        {
            // Every call is handed to the current state, which decides what it means there; a
            // state asks for its successor through the StateChanging handler.
            this.state.StartRecording(filePath, recordingFrameRate);
        }

        /// <inheritdoc />
        public void StartRecording(string filePath, double recordingFrameRate, Image initialFrame)
        {
            this.state.StartRecording(filePath, recordingFrameRate, initialFrame);
        }

        /// <inheritdoc />
        public void StartRecording(string filePath, double recordingFrameRate, Image initialFrame, DateTime initialTimeStamp)
        {
            this.state.StartRecording(filePath, recordingFrameRate, initialFrame, initialTimeStamp);
        }

        /// <inheritdoc />
        public void RecordFrame(Image frame)
        {
            this.state.RecordFrame(frame);
        }

        /// <inheritdoc />
        public void RecordFrame(Image frame, DateTime timeStamp)
        {
            this.state.RecordFrame(frame, timeStamp);
        }

        /// <inheritdoc />
        public void RecordFrame(IVideoSample videoSample)
        {
            this.state.RecordFrame(videoSample);
        }

        /// <inheritdoc />
        public void RecordAudio(AudioSample audioSample)
        {
            this.state.RecordAudio(audioSample);
        }

        /// <inheritdoc />
        public void StopRecording()
        {
            this.state.StopRecording();
        }

        /// <inheritdoc />
        public void Dispose()
        {
            // The recorder's events stay hooked after this call, so a recording that ends while
            // Disposing still releases the wrapped recorder through OnRecordingEnded.
            this.state.Dispose();
        }

        /// <summary>
        /// Moves to the state that the current state hands on
        /// </summary>
        private void OnStateChanging(object sender, StateChangingEventArgs e)
        {
            this.ChangeState(e.GetRecorder());
        }

        /// <summary>
        /// Tells the current state that the wrapped recorder has started recording, unless the recording has already failed
        /// </summary>
        private void OnRecordingStarted(object sender, RecordingStartedEventArgs e)
        {
            // A start reported after the state has left Starting, for example after a failure
            // returned it to Idle, is ignored.
            if (this.state.GetCurrentState() == RecorderState.Starting)
                this.state.OnRecordingStarted();
        }

        /// <summary>
        /// Goes back to <see cref="RecorderState.Idle"/> when the recording has completed or failed, or releases the wrapped recorder while disposing
        /// </summary>
        private void OnRecordingEnded(object sender, EventArgs e)
        {
            // Every ending outside disposal gets a fresh IdleRecorder, so the same wrapper can
            // start a new recording.
            if (this.state.GetCurrentState() == RecorderState.Disposing)
                this.state.ReleaseRecorder();
            else
                this.ChangeState(new IdleRecorder(this.recorder));
        }

        /// <summary>
        /// Makes <paramref name="newState"/> the current state and raises <see cref="StateChanged"/>
        /// </summary>
        /// <param name="newState">The state that becomes active.</param>
        private void ChangeState(FrameRecorderBase newState)
        {
            // The handler moves to the new state so only the current state can request a change.
            this.state.RemoveStateChangingHandler(this.OnStateChanging);
            this.state = newState;
            this.state.AddStateChangingHandler(this.OnStateChanging);
            // Raised after the swap so handlers reading State see the new state; the local copy
            // keeps an unsubscribe between check and call from calling null.
            var handler = this.StateChanged;
            if (handler != null)
                handler(this, new StateChangedEventArgs(newState.GetCurrentState()));
        }
    }
}
