using System;
using System.IO;
using System.Windows.Forms;

namespace TSSplitter
{
    /// <summary>
    /// Tools for file operations
    /// </summary>
    public static class FileTools
    {
        /// <summary>
        /// Format byte size string
        /// </summary>
        public static string FormatFileSizeByte(long size)
        {
            return size.ToString("#,##0 Byte");
        }

        /// <summary>
        /// Format KByte size string
        /// </summary>
        public static string FormatFileSizeKB(long size)
        {
            // Units are binary: 1 KB = 1024 bytes. Group and decimal separators follow the current
            // culture.
            return (size / 1024d).ToString("#,##0.00 KB");
        }

        /// <summary>
        /// Format MByte size string
        /// </summary>
        public static string FormatFileSizeMB(long size)
        {
            // Example: 1,572,864 bytes gives "1.50 MB".
            return (size / 1048576d).ToString("#,##0.00 MB");
        }

        /// <summary>
        /// Format GByte size string
        /// </summary>
        public static string FormatFileSizeGB(long size)
        {
            return (size / 1073741824d).ToString("#,##0.00 GB");
        }

        /// <summary>
        /// Format TByte size string
        /// </summary>
        public static string FormatFileSizeTB(long size)
        {
            return (size / 1099511627776d).ToString("#,##0.00 TB");
        }

        /// <summary>
        /// Get time string for seconds
        /// </summary>
        public static string GetTimeString(int time)
        {
            // The input is in seconds. Example: 3725 gives "01:02:05". Hours above 99 take more
            // than two digits.
            int secondsElapsed = time;

            int hoursElapsed = secondsElapsed / 3600;
            int minutesElapsed = (secondsElapsed - (hoursElapsed * 3600)) / 60;
            secondsElapsed -= (hoursElapsed * 3600) + (minutesElapsed * 60);

            return string.Format("{0:D2}:{1:D2}:{2:D2}", hoursElapsed, minutesElapsed, secondsElapsed);
        }

        /// <summary>
        /// Copies length bytes from input to output through a buffer of bufferSize bytes, calling
        /// progress with the bytes written after each buffer
        /// </summary>
        public static void CopyBytes(Stream input, Stream output, long length, int bufferSize, Action<int> progress)
        {
            byte[] buffer = new byte[bufferSize];
            int read;
            while (length > 0 && (read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, length))) > 0)
            {
                output.Write(buffer, 0, read);
                length -= read;
                progress(read);
            }
        }

        /// <summary>
        /// Tells whether a file may be written: it does not exist, Settings.PromptOverwrite is off,
        /// or the user agrees to overwrite it
        /// </summary>
        public static bool ConfirmOverwrite(string fileName)
        {
            return !File.Exists(fileName) || !Settings.PromptOverwrite ||
                MessageBox.Show(String.Format("The file '{0}' already exists.\nDo you want to overwrite it?", fileName),
                    "Overwrite File", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }
    }
}
