/*
 * Declares a COM-visible interface with a fixed GUID: set-up, teardown, and one string fetch.
 */
using System.Runtime.InteropServices;

namespace U3KpDataSync.U3KpDataSync
{
    [ComVisible(true), Guid("B0D93FBF-B2D5-47c0-A0D4-D015580DA4A3")]
    public interface IClass
    {
        void Initialize();
        void Dispose();
        string GetKpDataStr();
    }
}
