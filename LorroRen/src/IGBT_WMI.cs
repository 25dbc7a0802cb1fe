/*
 * Declares two interfaces, each exposing a WMI event that delivers NB_WMI_Notify_Data.
 */
namespace LorroRen
{
    public interface IGBT_WMI_NB_Interface
    {
        event IXTELIO_WMI_Event_delegate WMI_Event;
    }

    public interface IGBT_WMI_NOTIFY_NB_Interface
    {
        event IXTELIO_WMI_Event_delegate WMI_Event;
    }
}
