using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElvaFen.Forms.Resources.Layout
{
    /// <summary>
    /// Holds the phone values of the device-dependent resources.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LayoutResource_Phone : ContentView
    {
        public LayoutResource_Phone()
        {
            InitializeComponent();
        }
    }
}
