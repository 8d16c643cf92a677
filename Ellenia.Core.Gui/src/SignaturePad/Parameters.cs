namespace Ellenia.Core.Gui.SignaturePad
{
    /// <summary>
    /// How the pad draws: the pen's width in pixels.
    /// </summary>
    public class Parameters
    {
        public int PenSize { get; set; }
    }

    /// <summary>
    /// The pad connected: its model name.
    /// </summary>
    public class ConnectInfo
    {
        public string ModelName { get; set; }
    }
}
