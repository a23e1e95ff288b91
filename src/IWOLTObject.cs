namespace WOL
{
    /// <summary>
    /// Marks the objects of a workspace (hosts and folders).
    /// </summary>
    public interface IWOLTObject
    {
    }
}
