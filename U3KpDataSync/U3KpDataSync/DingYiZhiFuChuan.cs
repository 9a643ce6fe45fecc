/*
 * Holds shared constants, namely the log directory and the date/time format strings passed to
 * DateTime.ToString.
 */
namespace U3KpDataSync.U3KpDataSync
{
    class DingYiZhiFuChuan
    {
        /// <summary>
        /// Tool.writeLogfile creates this directory if it is missing and writes its XML logs here.
        /// </summary>
        public static readonly string PathZhiDanLog = @"c:\temp";                                          // 指单日志路径
        public static string strYear_Month_Day_Formart = "yyyy-MM-dd";
        public static string strYear_Month_Day_HHmmss_Formart = "yyyy-MM-dd HH:mm:ss";
        public static string strMonth_Day_Year_Formart = "MM/dd/yyyy";
        /// <summary>
        /// Produces a 14-digit, second-resolution stamp that Tool uses in log file names.
        /// </summary>
        public static string strYearMonthDayHHmmss_Formart = "yyyyMMddHHmmss";
        public static string strYearMonthDay_Formart = "yyyyMMdd";
        public static string strHHmmss_Formart = "HHmmss";
        public static string strHH_mm_ss_Formart = "HH:mm:ss";
    }
}
