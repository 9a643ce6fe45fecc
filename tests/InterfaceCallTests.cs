/*
 * Calls InterfaceCall directly: each lock reader fills a byte buffer from a NUL-terminated path,
 * and FileCryptEx rewrites a file in place.
 */
using System.IO;
using System.Text;
using MainExecute;
using Xunit;

namespace Tests
{
    public class InterfaceCallTests
    {
        delegate int LockCall(byte[] buffer, byte[] path);

        /// <summary>
        /// The path goes in as default-encoded bytes with a trailing NUL; a nonzero result fails
        /// the test, and the buffer's NUL tail is dropped.
        /// </summary>
        static string Read(LockCall call, string path)
        {
            byte[] buffer = new byte[64];
            Assert.Equal(0, call(buffer, Encoding.Default.GetBytes(path + "\0")));
            return Encoding.Default.GetString(buffer).TrimEnd('\0');
        }

        [Fact]
        public void ReadsTheFourValuesOfTheLock()
        {
            string lockFile = Path.GetTempFileName();
            // One value per line, read in this order; a missing file must give a nonzero result.
            File.WriteAllText(lockFile, "1234567890ABCDEF\n499000123456\n4403\n440300000000000\n");

            Assert.Equal("1234567890ABCDEF", Read(InterfaceCall.GetRealTaxCode, lockFile));
            Assert.Equal("499000123456", Read(InterfaceCall.GetKpNo, lockFile));
            Assert.Equal("4403", Read(InterfaceCall.GetAreaCode, lockFile));
            Assert.Equal("440300000000000", Read(InterfaceCall.GetOldTaxCode, lockFile));
            Assert.NotEqual(0, InterfaceCall.GetKpNo(new byte[64], Encoding.Default.GetBytes(lockFile + ".missing\0")));
        }

        [Fact]
        public void FileCryptExChangesTheFileAndASecondCallRestoresIt()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "发票数据 0123");
            byte[] plain = File.ReadAllBytes(file);

            // A second run with the same key must give back the original bytes.
            InterfaceCall.FileCryptEx(0, file, "key");
            Assert.NotEqual(plain, File.ReadAllBytes(file));
            InterfaceCall.FileCryptEx(0, file, "key");
            Assert.Equal(plain, File.ReadAllBytes(file));
        }
    }
}
