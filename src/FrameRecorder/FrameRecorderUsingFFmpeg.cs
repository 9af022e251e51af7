using System;
using System.Collections;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Threading;
using Cameras.Settings;
using DSErrorReporter;
using DSUtilities;
using DSUtilities.Drawing;
using DSUtilities.IO;
using Video;

namespace FrameRecorder
{
    /// <summary>
    /// Combines the sequence of frames produced by a camera into a video stream and saves it to a file using ffmpeg.
    /// </summary>
    public class FrameRecorderUsingFFmpeg
        : IFrameRecorder
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FrameRecorderUsingFFmpeg" /> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public FrameRecorderUsingFFmpeg(IRecordingSettings settings)
        {
            // Initilaize properties
            MaxFramesInQueue = 5;

            // Each event has its own lock, so subscribing to or raising one event never waits on
            // the others.
            this.m_RecordingStartedLock = new Object();
            this.m_RecordingCompletedLock = new Object();
            this.m_RecordingFailedLock = new Object();

            // Init variables
            this.Settings = settings;

            // Create the synchronized queues
            this.m_VideoSamples = Queue.Synchronized(new Queue());
            // The synchronized wrapper locks each call on its own. A Count check followed by
            // Dequeue is still two calls, and another thread can empty the queue in between.
            this.m_AudioSamples = Queue.Synchronized(new Queue());
            // Both events start unsignalled. The worker blocks until the first sample arrives or a
            // stop is requested.
            this.m_AudioSampleReceived = new AutoResetEvent(false);
            this.m_NewVideoSampleAvailable = new AutoResetEvent(false);
        }
        #endregion
        #region IFrameRecorder Members

        #region Public API

        /// <summary>
        /// Gets or sets the settings.
        /// </summary>
        /// <value>The settings.</value>
        public IRecordingSettings Settings { get; set; }

        #endregion
        #endregion
        #region IFrameRecorderProperties Members

        #region Public API

        /// <summary>
        /// Gets or sets the maximum number of frames in queue.
        /// </summary>
        public Int32 MaxFramesInQueue { get; set; }
        #endregion
        #endregion
        #region IFrameRecorderMethods Members

        /// <summary>
        /// Starts the recording.
        /// </summary>
        /// <param name="filePath">File name with path to save the recording to.</param>
        /// <param name="recordingFrameRate">The recording frame rate of the video.</param>
        public void StartRecording(String filePath, Double recordingFrameRate)
        {
            // With no initial frame, the worker waits for the first RecordFrame call before it
            // opens any file.
            StartRecording(filePath, recordingFrameRate, null);
        }
        /// <summary>
        /// Starts the recording.
        ///</summary>
        /// <param name="filePath">File name with path to save the recording to.</param>
        /// <param name="recordingFrameRate">The recording frame rate of the video.</param>
        /// <param name="initialFrame">The initial frame <see cref="Image"/> to write to the video.</param>
        public void StartRecording(String filePath, Double recordingFrameRate, Image initialFrame)
        {
            // Timestamps here and in RecordFrame use local time from DateTime.Now. Samples within
            // one recording should use the same clock.
            StartRecording(filePath, recordingFrameRate, initialFrame, DateTime.Now);
        }
        /// <summary>
        /// Starts the recording
        /// </summary>
        /// <param name="filePath">File name with path to save the recording to</param>
        /// <param name="recordingFrameRate">The recording frame rate of the video.</param>
        /// <param name="initialFrame">The intial frame <see cref="Image"/> to write to the video.</param>
        /// <param name="initialTimeStamp">The initial <see cref="DateTime"/> at which <paramref name="initialFrame" /> is produced.</param>
        public void StartRecording(String filePath, Double recordingFrameRate, Image initialFrame, DateTime initialTimeStamp)
        {
            // Both null and empty paths are rejected with ArgumentNullException.
            if (String.IsNullOrEmpty(filePath))
                throw new ArgumentNullException("filePath");
            // The rate is only stored here. When the encoder opens, it is raised to at least 1 and
            // truncated to an integer, so 0.5 becomes 1 and 29.97 becomes 29.
            m_RecordingFrameRate = recordingFrameRate;
            // Start the worker thread, that will save the image samples in the queue to the file
            m_RecorderWorkerThread = new Thread(() => this.SaveVideoSamplesToFile(filePath)) { Name = "Frame Recorder for: ", IsBackground = true, Priority = ThreadPriority.BelowNormal };
            // The flag is reset before the thread starts, so the worker never sees a stop left
            // over from an earlier recording.
            m_StopRecording = false;
            m_RecorderWorkerThread.Start();

            // Add the initial frame
            if (initialFrame != null)
            {
                // The worker disposes each frame after encoding it, so the caller's initial image
                // is deep-copied first. The image must be a Bitmap, or the cast throws.
                this.m_VideoSamples.Enqueue(new VideoSample(((Bitmap)initialFrame).CreateDeepCopy(), initialTimeStamp));
                // We added a new video sample, signal the m_NewVideoSampleAvailable event, to notify the thread that it can process the sample.
                this.m_NewVideoSampleAvailable.Set();
            }

            // Store the start time
            this.m_RecordingStartTime = DateTime.Now;

            // Notify recording started
            OnRecordingStarted(new RecordingStartedEventArgs(filePath));
        }

        /// <summary>
        /// Saves <see cref="VideoSample"/>s and <see cref="AudioSample"/>s in the queues to the file
        /// </summary>
        /// <param name="filePath">File Path</param>
        private void SaveVideoSamplesToFile(String filePath)
        {
            // Wait until the first sample arrives or stop is requested
            m_NewVideoSampleAvailable.WaitOne();

            // Force stop if required and do some cleanup
            if (m_StopRecording)
            {
                // A stop that arrives before any sample ends the worker here. No file is opened,
                // no network handler is attached, and RecordingCompleted reports a null path with
                // DateTime.MinValue times.
                ForceCleanup();
                // Notify Recording completed
                OnRecordingCompleted(new RecordingCompletedEventArgs(null, DateTime.MinValue, DateTime.MinValue));
                return;
            }

            // Save the path.
            m_RecordingFilePath = filePath;
            // This clears any network failure left from a previous recording before the handler is
            // attached.
            m_StopRecordingBecauseOfNetworkFailure = false;

            // Listen for network status changes to cancel recording
            NetworkChange.NetworkAvailabilityChanged += NetworkChange_NetworkAvailabilityChanged;

            // Continue until we are asked to stop
            while (!m_StopRecording)
            {
                // Save any video samples in queue
                if (m_VideoSamples.Count > 0)
                {
                    // Get the Current Video Sample
                    VideoSample currentVideoSample = (VideoSample)m_VideoSamples.Dequeue();

                    // Create the encoder if required
                    if (m_Encoder == null)
                        m_Encoder = new Encoder();
                    // Every dequeued sample's frame is disposed when this block ends, whether
                    // encoding succeeds or fails.
                    using (Bitmap currentFrame = (Bitmap)currentVideoSample.Frame)
                    {
                        IDirectoryValidator directoryValidator =
                            IOFactory.Instance.CreateDirectoryValidator();
                        // Open a new file for saving the video - only if not already opened
                        if (!m_VideoEncoderInitialized)
                        {
                            // Make sure the frames are positive value
                            m_RecordingFrameRate = m_RecordingFrameRate < 1 ? 1 : m_RecordingFrameRate;

                            // Use first frame to determine the resolution of the video.
                            try
                            {
                                // The first frame fixes the video resolution for the whole file.
                                // If Open returns false, an IOException is thrown so that failure
                                // takes the same reporting path as a thrown IOException.
                                InitilaizeVideoEncoder(m_Encoder, filePath, currentFrame.Size, (Int32)m_RecordingFrameRate, Encoder.VideoFormat.H264, CalculateBitRate(), Encoder.AudioFormat.Pcm, Settings.SampleRate, Settings.Channels, Settings.BitsPerSample);
                                if (!m_VideoEncoderInitialized)
                                    throw new System.IO.IOException("The video encoder could not open " + filePath);
                            }
                            catch (System.IO.IOException)
                            {
                                // The log line records whether the target directory exists, to
                                // help diagnose the failed open.
                                var directory = System.IO.Path.GetDirectoryName(filePath);
                                var message = directory == null ? "DIRECTORY IS NULL" : "exists:" +
                                                                                        System.IO.Directory.Exists(
                                                                                            directory);

                                ApplicationErrorReporter.GetInstance().WriteInLog("Frame Recorder - Try save video",
                                                                                  "Failed to save: " + filePath +
                                                                                  Environment.NewLine + message);
                                var directoryPath = System.IO.Path.GetDirectoryName(filePath);
                                var validationResult = directoryValidator.Validate(directoryPath, true, true);
                                // Determine failure reason
                                if (NativeMethods.PathIsNetworkPath(directoryPath) && validationResult.DirectoryValidationResultType == DirectoryValidationResultType.NetworkTimeout)
                                {
                                    // Notify FrameRecorder_RecordingFailed
                                    OnRecordingFailed(new RecordingFailedEventArgs(directoryPath,
                                                                                   RecordingFailureReason.
                                                                                       NetworkLocationNotAccessable));
                                    // On open failure the worker ends here. Only RecordingFailed
                                    // is raised, not RecordingCompleted.
                                    return;
                                }

                                // Notify FrameRecorder_RecordingFailed
                                OnRecordingFailed(new RecordingFailedEventArgs(directoryPath, RecordingFailureReason.Unknown));
                                return;
                            }
                            // Set the intial video timestamp
                            m_InitialVideoTimeStamp = currentVideoSample.TimeStamp;
                        }

                        // Encode the image, set audio data to null
                        try
                        {
                            // Timestamps are seconds relative to the first video frame. A frame
                            // stamped 2.5 s after the first one is encoded at 2.5.
                            if (m_VideoEncoderInitialized)
                            {
                                // Get Video Time Stamp
                                Double videoTimeStamp = (currentVideoSample.TimeStamp - m_InitialVideoTimeStamp).TotalMilliseconds / 1000.0;
                                // The network handler sets this flag. Throwing routes the loss
                                // through the catch below, which closes the file and classifies
                                // the failure.
                                if (m_StopRecordingBecauseOfNetworkFailure)
                                    throw new NetworkInformationException();
                                // Encode Video
                                m_Encoder.Encode(videoTimeStamp, currentFrame, null);

                                // Save any audio samples in queue
                                if (AudioSampleReceived())
                                {
                                    // Audio is drained only after a video frame is encoded, so
                                    // audio sits in its queue until the next frame arrives. Audio
                                    // times are also measured from the first video frame, so a
                                    // sample stamped 0.2 s before that frame is encoded at -0.2.
                                    while (m_AudioSamples.Count > 0)
                                    {
                                        //Get the Current Audio Sample
                                        AudioSample currentAudioSample = DequeueAudioSample();

                                        if (!m_InitialAudioSampleTimeStamp.HasValue)
                                            m_InitialAudioSampleTimeStamp =
                                                currentAudioSample.TimeStamp;

                                        // Get Audio Time Stamp
                                        videoTimeStamp =
                                            (currentAudioSample.TimeStamp - m_InitialVideoTimeStamp).
                                                TotalMilliseconds / 1000.0;

                                        // Encode Audio
                                        m_Encoder.Encode(videoTimeStamp, null, currentAudioSample.AudioData);

                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // The encoder is closed before the directory is probed, so the file is
                            // released however the failure is classified.
                            CloseVideoEncoder();
                            var directoryPath = System.IO.Path.GetDirectoryName(filePath);
                            var validationResult = directoryValidator.Validate(directoryPath, true,
                                                                               true);
                            // Reasons are checked in this order: a network timeout on a network
                            // path, then access denied, then a volume space error or less than 10
                            // MiB free (1024*1024*10 = 10,485,760 bytes). Anything else is
                            // Unknown.
                            var failureReason = RecordingFailureReason.Unknown;
                            if (NativeMethods.PathIsNetworkPath(directoryPath) && validationResult.DirectoryValidationResultType == DirectoryValidationResultType.NetworkTimeout)
                            {
                                failureReason =
                                    RecordingFailureReason.NetworkLocationNotAccessable;
                            }
                            else if (validationResult.DirectoryValidationResultType == DirectoryValidationResultType.AccessDenied)
                            {
                                failureReason =
                                    RecordingFailureReason.AccessDenied;
                            }
                            else if (validationResult.DirectoryValidationResultType == DirectoryValidationResultType.VolumeSpaceError || (directoryValidator.GetFreeDiskSpace(directoryPath) < 1024*1024*10.0))
                            {
                                failureReason = RecordingFailureReason.SpaceNotAvailable;
                            }
                            // Notify FrameRecorder_RecordingFailed
                            OnRecordingFailed(new RecordingFailedEventArgs(directoryPath,
                                                                           failureReason));
                            // After a failure the queues are emptied and the worker exits.
                            // RecordingCompleted is not raised.
                            ForceCleanup();
                            return;
                        }
                    }
                }
                else
                {
                    // Wait while new sample is available
                    m_NewVideoSampleAvailable.WaitOne();
                }
            }
            // On a normal stop, samples still queued are discarded rather than encoded. The
            // encoder is closed before RecordingCompleted is raised, so the file is closed by the
            // time listeners run.
            CloseVideoEncoder();
            // Do some cleanup
            ForceCleanup();
            // Notify Recording completed
            OnRecordingCompleted(new RecordingCompletedEventArgs(filePath, m_RecordingStartTime, DateTime.Now));
        }

        /// <summary>
        /// This runs on a thread owned by the network change notifier. Both flags are set only when
        /// the network goes down and the recording path is a network path. Any later availability
        /// change clears both flags again.
        /// </summary>
        private void NetworkChange_NetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            m_AudioRecordingPausedDuringNetworkFailure = m_StopRecordingBecauseOfNetworkFailure = !e.IsAvailable && IsNetworkPath(m_RecordingFilePath);
        }

        private static bool IsNetworkPath(string path)
        {
            return NativeMethods.PathIsNetworkPath(path);
        }

        /// <summary>
        /// Initilaizes the video encoder
        /// </summary>
        /// <param name="encoder">The encoder to open.</param>
        /// <param name="outputFile">The output file path</param>
        /// <param name="size">The size of the video.</param>
        /// <param name="frameRate">The frame rate of the video.</param>
        /// <param name="bitRate">The bit rate of the video.</param>
        private void InitilaizeVideoEncoder(Encoder encoder, String outputFile, Size size, Int32 frameRate,
            Encoder.VideoFormat videoFormat, Int32 bitRate, Encoder.AudioFormat audioFormat,
            Int32 audioSampleRate, Int32 audioChannels, Int32 audioBps)
        {
            // The lock is static, so opening and closing encoders is serialized across all
            // recorder instances in the process.
            lock (m_VideoEncoderLock)
            {
                // Without audio, the encoder is opened with AudioFormat.None and the audio rate,
                // channel and bit-depth arguments are ignored.
                if (Settings.IncludeAudio)
                {
                    m_VideoEncoderInitialized = encoder.Open(outputFile, videoFormat, size.Width, size.Height, frameRate, bitRate,
                                               audioFormat, audioSampleRate, audioChannels, audioBps);
                }
                else
                {
                    // Encode without audio
                    m_VideoEncoderInitialized = encoder.Open(outputFile, videoFormat, size.Width, size.Height, frameRate, bitRate,
                                               Encoder.AudioFormat.None);
                }
            }
        }

        private Int32 CalculateBitRate()
        {
            // Settings.Bitrate is multiplied by 1024, so 512 becomes 524,288.
            return Settings.Bitrate * 1024;
        }

        private AudioSample DequeueAudioSample()
        {
            return (AudioSample)m_AudioSamples.Dequeue();
        }

        private bool AudioSampleReceived()
        {
            // Audio is encoded only if samples are waiting, audio is not paused for a network
            // failure, and the settings include audio. Otherwise the samples stay queued until
            // cleanup.
            return m_AudioSamples.Count > 0 && !m_AudioRecordingPausedDuringNetworkFailure && Settings.IncludeAudio;
        }

        /// <summary>
        /// This drops every pending sample from both queues without encoding it.
        /// </summary>
        private void ForceCleanup()
        {
            CleanVideoSamples();
            CleanAudioSamples();
        }
        /// <summary>
        /// Clears the video samples.
        /// </summary>
        private void CleanVideoSamples()
        {
            // This loop is not atomic with producers. Samples enqueued while it runs may be
            // cleared or may survive.
            while (m_VideoSamples.Count > 0)
            {
                m_VideoSamples.Dequeue();
            }
        }
        /// <summary>
        /// Clears the audio samples.
        /// </summary>
        private void CleanAudioSamples()
        {
            while (m_AudioSamples.Count > 0)
            {
                m_AudioSamples.Dequeue();
            }
        }
        /// <summary>
        /// Current recording
        /// </summary>
        /// <param name="frame">Image frame</param>
        public void RecordFrame(Image frame)
        {
            RecordFrame(frame, DateTime.Now);
        }

        /// <summary>
        /// Current recording
        /// </summary>
        /// <param name="frame">Image frame</param>
        /// <param name="timeStamp"><see cref="DateTime"/> at which <paramref name="frame"/> is produced.</param>
        public void RecordFrame(Image frame, DateTime timeStamp)
        {
            if (frame == null)
                throw new ArgumentNullException("frame");
            RecordFrame(new VideoSample(frame, timeStamp));
        }

        /// <summary>
        /// Currents the recording.
        /// </summary>
        /// <param name="videoSample">The <see cref="VideoSample"/> to record.</param>
        /// <remarks>Sample can be recorded when recording has started or hasn't stopped.</remarks>
        public void RecordFrame(IVideoSample videoSample)
        {
            // Stop saving samples if stop was called
            if (m_StopRecording)
                return;

            // When the queue is full, the oldest frame is dropped to make room. A slow encoder
            // therefore loses frames instead of growing the queue; with a limit of 5, the sixth
            // pending frame evicts the first. InvalidOperationException is ignored because the
            // worker can empty the queue between the Count check and the Dequeue.
            try
            {
                // Check if max size of the queue is reached
                RemoveItemsIfMaximumCapacityOfQueueReached();
            }
            catch (InvalidOperationException) { }

            // Enqueue the video sample.
            this.m_VideoSamples.Enqueue(videoSample);

            // We added a new video sample, signal the AutoResetEvent, to notify the thread that it can process the sample
            if (!m_StopRecording)
                this.m_NewVideoSampleAvailable.Set();
        }

        /// <summary>
        /// Only one item is removed per call. This keeps the count at or below MaxFramesInQueue
        /// only while each call adds a single sample.
        /// </summary>
        private void RemoveItemsIfMaximumCapacityOfQueueReached()
        {
            // Check if queue is full
            if (m_VideoSamples.Count >= MaxFramesInQueue)
                m_VideoSamples.Dequeue();
        }

        /// <summary>
        /// Records the audio.
        /// </summary>
        /// <param name="audioSample">The audio sample.</param>
        public void RecordAudio(AudioSample audioSample)
        {
            // Skip recording if we cannot save the file on network because of disconnection.
            if (m_AudioRecordingPausedDuringNetworkFailure)
                return;

            // Make sure the audio_sample is not null
            if (audioSample == null)
                throw new ArgumentNullException("audioSample");
            // The audio queue has no size limit. It is emptied only by the worker or by cleanup.
            this.m_AudioSamples.Enqueue(audioSample);
            // We added a new audio sample, signal the AutoResetEvent, to notify the thread that it can process the sample
            if(!m_AudioRecordingPausedDuringNetworkFailure)
                this.m_AudioSampleReceived.Set();
        }

        /// <summary>
        /// Stops the recording.
        /// </summary>
        public void StopRecording()
        {
            // Mark for stop
            m_StopRecording = true;
            // Setting the event wakes the worker whether it is in its first wait or its idle wait,
            // so it can see the stop flag and leave its loop.
            NetworkChange.NetworkAvailabilityChanged -= NetworkChange_NetworkAvailabilityChanged;
            // Singla the thread that stop has benn requested
            this.m_NewVideoSampleAvailable.Set();
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Cleanup runs once here, so the finalizer is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes object using IDisposable pattern.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        /// <remarks>Inheritors must extend this methods.</remarks>
        protected virtual void Dispose(bool disposing)
        {
            // A call from the finalizer does nothing, because the managed objects this would touch
            // may already have been finalized.
            if (m_Disposed || !disposing)
                return;

            // Indicate that the instance has been disposed.
            m_Disposed = true;
            // Make sure recording is stopped
            m_StopRecording = true;
            // Close thread handles
            ReleaseThreadEvents();
            // Make sure recording has been stopped
            ForceCleanup();
            // Make sure worker thread is stopped
            if (m_RecorderWorkerThread != null && m_RecorderWorkerThread.IsAlive)
                m_RecorderWorkerThread.Join();
            // Close unmanaged resources. Flush the buffers and close the file if is not already closed
            ReleaseEncoderResource();
        }

        /// <summary>
        /// The event is set before it is closed, so a worker blocked on it is released rather than
        /// left waiting.
        /// </summary>
        private void ReleaseThreadEvents()
        {
            // Make sure no one is waiting for new frames
            // We added a new video sample, signal the m_NewVideoSampleAvailable event, so that the thread that it can be destroyed
            if (this.m_NewVideoSampleAvailable != null)
            {
                this.m_NewVideoSampleAvailable.Set();
                this.m_NewVideoSampleAvailable.Close();
                this.m_NewVideoSampleAvailable = null;
            }
        }

        /// <summary>
        /// The encoder is closed before it is disposed, so the file is flushed and closed before
        /// its resources are freed.
        /// </summary>
        private void ReleaseEncoderResource()
        {
            if (m_Encoder == null)
                return;
            CloseVideoEncoder();
            m_Encoder.Dispose();
            // Save resources
            m_VideoEncoderInitialized = false;
            m_Encoder = null;
        }

        /// <summary>
        /// Both an absent encoder and one never opened are no-ops here, so this method can be
        /// called more than once.
        /// </summary>
        private void CloseVideoEncoder()
        {
            if (m_Encoder == null)
                return;
            if(!m_VideoEncoderInitialized)
                return;
            // The flag is cleared before the lock is taken, so a second concurrent call returns
            // early instead of closing the encoder twice.
            m_VideoEncoderInitialized = false;

            lock (m_VideoEncoderLock)
            {
                m_Encoder.Close();
            }
        }

        /// <summary>
        /// Finalizes this instance.
        /// </summary>
        ~FrameRecorderUsingFFmpeg()
        {
            // Do not re-create Dispose clean-up code here. 
            // Calling Dispose(false) is optimal in terms of 
            // readability and maintainability. 
            Dispose(false);
        }

        #endregion
        #region Recording events
        /// <summary>
        /// Occurs when [recording started].
        /// </summary>
        public event EventHandler<RecordingStartedEventArgs>
            RecordingStarted
        {
            // Raising the event also takes this lock, so a subscribe or unsubscribe from another
            // thread waits until running handlers return.
            add
            {
                lock (m_RecordingStartedLock)
                {
                    m_RecordingStarted += value;
                }
            }
            remove
            {
                lock (m_RecordingStartedLock)
                {
                    m_RecordingStarted -= value;
                }
            }
        }

        /// <summary>
        /// Occurs when [recording completed].
        /// </summary>
        public event EventHandler<RecordingCompletedEventArgs>
            RecordingCompleted
        {
            add
            {
                lock (m_RecordingCompletedLock)
                {
                    m_RecordingCompleted += value;
                }
            }
            remove
            {
                lock (m_RecordingCompletedLock)
                {
                    m_RecordingCompleted -= value;
                }
            }
        }

        /// <summary>
        /// Occurs when [recording failed].
        /// </summary>
        public event EventHandler<RecordingFailedEventArgs> RecordingFailed
        {
            add
            {
                lock (m_RecordingFailedLock)
                {
                    m_RecordingFailed += value;
                }
            }
            remove
            {
                lock (m_RecordingFailedLock)
                {
                    m_RecordingFailed -= value;
                }
            }
        }

        #endregion
        #region Events Raisers

        /// <summary>
        /// RecordingStarted is raised on the thread that calls StartRecording. RecordingCompleted
        /// and RecordingFailed are raised on the worker thread.
        /// </summary>
        private void OnRecordingStarted(RecordingStartedEventArgs args)
        {
            lock (m_RecordingStartedLock)
            {
                if (m_RecordingStarted != null)
                    m_RecordingStarted(this, args);
            }
        }

        private void OnRecordingCompleted(RecordingCompletedEventArgs args)
        {
            lock (m_RecordingCompletedLock)
            {
                if (m_RecordingCompleted != null)
                    m_RecordingCompleted(this, args);
            }
        }

        private void OnRecordingFailed(RecordingFailedEventArgs args)
        {
            lock (m_RecordingFailedLock)
            {
                if (m_RecordingFailed != null)
                    m_RecordingFailed(this, args);
            }
        }

        #endregion
        #region Locks

        private readonly Object m_RecordingStartedLock;
        private readonly Object m_RecordingCompletedLock;
        private readonly Object m_RecordingFailedLock;
        /// <summary>
        /// This lock is static and shared by every instance, unlike the per-instance event locks
        /// above.
        /// </summary>
        private static readonly Object m_VideoEncoderLock = new Object();
        #endregion

        #region Fields

        /// <summary>
        /// The encoder.
        /// </summary>
        private Encoder m_Encoder;

        /// <summary>
        /// A queue to store <see cref="VideoSample"/>s
        /// </summary>
        private readonly Queue m_VideoSamples;

        /// <summary>
        /// A queue to store frames <see cref="AudioSample"/>s
        /// </summary>
        private readonly Queue m_AudioSamples;

        /// <summary>
        /// A signal event to notify the worker thread that a new audio sample is available
        /// </summary>
        private readonly AutoResetEvent m_AudioSampleReceived;

        /// <summary>
        /// A signal event to notify the worker thread that a new video sample is available
        /// </summary>
        private AutoResetEvent m_NewVideoSampleAvailable;

        /// <summary>
        /// The m_ RecordingFrameRate
        /// </summary>
        private Double m_RecordingFrameRate;

        /// <summary>
        /// True to force stop recording
        /// </summary>
        private volatile Boolean m_StopRecording;

        /// <summary>
        /// Whether the video encoder has been opened.
        /// </summary>
        private Boolean m_VideoEncoderInitialized;

        /// <summary>
        /// The m_ initial time stamp
        /// </summary>
        private DateTime m_InitialVideoTimeStamp;

        /// <summary>
        /// The recorder thread for the recorder
        /// </summary>
        private Thread m_RecorderWorkerThread;

        /// <summary>
        /// Whether the object is disposed
        /// </summary>
        private volatile Boolean m_Disposed;

        /// <summary>
        /// The m_ recording start time
        /// </summary>
        private DateTime m_RecordingStartTime;

        /// <summary>
        /// The m_ recording file path
        /// </summary>
        private String m_RecordingFilePath;

        /// <summary>
        /// The m_ initial audio sample time stamp
        /// </summary>
        private DateTime? m_InitialAudioSampleTimeStamp;

        /// <summary>
        /// Flag for pausing audio recording during a network connection failure.
        /// </summary>
        private Boolean m_AudioRecordingPausedDuringNetworkFailure;

        private EventHandler<RecordingStartedEventArgs> m_RecordingStarted;

        private EventHandler<RecordingCompletedEventArgs> m_RecordingCompleted;

        private EventHandler<RecordingFailedEventArgs> m_RecordingFailed;

        /// <summary>
        /// Flag for network, set to true when the network becomes unavailable while the recording path is a network path;
        /// the recording then fails.
        /// </summary>
        private bool m_StopRecordingBecauseOfNetworkFailure;

		#endregion
    }

}
