/*
 * Implements the Recording state: frame and audio calls pass straight to the wrapped
 * IFrameRecorder, while stopping and disposing first raise a state-changing notification naming
 * the next state object, then forward the call. Operations not overridden here, such as
 * StartRecording, fall back to the base class and throw InvalidOperationException.
 */
namespace RecordingRecorders
{
    using System;
    using System.Drawing;
    using DisposingRecorders;
    using FrameRecorder;
    using RecorderBase;
    using StateChangingEvents;
    using StoppingRecorders;

    /// <summary>
    /// The recorder state class for the <see cref="RecorderState.Recording"/> state
    /// </summary>
    internal sealed class RecordingRecorder : FrameRecorderBase
    {
        /// <summary>
        /// Initialises a new instance of the <see cref="RecordingRecorder"/> class.
        /// </summary>
        /// <param name="recorder">The underlying <see cref="IFrameRecorder"/> implementation.</param>
        public RecordingRecorder(IFrameRecorder recorder) 
        {
            this.recorder = recorder;
        }

        /// <inheritdoc />
        public override RecorderState GetCurrentState() 
        {
            return RecorderState.Recording;
        }

        /// <inheritdoc />
        public override void StopRecording() 
        {
            // Handlers are told about the Stopping state before the wrapped recorder begins
            // stopping.
            RaiseStateChanging(this, new StateChangingEventArgs(new StoppingRecorder(this.recorder)));

            this.recorder.StopRecording();
        }

        /// <inheritdoc />
        public override void Dispose() 
        {
            // Same order as stopping: handlers learn of the Disposing state first, then the
            // wrapped recorder is disposed.
            RaiseStateChanging(this, new StateChangingEventArgs(new DisposingRecorder(this.recorder)));

            this.recorder.Dispose();
        }

        /// <inheritdoc />
        public override void RecordFrame(Image frame) 
        {
            // The Idle, Starting and Disposing states leave the frame and audio methods to the
            // base class, which throws.
            this.recorder.RecordFrame(frame);
        }

        /// <inheritdoc />
        public override void RecordFrame(Image frame , DateTime timeStamp) 
        {
            this.recorder.RecordFrame(frame, timeStamp);
        }

        /// <inheritdoc />
        public override void RecordFrame(IVideoSample videoSample) 
        {
            this.recorder.RecordFrame(videoSample);
        }
        
        /// <inheritdoc />
        public override void RecordAudio(AudioSample audioSample)
        {
            this.recorder.RecordAudio(audioSample);
        }
    }
}
