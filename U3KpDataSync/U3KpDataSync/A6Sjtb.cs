/*
 * Exposes a COM-registered component that produces an XML data string through ReadMsg. A caller
 * invokes GetKpDataStr, which always returns an empty string, and then reads the outcome through
 * DataStr and ReturnCode. Those properties and the fileName setter all forward to the ReadMsg
 * instance created by the most recent GetKpDataStr call, so that call has to come first.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Data.SQLite;

namespace U3KpDataSync.U3KpDataSync
{
    [ProgId("U3KpDataSync.U3KpDataSync")]
    [Guid("730A2B28-4876-42be-B7EA-846F4889EEF5")]
    [ComVisible(true)]
    public class A6Sjtb : IClass
    {
        /// <summary>
        /// Replaced with a new instance on every GetKpDataStr call; it is null before the first
        /// call.
        /// </summary>
        private ReadMsg _ReadMsg;
        #region IClass 成员
        public void Initialize()
        {
        }
        public void Dispose()
        {
        }
        public string GetKpDataStr()
        {
            string strMsgXML = "";
            string strDebugText = "";
            try
            {
                strDebugText = "GetKpDataStr() step1\r\n";
                Tool.writeLogfile(strDebugText);
                // A value set through fileName before this line went to the previous instance and
                // does not carry over.
                _ReadMsg = new ReadMsg();
                strDebugText = "new TUFODataModule(NULL) step2\r\n";
                Tool.writeLogfile(strDebugText);

                strMsgXML = _ReadMsg.GetDataXmlStr();
                strDebugText = "GetDataXmlStr() step3\r\n";
                Tool.writeLogfile(strDebugText);

                strDebugText = "GetDataXmlStr() return str step5\r\n";
                Tool.writeLogfile(strDebugText);
                // An empty XML result is flagged with ReturnCode -1 and the literal "Failed" is
                // stored as the data string.
                if (strMsgXML.Length <= 0)
                {
                    _ReadMsg.ReturnCode = -1;
                    strMsgXML = "Failed";
                    strDebugText = "Result.Length() <=0 step6\r\n";
                    Tool.writeLogfile(strDebugText);
                }

                // The result is handed to the caller through DataStr rather than through the
                // return value.
                _ReadMsg.DataStr = strMsgXML;
                
            }
            catch (Exception)
            {
                _ReadMsg.ReturnCode = -1;
                strDebugText = "Exception error step7\r\n";
                Tool.writeLogfile(strDebugText);
            }
            strDebugText = "Before return S_OK step8\r\n";
            Tool.writeLogfile(strDebugText);
            // Always returns an empty string, whether the call succeeded or failed.
            return string.Empty;
        }

        public string DataStr
        {
            get
            {
                // Returns whatever the last GetKpDataStr stored, which is either the XML or
                // "Failed".
                return _ReadMsg.DataStr;
            }
        }

        public string fileName
        {
            set
            {
                _ReadMsg.fileName = value;
            }
        }

        public short ReturnCode
        {
            get
            {
                // Reports -1 after an empty result or an exception; otherwise it reports whatever
                // ReadMsg holds.
                return _ReadMsg.ReturnCode;
            }
        }
        #endregion
    }
}
