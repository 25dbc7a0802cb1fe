/*
 * Keeps per-effect timing tables in mutable static arrays with built-in defaults.
 * LoadSpeedValFromXml overwrites them in place from the embedded sp.xml resource, using the
 * section for one MCU type. Each table has ten rows. For each effect, the loader walks the
 * html/<type>/<Effect>/sp nodes in document order and writes their wtBase attributes into
 * consecutive rows. The arrays themselves are never replaced, so every reader sees whatever the
 * last load left. bSpXmlLoaded makes later calls skip parsing unless a reload is requested.
 */
using RgbCommon;
using System;
using System.Reflection;
using System.Linq;
using System.IO;
using System.Xml;


namespace RgbMotherboard
{
    class LEDTiming
    {
        /// <summary>
        /// The loader returns ERROR_SUCCESS, or ERROR_INVALID_OPERATION when any exception occurs
        /// during loading.
        /// </summary>
        internal const uint ERROR_SUCCESS = 0;
        internal const uint ERROR_INVALID_OPERATION = 4317;

        /// <summary>
        /// Becomes true only after every section loads without an exception, and nothing here
        /// resets it. A failed reload after a success leaves it true.
        /// </summary>
        public static bool bSpXmlLoaded { get; private set; }
        /// <summary>
        /// Filled from the Breathing section: wtBase0 goes into column 0 and wtBase1 into column 1.
        /// In the defaults both columns are equal and fall from 1600 to 400.
        /// </summary>
        public static int[,] PluseTiming = new int[,]
        {
            {1600,1600},
            {1400,1400},
            {1200,1200},
            {1000,1000},
             {900, 900},
             {800, 800},
             {700, 700},
             {600, 600},
             {500, 500},
             {400, 400}
        };
        /// <summary>
        /// Filled from the Flash section with three columns (wtBase0 to wtBase2). In the defaults,
        /// columns 0 and 1 stay at 100 and 200 for rows 0 to 5, then shrink.
        /// </summary>
        public static int[,] FlashTiming = new int[,]
        {
            {100, 200, 2400},
            {100, 200, 2200},
            {100, 200, 2000},
            {100, 200, 1800},
            {100, 200, 1600},
            {100, 200, 1400},
             {90, 135,  360},
             {80, 120,  320},
             {70, 105,  280},
             {60, 90,   240}
        };
        /// <summary>
        /// Filled from the DFlash section, same shape as FlashTiming. Its defaults match
        /// FlashTiming except that column 2 is 200 higher in rows 0 to 5.
        /// </summary>
        public static int[,] DFlashTiming = new int[,]
        {
            {100, 200, 2600},
            {100, 200, 2400},
            {100, 200, 2200},
            {100, 200, 2000},
            {100, 200, 1800},
            {100, 200, 1600},
             {90, 135,  360},
             {80, 120,  320},
             {70, 105,  280},
             {60, 90,   240}
        };
        /// <summary>
        /// Filled from the Cycle section, one value per row from wtBase0.
        /// </summary>
        public static int[] CycleTiming = new int[]
        {
            2400, 1100, 1000, 900, 800, 700, 400, 300, 200, 100
        };
        /// <summary>
        /// Filled from the Wave section's wtBase0 values.
        /// </summary>
        public static int[] WaveTiming = new int[]
        {
            300, 250, 205, 165, 130, 100, 75, 55, 40, 30
        };
        /// <summary>
        /// Filled from the StarSlide section. ShakingTiming, RecoverTiming and ColorStackTiming
        /// start with the same defaults, but they are separate arrays, so each section changes only
        /// its own table.
        /// </summary>
        public static int[] StarSlideTiming = new int[]
        {
            230, 185, 145, 110, 80, 55, 35, 20, 15, 10
        };
        /// <summary>
        /// Filled from the Meteor section. In the defaults, column 1 rises from 1 to 11 as column 0
        /// falls.
        /// </summary>
        public static int[,] MeteorTiming = new int[,]
        {
            {280, 1},
            {260, 1},
            {240, 1},
            {220, 2},
            {200, 3},
            {180, 4},
             { 35, 6},
             { 20, 8},
             { 15,10},
             { 10,11}
        };
        /// <summary>
        /// Filled from the Shaking section's wtBase0 values.
        /// </summary>
        public static int[] ShakingTiming = new int[]
        {
            230, 185, 145, 110, 80, 55, 35, 20, 15, 10
        };
        /// <summary>
        /// Filled from the Explode section's wtBase0 values.
        /// </summary>
        public static int[] ExplodeTiming = new int[]
        {
            1800, 1600, 1400, 1200, 1000, 800, 700, 600, 500, 400
        };
        /// <summary>
        /// Filled from the Recover section's wtBase0 values.
        /// </summary>
        public static int[] RecoverTiming = new int[]
        {
            230, 185, 145, 110, 80, 55, 35, 20, 15, 10
        };
        /// <summary>
        /// Filled from the DoubleMeteor section with two columns, read the same way as
        /// MeteorTiming.
        /// </summary>
        public static int[,] DoubleMeteorTiming = new int[,]
        {
            {150, 2},
            {130, 2},
            {110, 3},
             {90, 3},
             {70, 3},
             {50, 4},
             {35,10},
             {20,10},
             {15,10},
             {10,11}
        };
        /// <summary>
        /// Filled from the ColorStack section's wtBase0 values.
        /// </summary>
        public static int[] ColorStackTiming = new int[]
        {
            230, 185, 145, 110, 80, 55, 35, 20, 15, 10
        };
        /// <summary>
        /// Filled from the ColorRain section's wtBase0 values.
        /// </summary>
        public static int[] ColorRainTiming = new int[]
        {
            140, 125, 110, 95, 80, 70, 60, 50, 40, 30
        };
        /// <summary>
        /// Filled from the TriColor section's wtBase0 values.
        /// </summary>
        public static int[] TriColorTiming = new int[]
        {
            140, 120, 100, 80, 60, 40, 35, 20, 15, 10
        };

        /// <summary>
        /// Load sepeed value from xml file.
        /// </summary>
        /// <param name="szMcuType"></param>
        /// <returns></returns>
        public static uint LoadSpeedValFromXml(string szMcuType, bool bReload = false)
        {
            uint ret = ERROR_SUCCESS;
            int i;
            XmlReaderSettings settings = new XmlReaderSettings();
            XmlDocument docXml = new XmlDocument();
            // Name of the embedded resource. If no resource has this name,
            // GetManifestResourceStream returns null, the StreamReader constructor throws, and the
            // method returns ERROR_INVALID_OPERATION with every table unchanged.
            String _xmlLink = "RgbMotherboard.xmlFiles.sp.xml";

            // Once a load has succeeded, a call without bReload returns at once, even if it asks
            // for a different szMcuType.
            if (!bReload)
            {
                if (bSpXmlLoaded)
                {
                    return ret;
                }
            }

            try
            {
                // Comments in the resource are dropped while it is read.
                settings.IgnoreComments = true;
                using (StreamReader sr = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(_xmlLink)))
                using (XmlReader reader = XmlReader.Create(sr, settings))
                {
                    docXml.Load(reader);

                    // szMcuType is placed in the XPath as an element name. A missing section
                    // yields an empty list and leaves that table as it was. Text that is not a
                    // valid name raises an exception, which the catch below handles.
                    XmlNodeList xNodesPluse = docXml.SelectNodes(string.Format("html/{0}/Breathing/sp", szMcuType));
                    // i advances only on a successful parse. A node with a non-integer value is
                    // skipped and the next good node takes its row; rows past the last good node
                    // keep their earlier values.
                    i = 0;
                    foreach (XmlNode xNode in xNodesPluse)
                    {
                        int int1 = 0, int2 = 0;
                        // A missing attribute makes the indexer return null, and reading Value
                        // then throws. That ends the whole load at this point, with earlier tables
                        // already overwritten.
                        string strNodeData1 = xNode.Attributes["wtBase0"].Value;
                        string strNodeData2 = xNode.Attributes["wtBase1"].Value;

                        bool result1 = int.TryParse(strNodeData1, out int1);
                        bool result2 = int.TryParse(strNodeData2, out int2);

                        if (result1 && result2)
                        {
                            // An eleventh good node writes to row 10 and throws
                            // IndexOutOfRangeException. This is caught like any other failure.
                            PluseTiming[i, 0] = int1;
                            PluseTiming[i, 1] = int2;
                            i++;
                        }
                    }

                    // Flash rows are written only when all three attributes parse.
                    XmlNodeList xNodesFlash = docXml.SelectNodes(string.Format("html/{0}/Flash/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesFlash)
                    {
                        int int1 = 0, int2 = 0, int3 = 0;
                        string strNodeData1 = xNode.Attributes["wtBase0"].Value;
                        string strNodeData2 = xNode.Attributes["wtBase1"].Value;
                        string strNodeData3 = xNode.Attributes["wtBase2"].Value;

                        bool result1 = int.TryParse(strNodeData1, out int1);
                        bool result2 = int.TryParse(strNodeData2, out int2);
                        bool result3 = int.TryParse(strNodeData3, out int3);

                        if (result1 && result2 && result3)
                        {
                            FlashTiming[i, 0] = int1;
                            FlashTiming[i, 1] = int2;
                            FlashTiming[i, 2] = int3;
                            i++;
                        }
                    }

                    // DFlash is read exactly like Flash, into its own table.
                    XmlNodeList xNodesDFlash = docXml.SelectNodes(string.Format("html/{0}/DFlash/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesDFlash)
                    {
                        int int1 = 0, int2 = 0, int3 = 0;
                        string strNodeData1 = xNode.Attributes["wtBase0"].Value;
                        string strNodeData2 = xNode.Attributes["wtBase1"].Value;
                        string strNodeData3 = xNode.Attributes["wtBase2"].Value;

                        bool result1 = int.TryParse(strNodeData1, out int1);
                        bool result2 = int.TryParse(strNodeData2, out int2);
                        bool result3 = int.TryParse(strNodeData3, out int3);

                        if (result1 && result2 && result3)
                        {
                            DFlashTiming[i, 0] = int1;
                            DFlashTiming[i, 1] = int2;
                            DFlashTiming[i, 2] = int3;
                            i++;
                        }
                    }

                    XmlNodeList xNodesCycle = docXml.SelectNodes(string.Format("html/{0}/Cycle/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesCycle)
                    {
                        int int1 = 0;
                        // Single-column sections read only wtBase0; any other attributes are
                        // ignored.
                        if (int.TryParse(xNode.Attributes["wtBase0"].Value, out int1))
                        {
                            CycleTiming[i] = int1;
                            i++;
                        }
                    }

                    XmlNodeList xNodesWave = docXml.SelectNodes(string.Format("html/{0}/Wave/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesWave)
                    {
                        int int1 = 0;
                        if (int.TryParse(xNode.Attributes["wtBase0"].Value, out int1))
                        {
                            WaveTiming[i] = int1;
                            i++;
                        }
                    }

                    XmlNodeList xNodesStarSlide = docXml.SelectNodes(string.Format("html/{0}/StarSlide/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesStarSlide)
                    {
                        int int1 = 0;
                        if (int.TryParse(xNode.Attributes["wtBase0"].Value, out int1))
                        {
                            StarSlideTiming[i] = int1;
                            i++;
                        }
                    }

                    // Meteor and DoubleMeteor rows need both wtBase0 and wtBase1 to parse.
                    XmlNodeList xNodesMeteor = docXml.SelectNodes(string.Format("html/{0}/Meteor/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesMeteor)
                    {
                        int int1 = 0, int2 = 0;
                        string strNodeData1 = xNode.Attributes["wtBase0"].Value;
                        string strNodeData2 = xNode.Attributes["wtBase1"].Value;

                        bool result1 = int.TryParse(strNodeData1, out int1);
                        bool result2 = int.TryParse(strNodeData2, out int2);

                        if (result1 && result2)
                        {
                            MeteorTiming[i, 0] = int1;
                            MeteorTiming[i, 1] = int2;
                            i++;
                        }
                    }

                    XmlNodeList xNodesShake = docXml.SelectNodes(string.Format("html/{0}/Shaking/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesShake)
                    {
                        int int1 = 0;
                        if (int.TryParse(xNode.Attributes["wtBase0"].Value, out int1))
                        {
                            ShakingTiming[i] = int1;
                            i++;
                        }
                    }

                    XmlNodeList xNodesExplode = docXml.SelectNodes(string.Format("html/{0}/Explode/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesExplode)
                    {
                        int int1 = 0;
                        if (int.TryParse(xNode.Attributes["wtBase0"].Value, out int1))
                        {
                            ExplodeTiming[i] = int1;
                            i++;
                        }
                    }

                    XmlNodeList xNodesRecover = docXml.SelectNodes(string.Format("html/{0}/Recover/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesRecover)
                    {
                        int int1 = 0;
                        if (int.TryParse(xNode.Attributes["wtBase0"].Value, out int1))
                        {
                            RecoverTiming[i] = int1;
                            i++;
                        }
                    }

                    XmlNodeList xNodesDMeteor = docXml.SelectNodes(string.Format("html/{0}/DoubleMeteor/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesDMeteor)
                    {
                        int int1 = 0, int2 = 0;
                        string strNodeData1 = xNode.Attributes["wtBase0"].Value;
                        string strNodeData2 = xNode.Attributes["wtBase1"].Value;

                        bool result1 = int.TryParse(strNodeData1, out int1);
                        bool result2 = int.TryParse(strNodeData2, out int2);

                        if (result1 && result2)
                        {
                            DoubleMeteorTiming[i, 0] = int1;
                            DoubleMeteorTiming[i, 1] = int2;
                            i++;
                        }
                    }

                    XmlNodeList xNodesCStack = docXml.SelectNodes(string.Format("html/{0}/ColorStack/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesCStack)
                    {
                        int int1 = 0;
                        if (int.TryParse(xNode.Attributes["wtBase0"].Value, out int1))
                        {
                            ColorStackTiming[i] = int1;
                            i++;
                        }
                    }

                    XmlNodeList xNodesRain = docXml.SelectNodes(string.Format("html/{0}/ColorRain/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesRain)
                    {
                        int int1 = 0;
                        if (int.TryParse(xNode.Attributes["wtBase0"].Value, out int1))
                        {
                            ColorRainTiming[i] = int1;
                            i++;
                        }
                    }

                    XmlNodeList xNodesTriC = docXml.SelectNodes(string.Format("html/{0}/TriColor/sp", szMcuType));
                    i = 0;
                    foreach (XmlNode xNode in xNodesTriC)
                    {
                        int int1 = 0;
                        if (int.TryParse(xNode.Attributes["wtBase0"].Value, out int1))
                        {
                            TriColorTiming[i] = int1;
                            i++;
                        }
                    }
                }

                // Reached only when no section threw. Later calls then skip loading unless bReload
                // is set.
                bSpXmlLoaded = true;
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown; the caller sees only the returned
                // code.
                LogFile.wrLog($"[ex129]: LEDTiming.LoadSpeedValFromXml(), {e.Message}");
                ret = ERROR_INVALID_OPERATION;
            }

            return ret;
        }
    }
}
