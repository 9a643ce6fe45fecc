using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Win32;
using U3KpDataSync.U3KpDataSync;
using Xunit;

namespace Tests
{
    public class ExportTests
    {
        static XmlDocument Document(A6Sjtb host)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(host.DataStr);
            return document;
        }

        /// <summary>
        /// SelectSingleNode returns null when nothing matches, so a missing node fails here with a
        /// NullReferenceException rather than an assertion.
        /// </summary>
        static string Value(XmlDocument document, string xpath)
        {
            return document.SelectSingleNode(xpath).Value;
        }

        /// <summary>
        /// Matches are joined with spaces in document order, so an expectation such as "1 2" also
        /// fixes the order of the records.
        /// </summary>
        static string Values(XmlDocument document, string xpath)
        {
            return string.Join(" ", document.SelectNodes(xpath).Cast<XmlNode>().Select(node => node.Value));
        }

        [Fact]
        public void ExportsTheInvoicingSoftwaresDataAsOneDocument()
        {
            // The doubled quote is SQL escaping and stores O'Neil; the ampersand and angle
            // brackets must come back unchanged after passing through XML.
            Fixture.Install(@"
                INSERT INTO BM_XZQY VALUES ('5000', 'A&B');
                INSERT INTO qx_yhxx VALUES ('kp02', 'O''Neil & <Co>');
                INSERT INTO BM_SP VALUES ('100103', '待定价纸', '', '1001', '张', NULL, NULL, 1, 1);");
            string folder = Path.GetDirectoryName(Fixture.InstallPath);
            // Old snapshots are removed so that Single below finds only the file this run writes.
            foreach (string old in Directory.GetFiles(folder, "*.xml"))
            {
                File.Delete(old);
            }
            List<string> boxes = new List<string>();

            A6Sjtb host = Fixture.RunJob(boxes);

            Assert.Empty(boxes);
            Assert.Equal(0, host.ReturnCode);
            XmlDocument document = Document(host);
            Assert.Equal("广东省深圳市南山区(科技园)|软件产业基", Value(document, "/Doc/DistrictClass/Record[@cDCCode='4403']/@cDCName"));
            Assert.Equal("北京(星辰)科技有限公司", Value(document, "/Doc/Customer/Record[@cCusCode='010101']/@cCusName"));
            Assert.Equal("1101", Value(document, "/Doc/Customer/Record[@cCusCode='010101']/@cDCCode"));
            Assert.Equal("11010", Value(document, "/Doc/Customer/Record[@cCusCode='010102']/@cDCCode"));
            // Grades are 1 and 2, and only the second class of each tree is an end.
            Assert.Equal("1 2", Values(document, "/Doc/CustomerClass/Record/@iCCGrade"));
            Assert.Equal("0 1", Values(document, "/Doc/CustomerClass/Record/@bCCEnd"));
            Assert.Equal("1 2", Values(document, "/Doc/InventoryClass/Record/@iInvCGrade"));
            Assert.Equal("0 1", Values(document, "/Doc/InventoryClass/Record/@bInvCEnd"));
            Assert.Equal("100", Value(document, "/Doc/Inventory/Record[@cInvCode='100101']/@iInvRCost"));
            // A NULL price becomes an empty attribute rather than a missing one, since Value would
            // throw on a missing one.
            Assert.Equal("", Value(document, "/Doc/Inventory/Record[@cInvCode='100102']/@iInvRCost"));
            Assert.Equal("待定", Value(document, "/Doc/Inventory/Record[@cInvCode='100102']/@cInvM_Unit"));
            Assert.Equal("系统管理员", Value(document, "/Doc/Operator/Record[@DM='admin']/@Role"));
            Assert.Equal("", Value(document, "/Doc/Operator/Record[@DM='kp01']/@Role"));
            Assert.Equal("A&B", Value(document, "/Doc/DistrictClass/Record[@cDCCode='5000']/@cDCName"));
            Assert.Equal("O'Neil & <Co>", Value(document, "/Doc/Operator/Record[@DM='kp02']/@MC"));
            Assert.Equal("", Value(document, "/Doc/Inventory/Record[@cInvCode='100103']/@iInvRCost"));

            string snapshot = Directory.GetFiles(folder, "*.xml").Single();
            // GetFileName would strip a c:\temp\ prefix where backslash separates folders, so this
            // expects the whole prefix inside one file name.
            Assert.StartsWith(@"c:\temp\U3KpDataSync", Path.GetFileName(snapshot));
            XmlDocument saved = new XmlDocument();
            using (Stream stream = File.OpenRead(snapshot))
            {
                saved.Load(stream);
            }
            Assert.Equal(document.SelectNodes("//Record").Count, saved.SelectNodes("//Record").Count);
        }

        [Fact]
        public void EveryClassOfATreeGetsItsGradeAndEveryLeafClassIsAnEnd()
        {
            // Adds 1002 under 10 and 100201 under 1002, next to the installed 10 and 1001. So 10
            // has grade 1, 1001 and 1002 have grade 2 and 100201 has grade 3. 10 and 1002 have
            // subclasses and get 0, while 1001 and 100201 get 1.
            Fixture.Install(@"
                INSERT INTO BM_SP VALUES ('1002', '文具', '', '10', '', 0, 0, 0, 0);
                INSERT INTO BM_SP VALUES ('100201', '笔', '', '1002', '', 0, 0, 0, 0);");

            XmlDocument document = Document(Fixture.RunJob(new List<string>()));

            Assert.Equal("10 1001 1002 100201", Values(document, "/Doc/InventoryClass/Record/@cInvCCode"));
            Assert.Equal("1 2 2 3", Values(document, "/Doc/InventoryClass/Record/@iInvCGrade"));
            Assert.Equal("0 1 0 1", Values(document, "/Doc/InventoryClass/Record/@bInvCEnd"));
        }

        [Fact]
        public void ASectionWhoseTableIsMissingIsLeftOut()
        {
            // Only the operator section vanishes, with no message box, while the other sections
            // are still exported.
            Fixture.Install("DROP TABLE qx_jsxx;");
            List<string> boxes = new List<string>();

            XmlDocument document = Document(Fixture.RunJob(boxes));

            Assert.Empty(boxes);
            Assert.Null(document.SelectSingleNode("/Doc/Operator"));
            Assert.NotNull(document.SelectSingleNode("/Doc/Inventory/Record"));
        }

        [Fact]
        public void WithoutTheInvoicingSoftwareTheHostGetsNoKPSetUp()
        {
            // Passing false keeps DeleteSubKeyTree from throwing when the key is already gone.
            Registry.LocalMachine.DeleteSubKeyTree(KpSetup.Program.AppPathKey, false);
            List<string> boxes = new List<string>();

            A6Sjtb host = Fixture.RunJob(boxes);

            Assert.Equal("NoKPSetUp", host.DataStr);
            Assert.Equal(new[] { "提示信息" }, boxes);
        }
    }
}
