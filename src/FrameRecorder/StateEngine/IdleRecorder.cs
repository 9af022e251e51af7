namespace IdleRecorders
{
    using System;
    using System.Drawing;
    using FrameRecorder;
    using RecorderBase;
    using StartingRecorders;
    using StateChangingEvents;

    /// <summary>
    /// The recorder state class for the <see cref="RecorderState.Idle"/> state
    /// </summary>
    internal sealed class IdleRecorder : FrameRecorderBase 
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="IdleRecorder"/> class.
        /// </summary>
        /// <param name="recorder">The underlying <see cref="IFrameRecorder"/> implementation.</param>
        public IdleRecorder(IFrameRecorder recorder) 
        {
            this.recorder = recorder;
        }
       
        /// <inheritdoc />
        public override RecorderState GetCurrentState() 
        {
            return RecorderState.Idle;
        }

        /// <inheritdoc />
        public override void StartRecording(string outputFileName, double frameRate) 
        {
            // This overload passes a null initial frame, so it goes through the same state change
            // as the three-argument overload.
            StartRecording(outputFileName, frameRate, null);
        }

        /// <inheritdoc />
        public override void StartRecording(string outputFileName, double frameRate, Image initialFrame) 
        {
            // Starting is announced before the underlying recorder starts, so calls made while it
            // starts are handled by StartingRecorder, not by this state.
            RaiseStateChanging(this, new StateChangingEventArgs(new StartingRecorder(this.recorder)));
            
            this.recorder.StartRecording(outputFileName, frameRate, initialFrame);
        }

        /// <inheritdoc />
        public override void StartRecording(string outputFileName, double frameRate, Image initialFrame, DateTime initialTimeStamp) 
        {
            // The same order applies here: announce the state change, then start.
            RaiseStateChanging(this, new StateChangingEventArgs(new StartingRecorder(this.recorder)));

            this.recorder.StartRecording(outputFileName, frameRate, initialFrame, initialTimeStamp);
        }
        
        /// <inheritdoc />
        public override void Dispose() 
        {
            // Dispose of the underlying recorder
            this.recorder.Dispose();
        }
    }
}
