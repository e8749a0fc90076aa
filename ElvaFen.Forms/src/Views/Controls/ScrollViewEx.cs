using System;
using Xamarin.Forms;

namespace ElvaFen.Forms.Views.Controls
{
    /// <summary>
    /// A ScrollView that tells when the user starts and ends dragging; a platform renderer raises
    /// the events.
    /// </summary>
    public class ScrollViewEx : ScrollView
    {
        public event EventHandler DraggingStarted;
        public event EventHandler WillEndDragging;
    }
}
