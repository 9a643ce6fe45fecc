// Stand-in for the invoicing software (fwkp.exe), not the real program: it does what that
// program's installer does for ReadMsg. It registers the install folder as the value Path under
// the App Paths key in HKLM (Mono keeps this registry in files, under MONO_REGISTRY_PATH where
// set) and creates the encrypted database <Path>\bin\skfpdb.db from skfpdb.sql. On Linux that
// database path is one file name, with backslashes, in the folder above <Path>, as ReadMsg
// builds it too.
using System;
using System.Data.SQLite;
using System.IO;
using Microsoft.Win32;

namespace KpSetup
{
    public static class Program
    {
        public const string AppPathKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\fwkp.exe";

        static void Main(string[] args)
        {
            string path = Path.GetFullPath(args.Length > 0 ? args[0] : "fwkp");
            string sql = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "skfpdb.sql"));
            Console.WriteLine("Installed: " + Install(path, sql));
        }

        /// <summary>
        /// Creates and registers the install folder path and runs sql on its database, which is
        /// created when missing; returns the database file.
        /// </summary>
        public static string Install(string path, string sql)
        {
            Directory.CreateDirectory(path);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(AppPathKey))
            {
                key.SetValue("Path", path);
            }
            using (SQLiteConnection connection = new SQLiteConnection(ConnectionString(path)))
            using (SQLiteCommand command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
            return path + @"\bin\skfpdb.db";
        }

        /// <summary>
        /// The database of the install folder path, with the password that ReadMsg opens it with.
        /// </summary>
        public static string ConnectionString(string path)
        {
            return string.Format(@"Data Source={0}\bin\skfpdb.db;Password=<DB_PASSWORD>;", path);
        }
    }
}
