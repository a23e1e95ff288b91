namespace WOL
{
    /// <summary>
    /// The UPnP library that WOLApp.UPnPLib holds; none is loaded on the phone.
    /// </summary>
    public interface IUPnPLib
    {
    }
}
