/*
 * Wraps one file as a ListView row: the first column shows the file name and the second its size
 * in megabytes, while File, FileName and Size all read the same FileInfo.
 */
using System.Windows.Forms;
using System.IO;

namespace TSSplitter
{
    /// <summary>
    /// Application file class
    /// </summary>
    public class SourceItem : System.Windows.Forms.ListViewItem
    {
        #region members

        private System.IO.FileInfo file;

        #endregion

        #region ctors

        public SourceItem(string file)
        {
            this.file = new FileInfo(file);

            this.Text = this.file.Name;

            // Reading the length here makes a path to a missing file throw during construction,
            // and the size column keeps this first value afterwards.
            SubItems.Add(new System.Windows.Forms.ListViewItem.ListViewSubItem(this, this.SizeString));
        }

        #endregion

        #region Properties

        public System.IO.FileInfo File
        {
            get { return this.file; }
        }

        public string FileName
        {
            get { return this.file.FullName; }
        }

        public long Size
        {
            get { return this.file.Length; }
        }

        public string SizeString
        {
            get
            {
                return FileTools.FormatFileSizeMB(Size);
            }
        }

        #endregion
    }
}
