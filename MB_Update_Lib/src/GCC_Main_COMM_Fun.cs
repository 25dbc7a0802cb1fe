using System;
using System.IO;

namespace GCC_Main_COMM_Fun
{
    /// <summary>
    /// Shared log of the update plug-in: one timestamped line per call in Log/GCC_Log.txt beside the program.
    /// </summary>
    public static class Log_Fun
    {
        static readonly object m_Lock = new object();

        public static void Save_to_Log(string Title, string Message)
        {
            try
            {
                string szDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                lock (m_Lock)
                {
                    Directory.CreateDirectory(szDir);
                    File.AppendAllText(Path.Combine(szDir, "GCC_Log.txt"), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss ") + Title + " " + Message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
