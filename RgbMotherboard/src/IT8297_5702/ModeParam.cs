
/*
 * Bundles strip, lighting mode and speed, passed as the single object argument to the
 * frame-updating threads.
 */
namespace RgbMotherboard.IT8297_5702
{
    internal struct ModeParam
    {
        public LED_Strip ledstrip;
        public RgbCommon.LMode_8297 mode;
        public int speed;
        public ModeParam(LED_Strip _lstrip, RgbCommon.LMode_8297 _m, int _sp)
        {
            ledstrip = _lstrip;
            mode = _m;
            speed = _sp;
        }
    }
}
