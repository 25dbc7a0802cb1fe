/*
 * Writes each message to the trace listeners and, when asked, to the Windows Application event
 * log. It also appends a timestamped line to m_logfile when that path is set and the file already
 * exists.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace RgbMotherboard
{
    static class LogFile
    {
        public static string m_Name = "RgbMotherboard";
        public static string m_logfile = "";

        public static void wrLog(string log, bool bShowMsg = false)
        {
            Trace.WriteLine(m_Name + " - " + log);

            if (bShowMsg)
            {
                string source = m_Name;
                string logName = "Application";

                // Source creation is outside the try, so its exceptions reach the caller. A failed
                // entry write is answered with a second entry, whose own failure is not caught.
                if (!EventLog.SourceExists(source))
                    EventLog.CreateEventSource(source, logName);

                try
                {
                    EventLog.WriteEntry(source, log, EventLogEntryType.Information);
                }
                catch (Exception e)
                {
                    EventLog.WriteEntry(source, "Write eventlog fail - " + e.Message, EventLogEntryType.Information);
                }
            }

            DateTime dt = DateTime.Now;
            string output = string.Format("{0}\t{1:MM/dd/yyyy HH:mm:ss} - {2}", m_Name, dt, log);
            // The log file is never created here; without an existing file this step is skipped.
            // Failures while appending are swallowed.
            if (!String.IsNullOrWhiteSpace(m_logfile) && File.Exists(m_logfile))
            {
                try
                {
                    FileStream fs = new FileStream(m_logfile, FileMode.Append, FileAccess.Write);
                    StreamWriter sw = new StreamWriter(fs);
                    sw.WriteLine(output);
                    sw.Close();
                    fs.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
