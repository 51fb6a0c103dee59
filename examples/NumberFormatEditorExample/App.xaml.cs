namespace NumberFormatEditorExample
{
    public partial class App : System.Windows.Application
    {
    }
}
