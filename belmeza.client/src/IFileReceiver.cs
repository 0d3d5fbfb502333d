namespace belmeza.client
{
    /// <summary>
    /// What the drop window hands the dropped files to.
    /// </summary>
    public interface IFileReceiver
    {
        string w(string g);
    }
}
