namespace Norrano.ULightingEffects.Win32
{
    /// <summary>
    /// Uses uint as its underlying type so it can be compared against native uint result codes.
    /// </summary>
    public enum GVLED_RESULT : uint
    {
        /// <summary>
        /// Implicit values run from 0 for success, so reordering the members changes their meaning.
        /// </summary>
        GV_LED_API_OK,
        GV_LED_API_FAIL,
        GV_LED_API_DEVICE_NOT_AVAILABLE
    }
}
