using System.Diagnostics;
using System.Reflection;
using System.Windows;

namespace GaugeBuilder.View
{
    /// <summary>
    /// Shows the product name and version of the program.
    /// </summary>
    public partial class GaugeAboutWindow : Window
    {
        public GaugeAboutWindow()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
            var assembly = Assembly.GetExecutingAssembly();
            ProductText.Text = assembly.GetCustomAttribute<AssemblyProductAttribute>().Product;
            VersionText.Text = "Version " + FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
        }
    }
}
