// Stand-in for Video.Encoder (the maker's video encoding library, which no registry serves). It hands the work to the
// ffmpeg program: the frames go to its standard input as raw pixels and come out as H.264; PCM audio is gathered in a
// temporary file and muxed into the output by a second ffmpeg run on Close.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace Video
{
    /// <summary>
    /// Encodes frames and PCM audio into a video file.
    /// </summary>
    public sealed class Encoder : IDisposable
    {
        /// <summary>The video formats.</summary>
        public enum VideoFormat
        {
            /// <summary>H.264.</summary>
            H264
        }

        /// <summary>The audio formats of the input.</summary>
        public enum AudioFormat
        {
            /// <summary>No audio track.</summary>
            None,
            /// <summary>Raw PCM samples.</summary>
            Pcm
        }

        private Process ffmpeg;
        private String outputFile;
        private String videoFile;
        private Int32 width;
        private Int32 height;
        private Int32 frameRate;
        private Int64 framesWritten;
        private FileStream audio;
        private Int32 sampleRate;
        private Int32 channels;
        private Int32 bitsPerSample;

        /// <summary>
        /// Opens the output file for a video without audio.
        /// </summary>
        /// <returns>Whether the encoder opened.</returns>
        public Boolean Open(String outputFile, VideoFormat videoFormat, Int32 width, Int32 height, Int32 frameRate, Int32 bitRate, AudioFormat audioFormat)
        {
            return Open(outputFile, videoFormat, width, height, frameRate, bitRate, audioFormat, 0, 0, 0);
        }

        /// <summary>
        /// Opens the output file.
        /// </summary>
        /// <param name="outputFile">The video file to write.</param>
        /// <param name="videoFormat">The video format.</param>
        /// <param name="width">The width of the frames.</param>
        /// <param name="height">The height of the frames.</param>
        /// <param name="frameRate">The frames per second.</param>
        /// <param name="bitRate">The video bit rate in bit/s.</param>
        /// <param name="audioFormat">The format of the audio passed to <see cref="Encode"/>.</param>
        /// <param name="sampleRate">The audio sample rate.</param>
        /// <param name="channels">The audio channels.</param>
        /// <param name="bitsPerSample">The bits of one audio sample.</param>
        /// <returns>Whether the encoder opened.</returns>
        /// <exception cref="IOException">The output file can't be created.</exception>
        public Boolean Open(String outputFile, VideoFormat videoFormat, Int32 width, Int32 height, Int32 frameRate, Int32 bitRate,
            AudioFormat audioFormat, Int32 sampleRate, Int32 channels, Int32 bitsPerSample)
        {
            // H.264 in 4:2:0, as ffmpeg writes it, takes only even sizes.
            if (width % 2 != 0 || height % 2 != 0)
                return false;
            File.Create(outputFile).Dispose();
            this.outputFile = this.videoFile = outputFile;
            this.width = width;
            this.height = height;
            this.frameRate = frameRate;
            this.framesWritten = 0;
            if (audioFormat == AudioFormat.Pcm)
            {
                this.videoFile = outputFile + ".video" + Path.GetExtension(outputFile);
                this.audio = new FileStream(Path.GetTempFileName(), FileMode.Create, FileAccess.Write, FileShare.Read, 4096, FileOptions.DeleteOnClose);
                this.sampleRate = sampleRate;
                this.channels = channels;
                this.bitsPerSample = bitsPerSample;
            }
            try
            {
                this.ffmpeg = StartFFmpeg(true, "-f rawvideo -pix_fmt bgra -s {0}x{1} -r {2} -i - -c:v libx264 -tune zerolatency -b:v {3} -pix_fmt yuv420p -flush_packets 1 \"{4}\"",
                    width, height, frameRate, bitRate, this.videoFile);
            }
            catch (Win32Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Encodes a frame, audio, or both, at their time in the video.
        /// </summary>
        /// <param name="timeStampSeconds">The time from the start of the video, in seconds.</param>
        /// <param name="frame">The frame, or null.</param>
        /// <param name="audioData">The PCM bytes, or null.</param>
        /// <exception cref="IOException">ffmpeg can no longer take the data.</exception>
        public void Encode(Double timeStampSeconds, Bitmap frame, Byte[] audioData)
        {
            if (frame != null)
            {
                var pixels = GetPixels(frame);
                var input = this.ffmpeg.StandardInput.BaseStream;
                // A constant-rate video: the frame fills the slots up to its time.
                for (var slot = (Int64)Math.Round(timeStampSeconds * this.frameRate); this.framesWritten <= slot; this.framesWritten++)
                    input.Write(pixels, 0, pixels.Length);
                input.Flush();
            }
            if (audioData != null && this.audio != null)
            {
                // Silence fills the gap up to the chunk's time.
                var offset = (Int64)Math.Round(timeStampSeconds * this.sampleRate) * this.channels * this.bitsPerSample / 8;
                while (this.audio.Length < offset)
                    this.audio.WriteByte(this.bitsPerSample == 8 ? (Byte)128 : (Byte)0);
                this.audio.Write(audioData, 0, audioData.Length);
            }
        }

        /// <summary>
        /// Finishes the file. Never throws; the encoder can be opened again.
        /// </summary>
        public void Close()
        {
            if (this.ffmpeg == null)
                return;
            try
            {
                this.ffmpeg.StandardInput.Close();
            }
            catch (IOException) { }
            this.ffmpeg.WaitForExit();
            this.ffmpeg.Dispose();
            this.ffmpeg = null;
            if (this.audio == null)
                return;
            try
            {
                this.audio.Flush();
                using (var mux = StartFFmpeg(false, "-i \"{0}\" -f {1} -ar {2} -ac {3} -i \"{4}\" -c:v copy \"{5}\"", this.videoFile,
                    this.bitsPerSample == 8 ? "u8" : "s" + this.bitsPerSample + "le", this.sampleRate, this.channels, this.audio.Name, this.outputFile))
                    mux.WaitForExit();
                File.Delete(this.videoFile);
            }
            catch (IOException) { }
            finally
            {
                this.audio.Dispose();
                this.audio = null;
            }
        }

        /// <summary>
        /// Closes the file.
        /// </summary>
        public void Dispose()
        {
            Close();
        }

        private static Process StartFFmpeg(Boolean pipeInput, String arguments, params Object[] values)
        {
            return Process.Start(new ProcessStartInfo("ffmpeg", "-loglevel error -y " + String.Format(CultureInfo.InvariantCulture, arguments, values))
            {
                RedirectStandardInput = pipeInput,
                UseShellExecute = false
            });
        }

        private Byte[] GetPixels(Bitmap frame)
        {
            var rowLength = this.width * 4;
            var pixels = new Byte[rowLength * this.height];
            var data = frame.LockBits(new Rectangle(0, 0, this.width, this.height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                for (var y = 0; y < this.height; y++)
                    Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * rowLength, rowLength);
            }
            finally
            {
                frame.UnlockBits(data);
            }
            return pixels;
        }
    }
}
