namespace StartingRecorders
{
    using DisposingRecorders;
    using FrameRecorder;
    using RecorderBase;
    using RecordingRecorders;
    using StateChangingEvents;
    using StoppingRecorders;

    /// <summary>
    /// The implementation of the <see cref="RecorderState.Starting"/> state
    /// </summary>
    internal sealed class StartingRecorder : FrameRecorderBase 
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="StartingRecorder"/> class.
        /// </summary>
        /// <param name="recorder">The underlying <see cref="IFrameRecorder"/> implementation.</param>
        public StartingRecorder(IFrameRecorder recorder) 
        {
            this.recorder = recorder;
        }

        /// <inheritdoc />
        public override RecorderState GetCurrentState() 
        {
            return RecorderState.Starting;
        }

        /// <inheritdoc />
        public override void StopRecording() 
        {
            // A stop may come before the start completes; Stopping is announced before the
            // underlying recorder is asked to stop.
            RaiseStateChanging(this, new StateChangingEventArgs(new StoppingRecorder(this.recorder)));

            this.recorder.StopRecording();
        }
        
        /// <inheritdoc />
        public override void OnRecordingStarted() 
        {
            // Only the state changes here; nothing is forwarded to the underlying recorder, which
            // has already begun recording.
            RaiseStateChanging(this, new StateChangingEventArgs(new RecordingRecorder(this.recorder)));
        }

        /// <inheritdoc />
        public override void Dispose() 
        {
            // Disposing is announced first, so any call other than ReleaseRecorder throws while
            // the underlying recorder is being stopped.
            RaiseStateChanging(this, new StateChangingEventArgs(new DisposingRecorder(this.recorder)));

            this.recorder.StopRecording();
        }
    }
}
