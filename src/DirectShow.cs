using System.Runtime.InteropServices;

namespace TSSplitter
{
    // COM interop declarations of the DirectShow filter graph, used to read a stream's duration.
    // Each interface declares its methods in the SDK's vtable order, up to the last one called.

    /// <summary>
    /// DirectShow filter graph manager
    /// </summary>
    [ComImport, Guid("E436EBB3-524F-11CE-9F53-0020AF0BA770")]
    public class FilterGraph
    {
    }

    /// <summary>
    /// Controls the flow of data through the filter graph
    /// </summary>
    [ComImport, Guid("56A868B1-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMediaControl
    {
        void Run();
        void Pause();
        void Stop();
        void GetState(int msTimeout, out int state);
        void RenderFile([MarshalAs(UnmanagedType.BStr)] string fileName);
    }

    /// <summary>
    /// Seeks in the filter graph's stream, times in seconds
    /// </summary>
    [ComImport, Guid("56A868B2-0AD4-11CE-B03A-0020AF0BA770"), InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IMediaPosition
    {
        void get_Duration(out double length);
        void put_CurrentPosition(double time);
    }
}
