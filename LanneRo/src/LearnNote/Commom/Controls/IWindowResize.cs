namespace LearnNote.Commom.Controls
{
    /// <summary>
    /// A window that WindowResizeUtils tells when a resize with its handle has ended.
    /// </summary>
    public interface IWindowResize
    {
        void OnWindowResized();
    }
}
