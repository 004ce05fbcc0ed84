using System;
using System.IO;
using System.Windows.Forms;

namespace TSSplitter
{
    /// <summary>
    /// One part of the source file, shown as a row of the split point list
    /// </summary>
    public class PartFile : System.Windows.Forms.ListViewItem
    {
        #region members

        /// <summary>
        /// Size of a transport stream packet; every cut falls on a packet boundary
        /// </summary>
        public const long PacketSize = 188;

        private long size;
        private PartFile previous;
        private PartFile next;

        /// <summary>
        /// File that previews are written to
        /// </summary>
        public static string PreviewFile;

        /// <summary>
        /// Bytes per second of the source, -1 while unknown
        /// </summary>
        public static long BytesPerSecond = -1;

        /// <summary>
        /// Handles the progress of a write
        /// </summary>
        public delegate void ProgressEventHandler(PartFile sender, int fileProgress);

        /// <summary>
        /// Raised after each buffer written, with the bytes just written
        /// </summary>
        public static event ProgressEventHandler Progress;

        #endregion

        #region ctors

        public PartFile(string name, long size)
        {
            this.Text = name;
            this.size = size;
            SubItems.Add("");
            SubItems.Add("");
            SubItems.Add("");
            SubItems.Add("");
        }

        #endregion

        #region Properties

        /// <summary>
        /// The part before this one, null for the first part
        /// </summary>
        public PartFile Previous
        {
            get { return this.previous; }
            set { this.previous = value; }
        }

        /// <summary>
        /// The part after this one, null for the last part
        /// </summary>
        public PartFile Next
        {
            get { return this.next; }
            set { this.next = value; }
        }

        /// <summary>
        /// Length of the part in bytes
        /// </summary>
        public long Size
        {
            get { return this.size; }
        }

        /// <summary>
        /// Start of the part in the source. Setting it moves the cut to the previous part onto a
        /// packet boundary between the previous part's start and this part's end; the end stays.
        /// </summary>
        public long CurrentPosition
        {
            get { return previous == null ? 0 : previous.CurrentPosition + previous.Size; }
            set
            {
                if (previous == null)
                    return;

                long current = CurrentPosition;
                long min = previous.CurrentPosition + PacketSize;
                long max = (current + size - 1) / PacketSize * PacketSize;
                if (max < min)
                    return;

                long position = Math.Min(Math.Max(value, min), max);
                position = (position + PacketSize - 1) / PacketSize * PacketSize;
                previous.size += position - current;
                size -= position - current;
            }
        }

        /// <summary>
        /// Start of the part as a time of day (today's date), from BytesPerSecond. Setting it moves
        /// the cut as CurrentPosition does; while the rate is unknown it changes nothing.
        /// </summary>
        public DateTime Time
        {
            get { return DateTime.Today.AddSeconds(BytesPerSecond > 0 ? CurrentPosition / BytesPerSecond : 0); }
            set
            {
                // The same second keeps the position, which may lie anywhere within it.
                if (BytesPerSecond > 0 && value.TimeOfDay != Time.TimeOfDay)
                {
                    CurrentPosition = (long)value.TimeOfDay.TotalSeconds * BytesPerSecond;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fills the size, time, source start and source end columns
        /// </summary>
        public void UpdateText()
        {
            long start = CurrentPosition;
            SubItems[1].Text = FileTools.FormatFileSizeMB(size);
            SubItems[2].Text = BytesPerSecond > 0 ? FileTools.GetTimeString((int)(start / BytesPerSecond)) : "";
            SubItems[3].Text = start.ToString("#,##0");
            SubItems[4].Text = (start + size).ToString("#,##0");
        }

        /// <summary>
        /// Writes the part's bytes of the source to the file named Text in folder, or a preview of
        /// its start or end (Settings.PreviewSize bytes) to PreviewFile
        /// </summary>
        public void Split(FileInfo source, string folder, bool preview, bool previewEnd)
        {
            long start = CurrentPosition;
            long length = size;
            string fileName = PreviewFile;
            if (preview)
            {
                length = Math.Min(size, Settings.PreviewSize);
                if (previewEnd)
                {
                    start += size - length;
                }
            }
            else
            {
                fileName = Path.Combine(folder, Text);
                if (!FileTools.ConfirmOverwrite(fileName))
                    return;
            }

            using (FileStream input = source.OpenRead())
            using (FileStream output = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                input.Seek(start, SeekOrigin.Begin);
                FileTools.CopyBytes(input, output, length, Settings.BufferSize, delegate(int written)
                {
                    if (Progress != null)
                    {
                        Progress(this, written);
                    }
                    Application.DoEvents();
                });
            }
        }

        #endregion
    }
}
