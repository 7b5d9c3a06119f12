/*
 * Lists the names of installed ODBC drivers in two ways: GetOdbcDriverNames reads the value names
 * under the registry key that lists drivers, and GetOdbcDriverNames2 asks the ODBC installer
 * library through SQLGetInstalledDriversW.
 */
using Microsoft.Win32;
using System;
using System.Runtime.InteropServices;

namespace LantaBex.Common.Data
{
    public class ODBCHelpers
    {
        [DllImport("odbccp32.dll", EntryPoint = "SQLGetInstalledDriversW", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool SQLGetInstalledDriversW(
          char[] lpszBuf,
          ushort cbufMax,
          out ushort pcbBufOut);

        public static string[] GetOdbcDriverNames(bool Is32BitOn64Bit)
        {
            string[] names = (string[])null;
            string str = "SOFTWARE\\ODBC\\ODBCINST.INI\\ODBC Drivers";
            // When Is32BitOn64Bit is true, the Wow6432Node path is read, which is where 32-bit
            // drivers are registered on 64-bit Windows. A missing key leaves the result null.
            if (Is32BitOn64Bit)
                str = "SOFTWARE\\Wow6432Node\\ODBC\\ODBCINST.INI\\ODBC Drivers";
            using (RegistryKey localMachine = Registry.LocalMachine)
            {
                using (RegistryKey subKey = localMachine.OpenSubKey(str))
                {
                    if (subKey != null)
                        names = subKey.GetValueNames();
                }
            }
            return names;
        }

        public static string[] GetOdbcDriverNames2()
        {
            string[] strArray = (string[])null;
            char[] lpszBuf = new char[65535];
            ushort pcbBufOut;
            if (ODBCHelpers.SQLGetInstalledDriversW(lpszBuf, (ushort)65535, out pcbBufOut))
            {
                char[] chArray = new char[pcbBufOut - 1];
                Array.Copy((Array)lpszBuf, (Array)chArray, (int)pcbBufOut - 1);
                // new char[1] is a one-element array holding '\0', so the buffer is split at each
                // null separator between driver names.
                strArray = new string(chArray).Split(new char[1]);
            }
            return strArray;
        }
    }
}
