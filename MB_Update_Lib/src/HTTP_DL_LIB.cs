using System;
using System.IO;
using System.Net;

namespace HTTP_LIB
{
    /// <summary>
    /// HTTP download helper used by Http_Network: header query and direct download to a file.
    /// </summary>
    public class HTTP_DL_LIB
    {
        public struct DL_Status_str
        {
            public string URL;
            public string File_Path;
            public long Total_Size;
            public long Received_Size;
            public bool Completed;
            public string Error;
        }

        public delegate void DL_CallBack(DL_Status_str Status);

        DL_CallBack m_Progress;
        DL_CallBack m_Completed;

        public HTTP_DL_LIB(DL_CallBack Progress, DL_CallBack Completed)
        {
            m_Progress = Progress;
            m_Completed = Completed;
        }

        /// <summary>
        /// HEAD request; Size is the Content-Length (0 when the file is absent or the server fails).
        /// </summary>
        public static void Get_File_Header_VIA_HTTP(string URL, out int Size, out string Header)
        {
            Size = 0;
            Header = string.Empty;
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(URL);
                req.Method = "HEAD";
                req.Timeout = 15000;
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                {
                    Size = (int)Math.Max(0, res.ContentLength);
                    Header = res.Headers.ToString();
                }
            }
            catch (Exception er)
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_File_Header_VIA_HTTP " + URL, er.Message);
            }
        }

        /// <summary>
        /// GET the URL into Tar_File; returns the bytes written, or -1 on failure (no file is left behind).
        /// </summary>
        public static int Get_File_By_HTTP_Request_2(string URL, string Tar_File)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(URL);
                req.Timeout = 30000;
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                using (Stream src = res.GetResponseStream())
                using (FileStream dst = new FileStream(Tar_File, FileMode.Create, FileAccess.Write))
                {
                    src.CopyTo(dst);
                    return (int)dst.Length;
                }
            }
            catch (Exception er)
            {
                GCC_Main_COMM_Fun.Log_Fun.Save_to_Log("Get_File_By_HTTP_Request_2 " + URL, er.Message);
                try { if (File.Exists(Tar_File)) File.Delete(Tar_File); } catch (Exception) { }
                return -1;
            }
        }
    }
}
