/*
 * Builds one XML export string from the SQLite database of the software registered in the App
 * Paths entry for fwkp.exe. GetDataXmlStr drives the run: LoadDll copies support DLLs beside the
 * host, IsKPSetUp derives ConnectionString, InitDataSuit hands it to SQLiteHelper, and four
 * section builders then query tables through SQLiteHelper.GetDataSet and each return an XML
 * fragment. The customer and goods builders share GetDataList, GetPos, GetLastGrade and
 * IsLastGrade to turn SJBM parent links into grades and end flags. Each builder catches its own
 * errors and returns an empty string, so a failing section drops out while the rest still appear.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;
using System.IO;
using System.Data;

using System.Xml;
using System.Xml.XPath;
using System.Security;

using Microsoft.Win32;
using System.Data.OleDb;

namespace U3KpDataSync.U3KpDataSync
{
    /// <summary>
    /// Holds the state of one export run; IsKPSetUp writes strPath and ConnectionString, which must
    /// be set before InitDataSuit and the section builders run.
    /// </summary>
    class ReadMsg
    {
        public string fileName;
        /// <summary>
        /// Holds the last result of GetDataXmlStr: the full XML or NoKPSetUp; after an exception it
        /// keeps whatever was assigned before the throw, while the method itself returns False.
        /// </summary>
        public string DataStr;
        public short ReturnCode;
        /// <summary>
        /// The registered Path value, stored by IsKPSetUp.
        /// </summary>
        private string strPath;
        /// <summary>
        /// Stays null until IsKPSetUp succeeds; InitDataSuit reads it.
        /// </summary>
        private string ConnectionString;

        /// <summary>
        /// Returns the document XML, the text NoKPSetUp when the registry entry or its Path value
        /// is absent, or the text False after an exception, so a caller has to check for these two
        /// texts before parsing.
        /// </summary>
        public string GetDataXmlStr()
        {
            string strMessage = "";
            try
            {
                strMessage = "before IsKPSetUp() step1\r\n";
                Tool.writeLogfile(strMessage);

                // LoadDll's bool result is not checked; the run goes on to IsKPSetUp, which opens
                // the same registry key again.
                LoadDll();

                // IsKPSetUp has to come before InitDataSuit because it is what sets
                // ConnectionString; InitDataSuit's own result is not checked, and the builders
                // below run regardless.
                if (IsKPSetUp())
                {
                    strMessage = "after IsKPSetUp() step2\r\n";
                    Tool.writeLogfile(strMessage);

                    InitDataSuit();
                    strMessage = "after InitDataSuit() step3\r\n";
                    Tool.writeLogfile(strMessage);

                    DataStr = "<?xml version='1.0' encoding='gb2312' ?>";
                    // The root holds the sections in this order: DistrictClass, then CustomerClass
                    // and Customer, then InventoryClass and Inventory, then Operator. A builder
                    // that fails adds nothing, so for example a customer error leaves Doc without
                    // both customer elements but with the others.
                    DataStr += "<Doc>";

                    DataStr += GetAreaDataXML();
                    DataStr += GetCusrDataXML();
                    DataStr += GetGoodsDataXML();
                    DataStr += GetOperatorDataXml();

                    DataStr += "</Doc>";

                    Tool.writeLogfile(DataStr, true);

                    strMessage = "after GetDataXML() step4\r\n";
                    Tool.writeLogfile(strMessage);
                }
                else
                {
                    DataStr = "NoKPSetUp";
                }
                strMessage = "after IsKPSetUp() step5\r\n";
                Tool.writeLogfile(strMessage);
            }
            catch (Exception er)
            {
                strMessage = "exception error step6\r\n";
                Tool.writeLogfile(strMessage);
                MessageBox.Show(er.Message, "提示信息");
                // The catch returns the literal False rather than DataStr, and DataStr is not
                // reset here.
                return "False";
            }
            return DataStr;
        }

        /// <summary>
        /// 获取开票系统注册路径 进行加载库服务
        /// </summary>
        public bool LoadDll()
        {
            // Copies six DLLs from the Bin folder under the registered Path into
            // Application.StartupPath, the folder of the executable that started the process.
            // Returns false when the key or its Path value is absent or any step throws, and true
            // otherwise.
            string strMessage = string.Empty;
            try
            {
                strMessage = "before LoadDll() step1\r\n";
                Tool.writeLogfile(strMessage);

                // The key is opened read-only under HKEY_LOCAL_MACHINE; a null result means the
                // entry is not present in the registry view this process sees.
                RegistryKey Reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\fwkp.exe");
                string RegPath = string.Empty;//开票路径
                if (Reg == null)
                {
                    RegPath = @"新版开票软件注册信息错误，\n请检查新版开票软件是否安装,或者注册信息错误。";
                    Tool.writeLogfile(RegPath);
                    return false;
                }

                // GetValue gives null when Path is absent, and the cast to string throws if the
                // value is of another type, which the catch turns into a false return.
                string ApplicationPath = (string)Reg.GetValue("Path");
                Reg.Close();

                if (string.IsNullOrEmpty(ApplicationPath))
                {
                    RegPath = @"新版开票软件注册信息错误，\n请检查新版开票软件是否安装,或者注册信息错误。";
                    Tool.writeLogfile(RegPath);
                    return false;
                }
                
                // RegPath is reused: above it held the message text, from here on it holds the
                // source path of the first DLL.
                RegPath = ApplicationPath + @"\Bin\System.Data.SQLite.dll";
                string RegPath2 = ApplicationPath + @"\Bin\System.Data.dll";
                string RegPath3 = ApplicationPath + @"\Bin\System.dll";
                string RegPath4 = ApplicationPath + @"\Bin\System.Windows.Forms.dll";
                string RegPath5 = ApplicationPath + @"\Bin\System.Xml.dll";
                string RegPath6 = ApplicationPath + @"\Bin\SQLite.Interop.dll";

                // Each block below applies one rule to one file: skip when the target already
                // exists, skip silently when the source is absent, otherwise copy with overwrite
                // false. An absent source does not make the method return false.
                string path = Application.StartupPath;
                string str = string.Empty;

                str = path + @"\System.Data.SQLite.dll";
                if (!File.Exists(str))
                {
                    if (File.Exists(RegPath))
                    {
                        File.Copy(RegPath, str, false);
                    }
                }

                str = path + @"\System.Data.dll";
                if (!File.Exists(str))
                {
                    if (File.Exists(RegPath2))
                    {
                        File.Copy(RegPath2, str, false);
                    }
                }

                str = path + @"\System.dll";
                if (!File.Exists(str))
                {
                    if (File.Exists(RegPath3))
                    {
                        File.Copy(RegPath3, str, false);
                    }
                }

                str = path + @"\System.Windows.Forms.dll";
                if (!File.Exists(str))
                {
                    if (File.Exists(RegPath4))
                    {
                        File.Copy(RegPath4, str, false);
                    }
                }

                str = path + @"\System.Xml.dll";
                if (!File.Exists(str))
                {
                    if (File.Exists(RegPath5))
                    {
                        File.Copy(RegPath5, str, false);
                    }
                }
                str = path + @"\SQLite.Interop.dll";
                if (!File.Exists(str))
                {
                    if (File.Exists(RegPath6))
                    {
                        File.Copy(RegPath6, str, false);
                    }
                }

                strMessage = "after LoadDll() step5\r\n";
                Tool.writeLogfile(strMessage);
            }
            catch (Exception er)
            {
                // The log gets one fixed list of DLL names whichever copy threw, while the
                // exception message itself goes only to the message box.
                strMessage = "加载库失败！\nSystem.Data.dll,System.Data.SQLite.dll,System.dll,System.Windows.Forms.dll,System.Xml.dll";
                Tool.writeLogfile(strMessage);
                
                MessageBox.Show(er.Message, "提示信息");
                return false;
            }
            return true;
        }

        private string GetOperatorDataXml()
        {
            // Emits one Record per row of a query that left-joins qx_yhxx to qx_jsxx through
            // qx_yhxx_jsxx, so a row with two links yields two Records with the same DM, and a row
            // with no link still yields one Record whose Role is empty because DBNull.ToString()
            // gives an empty string.
            string dataStr = string.Empty;
            try
            {
                dataStr += "<Operator>";
                DataTable Operatordt = SQLiteHelper.GetDataSet("select qx_yhxx.[DM],qx_yhxx.[ZSXM],qx_jsxx.[MC] from qx_yhxx left join qx_yhxx_jsxx on qx_yhxx.[DM]=qx_yhxx_jsxx.yhxx_dm left join qx_jsxx on qx_yhxx_jsxx.[JSXX_DM]=qx_jsxx.dm");
                // A null or empty result still returns an empty Operator element pair, whereas a
                // thrown exception returns an empty string and the element is left out of the
                // document.
                if (Operatordt == null || Operatordt.Rows.Count < 1)
                {
                    dataStr += "</Operator>";
                    return dataStr;
                }
                foreach (DataRow dr in Operatordt.Rows)
                {
                    // These values are escaped as XML text, where the other sections swap in
                    // look-alike characters, so a quote, ampersand or angle bracket in a name is
                    // kept as it is. Any exception here returns an empty string, as the other
                    // sections do.
                    dataStr += @"<Record DM='" + SecurityElement.Escape(dr["DM"].ToString()) + @"' MC='" + SecurityElement.Escape(dr["ZSXM"].ToString()) + @"' Role='" + SecurityElement.Escape(dr["MC"].ToString()) + @"' />";
                }
                dataStr += "</Operator>";
            }
            catch (Exception er)
            {
                Tool.writeLogfile(er.Message + " error GetOperatorDataXml() \r\n");
                return string.Empty;
            }
            return dataStr;
        }
        /// <summary>
        /// 获取区域数据
        /// </summary>
        /// <returns>区域数据XML</returns>
        private string GetAreaDataXML()
        {
            // Writes every row of BM_XZQY as a flat list: iDCGrade and bDCEnd are the constant 1
            // in each record, with no parent lookup. The code BM is trimmed but neither swapped
            // nor escaped.
            string dataStr = string.Empty;
            string strMessage = string.Empty;
            try
            {
                strMessage = "before GetAreaDataXML() step1\r\n";
                Tool.writeLogfile(strMessage);

                dataStr = "<DistrictClass>";
                DataTable Areadt = SQLiteHelper.GetDataSet("select * from BM_XZQY");
                if (Areadt != null && Areadt.Rows != null && Areadt.Rows.Count > 0)
                {
                    for (int i = 0; i < Areadt.Rows.Count; i++)
                    {
                        DataRow drSJBm = Areadt.Rows[i];
                        string strBM = drSJBm["BM"].ToString();
                        string strMc = drSJBm["MC"].ToString();

                        // Apostrophe, < and > are swapped for look-alike characters so the text
                        // cannot end the single-quoted attribute or form a tag. The ampersand is
                        // escaped after the cut below, so that the cut never splits its entity.
                        strMc = FindReplease(strMc, "'", "|");
                        strMc = FindReplease(strMc, "<", "(");
                        strMc = FindReplease(strMc, ">", ")");
                        // Only a name longer than 20 characters after trimming is trimmed and cut;
                        // a shorter name keeps any surrounding spaces. For example, a 25-character
                        // name keeps its first 20 characters.
                        if (strMc.Trim().Length > 20)
                        {
                            strMc = strMc.Trim().Substring(0, 20);
                        }
                        strMc = FindReplease(strMc, "&", "&amp;");
                        dataStr += "<Record cDCCode='" + strBM.Trim() + "'  cDCName='" + strMc + "'  iDCGrade='1' bDCEnd='1'/>";
                    }
                }
                dataStr += "</DistrictClass>";

                strMessage = "before GetAreaDataXML() step2\r\n";
                Tool.writeLogfile(strMessage);
            }
            catch (Exception er)
            {
                strMessage = er.Message + " error GetAreaDataXML() \r\n";
                Tool.writeLogfile(strMessage);
                return string.Empty;
            }
            return dataStr;
        }
        /// <summary>
        /// 获取客户数据
        /// </summary>
        /// <returns>客户数据XML</returns>
        private string GetCusrDataXML()
        {
            // Builds two fragments from BM_KH: WJ=1 rows become Customer records and WJ=0 rows
            // become CustomerClass records. The Customer part is built first, but CustomerClass is
            // placed ahead of it in the result.
            string rtnStr = string.Empty;
            string strXml = string.Empty;
            string strXml2 = string.Empty;
            List<string> lastlist = new List<string>();
            List<List<string>> Alllist = new List<List<string>>();
            string strMessage = "  GetCusrDataXML() step1\r\n";
            Tool.writeLogfile(strMessage);
            try
            {
                string tablename = "BM_KH";
                // The end-class codes are gathered once here and reused for every WJ=0 row in the
                // second pass.
                lastlist = GetLastGrade(tablename);

                strXml2 = "<Customer>";
                string strSql = "select * from ";
                strSql = strSql + tablename + " where WJ=1";

                DataTable Customerdt = SQLiteHelper.GetDataSet(strSql);
                if (Customerdt != null && Customerdt.Rows != null && Customerdt.Rows.Count > 0)
                {
                    for (int i = 0; i < Customerdt.Rows.Count; i++)
                    {
                        DataRow drSJBm = Customerdt.Rows[i];
                        string strBM = drSJBm["BM"].ToString();
                        string strMC = drSJBm["MC"].ToString();
                        strMC = FindReplease(strMC, "'", "|");
                        strMC = FindReplease(strMC, "<", "(");
                        strMC = FindReplease(strMC, ">", ")");
                        strMC = FindReplease(strMC, "&", "&amp;");

                        string strJM = drSJBm["JM"].ToString();

                        string strSJBM = drSJBm["SJBM"].ToString();
                        string strSH = drSJBm["SH"].ToString();

                        // cCCCode is the row's parent code SJBM, which ties the customer to the
                        // CustomerClass record with that code.
                        string CCCode = strSJBM;

                        string DCCode = string.Empty;

                        // An SH longer than five characters gives its first four characters as the
                        // district code; an SH of five characters or fewer is used whole. For
                        // example, ABCDEF123 gives ABCD, while AB123 stays AB123. strSH is not
                        // null here, since DBNull becomes an empty string through ToString().
                        if (strSH != null && strSH.Length > 5)
                        {
                            DCCode = strSH.Substring(0, 4);
                        }
                        else
                        {
                            DCCode = strSH;
                        }

                        string strDZDH = drSJBm["DZDH"].ToString();
                        strDZDH = FindReplease(strDZDH, "'", "|");
                        strDZDH = FindReplease(strDZDH, "<", "(");
                        strDZDH = FindReplease(strDZDH, ">", ")");
                        strDZDH = FindReplease(strDZDH, "&", "&amp;");

                        string strYHZH = drSJBm["YHZH"].ToString();
                        strYHZH = FindReplease(strYHZH, "'", "|");
                        strYHZH = FindReplease(strYHZH, "<", "(");
                        strYHZH = FindReplease(strYHZH, ">", ")");
                        strYHZH = FindReplease(strYHZH, "&", "&amp;");

                        string strYJDZ = drSJBm["YJDZ"].ToString();
                        strYJDZ = FindReplease(strYJDZ, "'", "|");
                        strYJDZ = FindReplease(strYJDZ, "<", "(");
                        strYJDZ = FindReplease(strYJDZ, ">", ")");
                        strYJDZ = FindReplease(strYJDZ, "&", "&amp;");

                        // BM and cCCCode go in without swapping or escaping, MC, DZDH, YHZH and
                        // YJDZ carry the look-alike swap, and JM, the district code and SH pass
                        // through SecurityElement.Escape. The spaces before the equals sign of
                        // cCusAccount are allowed by XML.
                        strXml2 += @"<Record cCusCode='" + strBM.Trim() + @"' cCusName='" + strMC.Trim() + @"' cCusAbbName='" + SecurityElement.Escape(strJM.Trim()) + @"' cCCCode='" + CCCode.Trim() + @"' cDCCode='" + SecurityElement.Escape(DCCode.Trim()) + @"' cCusAddress='" + strDZDH.Trim() + @"' cCusRegCode='" + SecurityElement.Escape(strSH.Trim()) + @"' cCusAccount  ='" + strYHZH.Trim() + @"' cCusEmail='" + strYJDZ.Trim() + "'/>";
                    }
                }
                strXml2 += "</Customer>";

                strXml = "<CustomerClass>";
                // GetDataList runs once for the whole table, and GetPos then searches those chains
                // for each WJ=0 row's grade.
                Alllist = GetDataList(tablename);
                strSql = "select * from ";
                strSql = strSql + tablename + " where WJ=0";
                Customerdt = SQLiteHelper.GetDataSet(strSql);
                if (Customerdt != null && Customerdt.Rows != null && Customerdt.Rows.Count > 0)
                {
                    for (int i = 0; i < Customerdt.Rows.Count; i++)
                    {
                        DataRow drSJBm = Customerdt.Rows[i];
                        string strBM = drSJBm["BM"].ToString();
                        string strMC = drSJBm["MC"].ToString();
                        strMC = FindReplease(strMC, "'", "|");
                        strMC = FindReplease(strMC, "<", "(");
                        strMC = FindReplease(strMC, ">", ")");
                        strMC = FindReplease(strMC, "&", "&amp;");

                        // bCCEnd is 1 when the code is among the end classes from GetLastGrade,
                        // else 0.
                        string flag = IsLastGrade(strBM, lastlist);

                        // iCCGrade is the 1-based depth: with a chain [01, 0101, 010102], row
                        // 010102 gets 3 and row 01 gets 1. A code in no chain, such as one whose
                        // SJBM names no WJ=0 row, gets 0.
                        strXml += @"<Record cCCCode='" + strBM.Trim() + @"'  cCCName='" + strMC.Trim() + @"'  iCCGrade='" + GetPos(Alllist, strBM) + @"' bCCEnd='" + flag + @"'/>";
                    }
                }
                strXml += "</CustomerClass>";

                rtnStr += strXml;
                rtnStr += strXml2;

                strMessage = "  GetCusrDataXML() step2\r\n";
                Tool.writeLogfile(strMessage);
            }
            catch (Exception er)
            {
                strMessage = er.Message + " error GetCusrDataXML() \r\n";
                Tool.writeLogfile(strMessage);
                return string.Empty;
            }
            return rtnStr;
        }
        /// <summary>
        /// 获取商品数据
        /// </summary>
        /// <returns>自定义货物XML</returns>
        private string GetGoodsDataXML()
        {
            // Same two-pass layout as the customer builder over BM_SP: WJ=1 rows become Inventory
            // records and WJ=0 rows become InventoryClass records, with InventoryClass placed
            // first in the result.
            string rtnStr = string.Empty;
            string strXml = string.Empty;
            string strXml2 = string.Empty;
            string strMessage = " GetGoodsDataXML() step1\r\n";
            Tool.writeLogfile(strMessage);
            try
            {
                List<string> lastlist = new List<string>();
                List<List<string>> Alllist = new List<List<string>>();
                string tablename = "BM_SP";

                lastlist = GetLastGrade(tablename);
                strXml2 = "<Inventory>";
                string strSql = "select * from ";
                strSql = strSql + tablename + " where WJ=1";

                DataTable Goodsdt = SQLiteHelper.GetDataSet(strSql);
                if (Goodsdt != null && Goodsdt.Rows != null && Goodsdt.Rows.Count > 0)
                {

                    for (int i = 0; i < Goodsdt.Rows.Count; i++)
                    {
                        DataRow drSJBm = Goodsdt.Rows[i];
                        string strBM = drSJBm["BM"].ToString();
                        string strMC = drSJBm["MC"].ToString();

                        strMC = FindReplease(strMC, "'", "|");
                        strMC = FindReplease(strMC, "<", "(");
                        strMC = FindReplease(strMC, ">", ")");
                        strMC = FindReplease(strMC, "&", "&amp;");

                        string strGGXH = drSJBm["GGXH"].ToString();
                        strGGXH = FindReplease(strGGXH, "'", "|");
                        strGGXH = FindReplease(strGGXH, "<", "(");
                        strGGXH = FindReplease(strGGXH, ">", ")");
                        strGGXH = FindReplease(strGGXH, "&", "&amp;");

                        string strJLDW = drSJBm["JLDW"].ToString();
                        strJLDW = FindReplease(strJLDW, "'", "|");
                        strJLDW = FindReplease(strJLDW, "<", "(");
                        strJLDW = FindReplease(strJLDW, ">", ")");
                        strJLDW = FindReplease(strJLDW, "&", "&amp;");
                        // A blank unit is replaced by a fixed default text, so cInvM_Unit is never
                        // empty.
                        if (string.IsNullOrEmpty(strJLDW.Trim()))
                        {
                            strJLDW = "待定";
                        }

                        string CCCode = drSJBm["SJBM"].ToString();

                        // An empty rate or price counts as 0.
                        string strSLV = drSJBm["SLV"].ToString();
                        double dblSLV = string.IsNullOrEmpty(strSLV.Trim()) ? 0 : Convert.ToDouble(strSLV);

                        string strDJ = drSJBm["DJ"].ToString();
                        double dblDJ = string.IsNullOrEmpty(strDJ.Trim()) ? 0 : Convert.ToDouble(strDJ);


                        string strHSJBZ = drSJBm["HSJBZ"].ToString();

                       
                        bool blnHSJBZ = true;
                        // Only the exact texts True, true and 1 count as set; DBNull, False, 0 or
                        // any other text counts as not set.
                        if (strHSJBZ.Equals("True") || strHSJBZ.Equals("1") || strHSJBZ.Equals("true"))
                        {
                            blnHSJBZ = true;
                        }
                        else
                        {
                            blnHSJBZ = false;
                        }
                        
                        // When the flag is set, DJ is divided by one plus the rate: DJ 113 with
                        // SLV 0.13 gives about 100. With the flag clear, DJ passes through
                        // unchanged.
                        if (blnHSJBZ == true)
                        {
                            dblDJ /= dblSLV + 1;
                        }

                        // A price that comes out as 0, including an empty DJ, is written as an
                        // empty iInvRCost; any other value is written with double.ToString() in
                        // the current culture, without rounding.
                        if (dblDJ == 0)
                        {
                            strDJ = string.Empty;
                        }
                        else
                        {
                            strDJ = dblDJ.ToString();
                        }

                        // iTax is written as 0 in every record, and iTaxRate carries the raw SLV
                        // text, not the parsed number.
                        string sTAX = "0";
                        strXml2 += @"<Record cInvCode='" + strBM.Trim() + @"' cInvName='" + strMC.Trim() + @"' cInvStd='" + strGGXH.Trim() + @"' cInvCCode='" + CCCode.Trim() + @"' cInvM_Unit='" + strJLDW.Trim() + @"' iTaxRate='" + strSLV.Trim() + @"' iInvRCost='" + strDJ.Trim() + @"' iTax  ='" + sTAX.Trim() + @"'/>";
                    }
                }
                strXml2 += "</Inventory>";

                strXml = "<InventoryClass>";

                Alllist = GetDataList(tablename);
                strSql = "select * from ";
                strSql = strSql + tablename + " where WJ=0";

                Goodsdt = SQLiteHelper.GetDataSet(strSql);
                if (Goodsdt != null && Goodsdt.Rows != null && Goodsdt.Rows.Count > 0)
                {
                    for (int i = 0; i < Goodsdt.Rows.Count; i++)
                    {
                        DataRow drSJBm = Goodsdt.Rows[i];
                        string strBM = drSJBm["BM"].ToString();
                        string strMC = drSJBm["MC"].ToString();
                        strMC = FindReplease(strMC, "'", "|");
                        strMC = FindReplease(strMC, "<", "(");
                        strMC = FindReplease(strMC, ">", ")");
                        strMC = FindReplease(strMC, "&", "&amp;");

                        // bInvCEnd is 1 when the code is among the end classes gathered by
                        // GetLastGrade at the start, else 0; iInvCGrade comes from GetPos as in
                        // the customer builder.
                        string flag = IsLastGrade(strBM, lastlist);

                        strXml += @"<Record cInvCCode='" + strBM.Trim() + @"'  cInvCName='" + strMC.Trim() + @"'  iInvCGrade='" + GetPos(Alllist, strBM).ToString() + @"'  bInvCEnd='" + flag + @"'/>";
                    }
                }
                strXml += "</InventoryClass>";

                rtnStr += strXml;
                rtnStr += strXml2;

                strMessage = "  GetGoodsDataXML() step2 \r\n";
                Tool.writeLogfile(strMessage);
            }
            catch (Exception er)
            {
                strMessage = er.Message + " error GetGoodsDataXML() \r\n";
                Tool.writeLogfile(strMessage);
                return string.Empty;
            }
            return rtnStr;
        }

        /// <summary>
        /// Builds one chain per path down from a top-level category (SJBM empty), walking down
        /// through children. Each list holds codes in order of depth, and GetPos reads the level
        /// from this.
        /// </summary>
        private List<List<string>> GetDataList(string tableName)
        {
            // An empty table name, no WJ=0 rows, or no row whose SJBM is the empty text all return
            // an empty list, and GetPos then gives 0 for every code.
            List<List<string>> Alllist = new List<List<string>>();
            if (string.IsNullOrEmpty(tableName))
            {
                return Alllist;
            }
            try
            {
                string strSql = "select * from " + tableName + " where WJ=0";
                DataTable dt = SQLiteHelper.GetDataSet(strSql);
                if (dt == null || dt.Rows.Count < 1)
                {
                    return Alllist;
                }
                DataRow[] drArr = dt.Select("SJBM=''");
                if (drArr == null || drArr.Length < 1)
                {
                    return Alllist;
                }
                foreach (DataRow dr in drArr)
                {
                    Alllist.Add(new List<string> { dr["BM"].ToString() });
                }
                // Alllist.Count is read on each pass, so chains appended inside the loop are
                // walked later by this same loop. Example: top A with children A1 and A2, and A1
                // with child A11, starts as [[A]]; pass 0 adds [A, A2], then extends its own chain
                // to [A, A1, A11]; pass 1 finds no children of A2. The result is [[A, A1, A11],
                // [A, A2]].
                for (int k = 0; k < Alllist.Count; k++)
                {
                    List<string> lst = Alllist[k];
                    string strBM = lst[lst.Count - 1];
                    do
                    {
                        // The first child extends this chain. Every other child starts a copy of
                        // the chain so far, which this loop walks down in its turn.
                        DataRow[] drArr2 = dt.Select(@"SJBM='" + strBM.Replace("'", "''") + @"'");
                        if (drArr2 == null || drArr2.Length < 1)
                        {
                            // With no children the code is cleared, and continue jumps to the
                            // while test, which ends the walk of this chain.
                            strBM = string.Empty;
                            continue;
                        }
                        for (int m = 1; m < drArr2.Length; m++)
                        {
                            // The copy is taken before lst gets the first child, so each sibling
                            // chain shares only the path down to the parent.
                            Alllist.Add(new List<string>(lst) { drArr2[m]["BM"].ToString() });
                        }
                        strBM = drArr2[0]["BM"].ToString();
                        lst.Add(strBM);
                    } while (!string.IsNullOrEmpty(strBM));
                }
            }
            catch (Exception)
            {

            }
            // After an exception the chains built so far are returned as they are, so codes not
            // yet reached get grade 0 from GetPos.
            return Alllist;
        }

        private int GetPos(List<List<string>> list, string sBM)
        {
            // Returns the 1-based position of sBM in the first chain that holds it, or 0 when the
            // list is null or empty or no chain holds it. A parent sits at the same position in
            // every chain below it, so the first match gives its depth.
            if (list == null || list.Count < 1)
            {
                return 0;
            }
            foreach (List<string> lst in list)
            {
                if (lst.Contains(sBM))
                {
                    for (int j = 0; j < lst.Count; j++)
                    {
                        if (lst[j].Equals(sBM))
                        {
                            return (j + 1);
                        }
                    }
                }
            }
            return 0;
        }
        #region 安装开票软件
        /// <summary>
        /// 是否安装开票软件
        /// </summary>
        private bool IsKPSetUp()
        {
            // Reads the same App Paths entry as LoadDll, keeps Path in strPath and builds
            // ConnectionString for skfpdb.db in its bin folder. Unlike LoadDll, it shows each
            // failure in a message box as well as logging it, and it returns true only after
            // ConnectionString has been set.
            try
            {

                RegistryKey Reg = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\fwkp.exe");
                string RegPath = string.Empty;//开票路径
                if (Reg == null)
                {
                    RegPath = @"新版开票软件注册信息错误，请检查新版开票软件是否安装,或者注册信息错误。";
                    MessageBox.Show(RegPath, "提示信息");
                    Tool.writeLogfile(RegPath);
                    return false;
                }

                strPath = (string)Reg.GetValue("Path");
                Reg.Close();

                if (string.IsNullOrEmpty(strPath))
                {
                    RegPath = @"新版开票软件注册信息错误，请检查新版开票软件是否安装,或者注册信息错误。";
                    Tool.writeLogfile(RegPath);
                    MessageBox.Show(RegPath, "提示信息");
                    return false;
                }

                // For example, a Path of D:\KP gives the data source D:\KP\bin\skfpdb.db.
                string dbPath = strPath + @"\bin\skfpdb.db";
                ConnectionString = string.Format(@"Data Source={0};Password=<DB_PASSWORD>;", dbPath);
            }
            catch (Exception er)
            {
                Tool.writeLogfile(er.Message);
                MessageBox.Show(er.Message, "提示信息");
                return false;
            }
            return true;
        }

        /// <summary>
        /// 初始化数据服务
        /// </summary>
        private bool InitDataSuit()
        {
            try
            {
                // Without a ConnectionString from a successful IsKPSetUp this returns false, and
                // ConnValue is not called.
                if (string.IsNullOrEmpty(ConnectionString))
                {
                    return false;
                }

                SQLiteHelper.ConnValue(ConnectionString);
            }
            catch (Exception ex)
            {
                Tool.writeLogfile(ex.Message);
                MessageBox.Show(ex.Message, "提示信息");
                return false;
            }
            return true;
        }
        #endregion

        #region 封装方法

        /// <summary>
        /// 替换字符
        /// </summary>
        /// <param name="SourceStr">源字符串</param>
        /// <param name="findStr">找字符串</param>
        /// <param name="replaceStr">替换字符串</param>
        /// <returns>return</returns>
        private string FindReplease(string SourceStr, string findStr, string replaceStr)
        {
            // Cuts the source at each match, appends the part before it plus the replacement, then
            // searches only the text after the match, so replacement text is never searched again.
            // Tracing a&b&c with & to &amp;: first a&amp;, then a&amp;b&amp;, then c is appended,
            // giving a&amp;b&amp;c.
            string RtnStr = string.Empty;
            try
            {
                // An empty findStr gives length 0, which ends the loop before it starts, so the
                // source comes back unchanged.
                int StrLength = findStr.Length;
               
                for (int i = SourceStr.IndexOf(findStr); i >= 0 && StrLength > 0; i = SourceStr.IndexOf(findStr))
                {
                    RtnStr += SourceStr.Substring(0, i);
                    RtnStr += replaceStr;
                    SourceStr = SourceStr.Remove(0, i + StrLength);
                }
                RtnStr += SourceStr;
            }
            catch (Exception ex)
            {
                // A null source or find string throws before this point; the caller then gets an
                // empty string and a message box appears.
                Tool.writeLogfile(ex.Message);
                MessageBox.Show(ex.Message, "提示信息");
                return string.Empty;
            }
            return RtnStr;
        }
        /// <summary>
        /// 获取最末级 
        /// </summary>
        /// <param name="TblName">检索数据的表名</param>
        /// <returns>数据主键列表</returns>
        private List<string> GetLastGrade(string TblName)
        {
            // Returns the codes of WJ=0 rows that are not the parent of any row in their top-level
            // set. For a top 01 with rows 01, 0101 and 010102 under it, 01 and 0101 are parents in
            // that set, so only 010102 is added; a top with no children is added itself, since its
            // own code matches its pattern.
            List<string> strArr = new List<string>();
            try
            {
                string strSql = "select * from ";
                // For each top-level category, it finds all WJ=0 rows whose BM starts with that
                // code, and marks every one of them that is no row's parent as an end class.
                strSql = strSql + TblName + " where SJBM='' and WJ=0";
                DataTable Topdt = SQLiteHelper.GetDataSet(strSql);
                if (Topdt != null && Topdt.Rows != null && Topdt.Rows.Count > 0)
                {
                    for (int i = 0; i < Topdt.Rows.Count; i++)
                    {
                        DataRow drSJBm = Topdt.Rows[i];
                        string strBM = drSJBm["BM"].ToString();

                        string strSql2 = "select distinct * from " + TblName;
                        // The set is chosen by code prefix, not by SJBM links. A code that starts
                        // with two top codes, such as 0101 under tops 01 and 010, is checked in
                        // both sets and can be added twice; IsLastGrade only tests whether it is
                        // present.
                        strSql2 = strSql2 + " where BM like '" + strBM.Trim().Replace("'", "''") + "%' And WJ=0";
                        DataTable Classdt = SQLiteHelper.GetDataSet(strSql2);
                        if (Classdt != null && Classdt.Rows != null && Classdt.Rows.Count > 0)
                        {
                            for (int n = 0; n < Classdt.Rows.Count; n++)
                            {
                                DataRow drSJBm3 = Classdt.Rows[n];
                                string strBM3 = drSJBm3["BM"].ToString();
                                if (Classdt.Select(@"SJBM='" + strBM3.Replace("'", "''") + @"'").Length < 1)
                                {
                                    strArr.Add(strBM3);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception the codes found so far are returned, so rows not yet reached
                // get 0 for bCCEnd or bInvCEnd.
                Tool.writeLogfile(ex.Message);
                return strArr;
            }
            return strArr;
        }

        /// <summary>
        /// 次方法处理已经读取的顶级分类
        /// </summary>
        private string IsLastGrade(string BM, List<string> LastGrade)
        {
            // Returns 1 when BM equals any entry once both are trimmed, else 0; for example, BM
            // 0101 with a trailing space matches entry 0101. A null list or code throws, and the
            // catch returns 0.
            string rtn = string.Empty;
            try
            {
                bool IsLast = false;
                for (int i = 0; i < LastGrade.Count; i++)
                {
                    if (BM.Trim() == LastGrade[i].Trim())
                    {
                        IsLast = true;
                        break;
                    }
                }
                if (IsLast)
                {
                    rtn = "1";
                }
                else
                {
                    rtn = "0";
                }
            }
            catch (Exception)
            {
                return "0";
            }
            return rtn;
        }
        #endregion
    }
}
