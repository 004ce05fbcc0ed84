namespace TSSplitter
{
    /// <summary>
    /// Disc type that parts can be split to fit
    /// </summary>
    public class DiscType
    {
        public static readonly DiscType DVDR = new DiscType("DVD-R", 4707319808);
        public static readonly DiscType DVDRDL = new DiscType("DVD-R DL", 8543666176);
        public static readonly DiscType CDR74 = new DiscType("CD-R 74 min", 681984000);
        public static readonly DiscType CDR80 = new DiscType("CD-R 80 min", 737280000);
        public static readonly DiscType CDR90 = new DiscType("CD-R 90 min", 829440000);

        private string name;
        private long size;

        private DiscType(string name, long size)
        {
            this.name = name;
            this.size = size;
        }

        /// <summary>
        /// Capacity of the disc in bytes
        /// </summary>
        public long Size
        {
            get { return this.size; }
        }

        /// <summary>
        /// Name shown in the disc list
        /// </summary>
        public override string ToString()
        {
            return this.name;
        }
    }
}
