/*
 * Holds one light layout entry as fourteen strings set positionally by one constructor; nothing is
 * parsed or checked, so sizes, positions and margins stay text.
 */
using RgbCommon;
namespace RgbMotherboard {
/// <summary>
/// Manufacturer specific structure for storing light layout info for ARGB LED strips
/// </summary>
struct LightLayoutInfo {
    /// <summary>
    /// All fields are public and mutable; a default instance leaves every one null.
    /// </summary>
    public string
      szZone,
      szType,
      szlType,
      szLinkTo,
      szPinNum,
      szSize,
      szLeft,
      szTop,
      szTag,
      szBubType,
      szBubLeft,
      szBubTop,
      szMargin_Top,
      szMargin_Side;

    /// <summary>
    /// Every parameter is a string, so swapped arguments such as left and top still compile.
    /// </summary>
    public LightLayoutInfo(string _zone, string _type, string _ltype, string _linkage,
      string _pin_num, string _size, string _left, string _top, string _tag,
      string _bub_type, string _bub_left, string _bub_top, string _marg_top,
      string _marg_side
    ) {
        szZone = _zone;
        szType = _type;
        szlType = _ltype;
        szLinkTo = _linkage;
        szPinNum = _pin_num;
        szSize = _size;
        szLeft = _left;
        szTop = _top;
        szTag = _tag;
        szBubType = _bub_type;
        szBubLeft = _bub_left;
        szBubTop = _bub_top;
        szMargin_Top = _marg_top;
        szMargin_Side = _marg_side;
    }
}
}
