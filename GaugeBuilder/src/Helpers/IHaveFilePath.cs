namespace GaugeBuilder.Helpers
{
    /// <summary>
    /// Carries the path of an image file, so the part built from it needs no file prompt.
    /// </summary>
    public interface IHaveFilePath
    {
        string FilePath { get; set; }
    }
}
