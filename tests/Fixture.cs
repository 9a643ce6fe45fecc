using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using U3KpDataSync.U3KpDataSync;
using Xunit;

// SQLiteHelper keeps one static connection and the registry is shared: no test runs beside another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    static class Fixture
    {
        /// <summary>
        /// The one install folder of every test: while the shared connection is open, SQLiteHelper
        /// ignores any other database.
        /// </summary>
        public static readonly string InstallPath = Path.Combine(Path.GetTempPath(), "U3KpDataSync.Tests", "fwkp");

        /// <summary>
        /// Installs the stand-in invoicing software with its rows, then runs extraSql on them.
        /// </summary>
        public static void Install(string extraSql)
        {
            string sql = File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(Fixture).Assembly.Location), "skfpdb.sql"));
            KpSetup.Program.Install(InstallPath, sql + extraSql);
        }

        /// <summary>
        /// Runs the job as the ERP host does, in the install's parent folder, where the snapshot goes.
        /// A timer closes every message box that the job shows and adds its caption to boxes, so
        /// that no test waits on one.
        /// </summary>
        public static A6Sjtb RunJob(List<string> boxes)
        {
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.GetDirectoryName(InstallPath)).FullName;
            A6Sjtb host = new A6Sjtb();
            IClass job = host;
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        boxes.Add(form.Text);
                        form.Close();
                    }
                };
                timer.Start();
                job.Initialize();
                job.GetKpDataStr();
                job.Dispose();
            }
            return host;
        }
    }
}
