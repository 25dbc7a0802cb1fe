using System;
using System.IO;

namespace MB_Update_Lib
{
    /// <summary>
    /// Trace of the driver update query, kept apart from the shared log in Log/DriverUpdate.log.
    /// </summary>
    public static class DriverUpdateFileLogger
    {
        static readonly object m_Lock = new object();

        public static void Write(string Message)
        {
            try
            {
                string szDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                lock (m_Lock)
                {
                    Directory.CreateDirectory(szDir);
                    File.AppendAllText(Path.Combine(szDir, "DriverUpdate.log"), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss.fff ") + Message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
