/*
 * Starts a recording to a file at a given frame rate, optionally with a first frame and its
 * timestamp, then takes frames or audio samples and stops.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace FrameRecorder
{
    public interface IFrameRecorderMethods
    {
        void StartRecording(string filePath, double recordingFrameRate);
        void StartRecording(string filePath, double recordingFrameRate, Image initialFrame);
        void StartRecording(string filePath, double recordingFrameRate, Image initialFrame, DateTime initialTimeStamp);
        void RecordFrame(Image frame);
        void RecordFrame(Image frame, DateTime timeStamp);
        void RecordFrame(IVideoSample videoSample);
        void RecordAudio(AudioSample audioSample);
        void StopRecording();
    }
}
