// Plays the ERP host: creates A6Sjtb, runs the export through IClass and prints ReturnCode and
// DataStr. Given a lock file (and optionally a file and a code), it first prints the four values
// that InterfaceCall reads from the lock and runs FileCryptEx on the file.
using System;
using System.Text;
using MainExecute;
using U3KpDataSync.U3KpDataSync;

namespace Example
{
    static class Program
    {
        delegate int LockCall(byte[] buffer, byte[] path);

        static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            if (args.Length > 0)
            {
                byte[] path = Encoding.Default.GetBytes(args[0] + "\0");
                Print("Tax code", InterfaceCall.GetRealTaxCode, path);
                Print("Terminal number", InterfaceCall.GetKpNo, path);
                Print("Area code", InterfaceCall.GetAreaCode, path);
                Print("Old tax code", InterfaceCall.GetOldTaxCode, path);
            }
            if (args.Length > 2)
            {
                InterfaceCall.FileCryptEx(0, args[1], args[2]);
                Console.WriteLine("FileCryptEx ran on " + args[1]);
            }

            A6Sjtb host = new A6Sjtb();
            IClass job = host;
            job.Initialize();
            job.GetKpDataStr();
            Console.WriteLine("ReturnCode: " + host.ReturnCode);
            Console.WriteLine("DataStr: " + host.DataStr);
            job.Dispose();
        }

        static void Print(string name, LockCall call, byte[] path)
        {
            byte[] buffer = new byte[256];
            int result = call(buffer, path);
            string value = Encoding.Default.GetString(buffer).TrimEnd('\0');
            Console.WriteLine(name + ": " + (result == 0 ? value : "error " + result));
        }
    }
}
