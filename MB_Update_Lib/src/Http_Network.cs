/*
 * Thin wrappers over HTTP_DL_LIB: two static calls, for probing a URL's size and for downloading
 * to a file, need no setup; a separate instance is created by Ini_DL_Obj.
 */
using System.Runtime.CompilerServices;
using RgbCommon;
using GCC_Main_COMM_Fun;
using static MB_Update_Lib.Driver_Fun;
using HTTP_LIB;
using LorroRen;
using static MB_Update_Lib.Driver_Lib;

namespace MB_Update_Lib
{
    public class Http_Network
    {
        /// <summary>
        /// Null until Ini_DL_Obj runs, and each call to it replaces the object.
        /// </summary>
        public HTTP_DL_LIB DL_Object;

        /// <summary>
        /// Returns the size the header request reports, and the header text comes back through
        /// mFHeader.
        /// </summary>
        public int Check_WEB_Exists(string URL, out string mFHeader)
        {
            int Size = 0;
            HTTP_DL_LIB.Get_File_Header_VIA_HTTP(URL, out Size, out mFHeader);
            return Size;
        }

        public int DL_FILE_Direct(string URL, string Tar_File)
        {
            return HTTP_DL_LIB.Get_File_By_HTTP_Request_2(URL, Tar_File);
        }

        public void Ini_DL_Obj()
        {
            DL_Object = new HTTP_DL_LIB(mDLProgressCallBack, mDLCompletedCallBack);
        }

        private void mDLProgressCallBack(HTTP_DL_LIB.DL_Status_str Status)
        {
        }

        private void mDLCompletedCallBack(HTTP_DL_LIB.DL_Status_str Status)
        {
        }
    }
}
