// Host interfaces RGBFI.* that RGB_Motherboard implements for its host program (they stood nowhere in the first commit).
using System.Collections.Generic;
using RgbCommon;

namespace RGBFI
{
    public interface IRGBDev { }
    public interface ICorrection { }
    public interface IDStripLight { }
    public interface IRGBValCollection { }
}
