/*
 * Tests whether a text contains "CPU", compared with the invariant culture and ignoring case.
 */
namespace MB.CPNT.EZTune.Fan
{
    static class FanTextConverter
    {
        public const string TXT_CPU = "CPU";
        public static bool IsCPU(string targetText)
        {
            // True wherever the text occurs, so "Fan CPU" and "cpu_opt" both give true.
            return targetText.IndexOf(TXT_CPU, System.StringComparison.InvariantCultureIgnoreCase) >= 0;
        }

        public static bool IsCPUByIndexOf(string targetText)
        {
            // True only when the text starts with "CPU": "cpu fan" gives true, while "Fan CPU"
            // gives false because the index is 4.
            return IndexOfCPU(targetText) == 0;
        }

        public static int IndexOfCPU(string targetText)
        {
            // Returns -1 when "CPU" is absent; a null targetText throws NullReferenceException.
            return targetText.IndexOf(TXT_CPU, System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
