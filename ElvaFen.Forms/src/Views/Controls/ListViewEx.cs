using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Controls
{
    /// <summary>
    /// The app's list view; platform renderers can tell it from other lists.
    /// </summary>
    public class ListViewEx : ListView
    {
    }
}
