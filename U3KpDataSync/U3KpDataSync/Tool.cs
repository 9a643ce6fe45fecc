/*
 * Provides logging helpers, where the one-argument overload does nothing and the two-argument
 * overload saves an XML message to a timestamped file.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace U3KpDataSync.U3KpDataSync
{
    class Tool
    {
        /// <summary>
        /// Writes nothing and always returns true, so the calls in A6Sjtb leave no trace.
        /// </summary>
        public static bool writeLogfile(string msgstr)
        {
            return true;
        }

        public static bool writeLogfile(string msgstr, bool bXml)
        {
            try
            {
                // The log directory is created on demand before each write.
                if (!Directory.Exists(DingYiZhiFuChuan.PathZhiDanLog))
                {
                    Directory.CreateDirectory(DingYiZhiFuChuan.PathZhiDanLog);
                }

                // The name is built from a second-resolution timestamp, so two writes within the
                // same second target the same file and the later one overwrites the earlier.
                string strTxtFile =
                    DingYiZhiFuChuan.PathZhiDanLog + @"\U3KpDataSync"
                    + DateTime.Now.ToString(DingYiZhiFuChuan.strYearMonthDayHHmmss_Formart)
                    + ".xml";  
                XmlDocument doc = new XmlDocument();
                // With no resolver set, LoadXml does not fetch external resources, such as DTDs,
                // that the message references.
                doc.XmlResolver = null;
                doc.LoadXml(msgstr);
                doc.Save(strTxtFile);
            }
            catch (System.Exception ex)
            {
                // Any failure, including msgstr not being well-formed XML, is shown in a message
                // box, and the method still returns true.
                MessageBox.Show(ex.Message);
            }

            return true;
        }
    }
}
