/*
 * Reads a comma-separated driver table from disk into memory, one string array per line, in file
 * order.
 */
using LorroRen;
using GCC_Main_COMM_Fun;
using System;
using System.Collections.Generic;
using System.IO;
using RgbCommon;
using static MB_Update_Lib.Driver_Lib;
using Norrano.DeviceDriver;
using HTTP_LIB;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices.ComTypes;
using McuFwUpdate;

namespace MB_Update_Lib
{
    public class Driver_Fun
    {
        /// <summary>
        /// Splits each line on every comma with no quote handling, so a quoted comma still splits
        /// and rows may differ in length. An empty line gives a one-element array holding an empty
        /// string, and an empty file gives an empty list.
        /// </summary>
        public static List<String[]> Get_Driver_info(string File_Path)
        {
            List<String[]> m_Driver_Table_list_t = new List<String[]> { };
            String Line;

            using (StreamReader mStreamReader = new StreamReader(File_Path))
            {
            while ((Line = mStreamReader.ReadLine()) != null)
            {
                string[] Split = Line.Split(',');
                m_Driver_Table_list_t.Add(Split);
            }
            // If ReadLine throws, the using block still closes the file.
            mStreamReader.Close();
            }
            return m_Driver_Table_list_t;

        }
    }
}
