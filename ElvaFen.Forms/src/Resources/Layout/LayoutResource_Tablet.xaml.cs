using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaFen.Forms.Resources.Layout
{
    /// <summary>
    /// Holds the tablet values of the device-dependent resources.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LayoutResource_Tablet : ContentView
    {
        public LayoutResource_Tablet()
        {
            InitializeComponent();
        }
    }
}
