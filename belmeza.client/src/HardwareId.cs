/*
 * Answers short text commands with hardware identifiers read through WMI. RunCommand cuts the
 * input at the first caret, turns the rest into a command word through RecordFields.Gt3 with "22",
 * and dispatches on it. "gethd" gives the disk serial plus the processor ID, "cpu" gives only the
 * processor ID, and "istest" gives an empty string. Anything else is logged through AppState.erlog
 * and answered with an error text. Each identifier carries a backtick marker, "`hd" or "`cp",
 * ahead of its value.
 */
using System;
using System.Windows.Forms;

using System.Management;


namespace belmeza.client
{
    public static class HardwareId
    {
        public static string RunCommand(string g)
        {
            string cmd = g;
            // For "cpu^x" the caret is at index 3, so cmd becomes "cpu"; without a caret the whole
            // string is kept.
            int caret = cmd.IndexOf("^");
            if (caret != -1)
                cmd = g.Substring(0, caret);//去掉指令参数

            string st = RecordFields.Gt3(cmd, "22");
            string s = "";

            switch (st)
            {
                
                case "gethd":
                    s += GetHardDiskID();
                    break;
                case "istest":
                    break;
                case "cpu":
                    s = cpuCode();
                    break;
                default:
                    s += "3324 error";
                    AppState.erlog("2sys " + s);
                    break;
            }


            return s;
        }
        //获取Cpu编号
        private static string cpuCode()
        {
            ManagementClass mc = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = mc.GetInstances();
            string strCpuID = null;
            foreach (ManagementObject mo in moc)
            {
                strCpuID = mo.Properties["ProcessorId"].Value?.ToString();
                break;

            }
            return "`cp" + strCpuID;

        }
        /// <summary>
        /// 获得硬盘ID
        /// </summary>
        internal static string GetHardDiskID()
        {
            string id = "";
            // The disk and processor lookups each have their own try, so if one query fails the
            // other part is still appended, and the failed one leaves its marker out.
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");

                string st = null;
                foreach (ManagementObject mo in searcher.Get())
                {
                    st = mo["SerialNumber"].ToString().Trim();
                    break;
                }
                id = id + "`hd" + st;
            }
            catch
            {}
            try
            {
                ManagementClass mc = new ManagementClass("Win32_Processor");

                ManagementObjectCollection moc = mc.GetInstances();

                string strCpuID = null;
                foreach (ManagementObject mo in moc)
                {
                    strCpuID = mo.Properties["ProcessorId"].Value.ToString();
                    break;

                }
                id = id + "`cp" + strCpuID;
            }
            catch
            {
            }

            return id;
        }
    }
}
