namespace RecorderBase
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Globalization;
    using System.Resources;
    using System.Threading;
    using FrameRecorder;
    using StateChangingEvents;

    /// <summary>
    /// An abstract base class for all recorder states
    /// </summary>
    internal abstract class FrameRecorderBase : IFrameRecorderMethods
    {
        /// <summary>
        /// The underlying <see cref="IFrameRecorder"/> implementation
        /// </summary>
        protected IFrameRecorder recorder;
        
        /// <summary>
        /// Called when a state change occurs
        /// </summary>
        private EventHandler<StateChangingEventArgs> stateChanging;
        /// <summary>
        /// Gets the current state type
        /// </summary>
        public abstract RecorderState GetCurrentState();
        /// <summary>
        /// Adds a handler that is called when the recorder state changes.
        /// </summary>
        public void AddStateChangingHandler(EventHandler<StateChangingEventArgs> value)
		{
			// Lock-free add: combine onto a snapshot and publish only if the field still holds
			// that snapshot; otherwise retry with the value another thread stored, so no
			// concurrent add or remove is lost.
			EventHandler<StateChangingEventArgs> currentHandler = this.stateChanging;
			EventHandler<StateChangingEventArgs> expectedHandler;
			do
			{
				expectedHandler = currentHandler;
				EventHandler<StateChangingEventArgs> combinedHandler = (EventHandler<StateChangingEventArgs>)Delegate.Combine(expectedHandler, value);
				// CompareExchange returns the value it found; if that equals the snapshot, the
				// swap happened and the loop ends.
				currentHandler = Interlocked.CompareExchange<EventHandler<StateChangingEventArgs>>(ref this.stateChanging, combinedHandler, expectedHandler);
			}
			while (currentHandler != expectedHandler);
		}
        /// <summary>
        /// Removes a handler that is called when the recorder state changes.
        /// </summary>
        public void RemoveStateChangingHandler(EventHandler<StateChangingEventArgs> value)
		{
			EventHandler<StateChangingEventArgs> currentHandler = this.stateChanging;
			EventHandler<StateChangingEventArgs> expectedHandler;
			do
			{
				expectedHandler = currentHandler;
				// Delegate.Remove returns the snapshot unchanged when value is not registered, so
				// removing an unknown handler is a no-op; removing the last one leaves null.
				EventHandler<StateChangingEventArgs> remainingHandler = (EventHandler<StateChangingEventArgs>)Delegate.Remove(expectedHandler, value);
				currentHandler = Interlocked.CompareExchange<EventHandler<StateChangingEventArgs>>(ref this.stateChanging, remainingHandler, expectedHandler);
			}
			while (currentHandler != expectedHandler);
		}

        /// <inheritdoc />
        public virtual void StartRecording(string outputFileName, double frameRate) 
        {
            // This is the default for every operation: a state accepts only what its subclass
            // overrides, and any other call throws.
            throw new InvalidOperationException(GetExceptionMessage());
        }

        /// <inheritdoc />
        public virtual void StartRecording(string outputFileName, double frameRate, Image initialFrame) 
        {
            throw new InvalidOperationException(GetExceptionMessage());
        }

        /// <inheritdoc />
        public virtual void StartRecording(string outputFileName, double frameRate, Image initialFrame, DateTime initialTimeStamp) 
        {
            throw new InvalidOperationException(GetExceptionMessage());
        }

        /// <inheritdoc />
        public virtual void RecordFrame(Image frame) 
        {
            throw new InvalidOperationException(GetExceptionMessage());
        }

        /// <inheritdoc />
        public virtual void RecordFrame(Image frame, DateTime timeStamp) 
        {
            throw new InvalidOperationException(GetExceptionMessage());
        }

        /// <inheritdoc />
        public virtual void RecordFrame(IVideoSample videoSample) 
        {
            throw new InvalidOperationException(GetExceptionMessage());
        }
        
        /// <inheritdoc />
        public virtual void RecordAudio(AudioSample audioSample)
        {
            throw new InvalidOperationException(GetExceptionMessage());
        }

        /// <inheritdoc />
        public virtual void StopRecording() 
        {
            throw new InvalidOperationException(GetExceptionMessage());
        }

        /// <summary>
        /// Called when the underlying recorder has started recording
        /// </summary>
        public virtual void OnRecordingStarted() 
        {
            throw new InvalidOperationException(GetExceptionMessage());
        }

        /// <summary>
        /// Releases the underlying recorder
        /// </summary>
        public virtual void ReleaseRecorder() 
        {
            throw new InvalidOperationException(GetExceptionMessage());
        }

        /// <inheritdoc />
        public virtual void Dispose() 
        {
            throw new InvalidOperationException(GetExceptionMessage());
        }

        /// <summary>
        /// Notify the registered handlers of a state change
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">Arguments for the event</param>
        protected void RaiseStateChanging(object sender, StateChangingEventArgs e) 
        {
            // Handlers run synchronously on the calling thread, so they see the change before the
            // subclass goes on to call the underlying recorder.
            if(this.stateChanging != null) 
                this.stateChanging(sender, e);
        }

        /// <summary>
        /// Gets a message for the <see cref="InvalidOperationException"/>
        /// </summary>
        /// <returns>The formatted exception message.</returns>
        private string GetExceptionMessage() 
        {
            // Frame 1 is the method that called this one, so the message names the rejected
            // operation, such as StopRecording, together with the runtime state type from GetType.
            return String.Format(CultureInfo.CurrentCulture, Errors.OperationOnlyAllowedInSpecificState, new StackTrace().GetFrame(1).GetMethod().Name, GetType());
        }
    }
}
