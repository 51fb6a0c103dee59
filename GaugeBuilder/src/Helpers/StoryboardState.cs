namespace GaugeBuilder.Helpers
{
    public enum StoryboardState
    {
        Stopped,
        Started,
        Paused
    }
}
