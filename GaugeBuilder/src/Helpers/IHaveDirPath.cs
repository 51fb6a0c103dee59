namespace GaugeBuilder.Helpers
{
    public interface IHaveDirPath
    {
        string DirPath { get; set; }
    }
}
