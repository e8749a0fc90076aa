// Stand-in of Mono.Android's Android.Views and Android.Widget, and of the Toolbar of Android.Support.V7.AppCompat:
// only the members ElvaFen.Droid calls, plus PerformClick/PerformLongClick (real Android API) through which the
// host taps a view. Views form a tree that nothing draws. LayoutInflater builds that tree from the app's
// Resources/layout XML (view classes and android:id only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        Outside = 4,
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        readonly float _x;
        readonly float _y;

        MotionEvent(MotionEventActions action, float x, float y)
        {
            Action = action;
            _x = x;
            _y = y;
        }

        public MotionEventActions Action { get; }

        /// <summary>Where the touch is, relative to the view's left and top.</summary>
        public float GetX() => _x;

        public float GetY() => _y;

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) => new MotionEvent(action, x, y);
    }

    public class View : Java.Lang.Object
    {
        IOnClickListener _onClick;
        IOnLongClickListener _onLongClick;

        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public int Id { get; set; }
        public bool Selected { get; set; }
        public bool Clickable { get; set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public ViewStates Visibility { get; set; }
        public ViewGroup Parent { get; internal set; }
        public Drawable Background { get; private set; }
        public string ContentDescription { get; set; }

        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;

        public void SetOnClickListener(IOnClickListener l) => _onClick = l;
        public void SetOnLongClickListener(IOnLongClickListener l) => _onLongClick = l;

        /// <summary>
        /// Both the listener and the Click handlers run here. In Mono.Android, subscribing to Click
        /// sets the view's one click listener, so the later of the two replaces the other.
        /// </summary>
        public bool PerformClick()
        {
            _onClick?.OnClick(this);
            Click?.Invoke(this, EventArgs.Empty);
            return _onClick != null || Click != null;
        }

        public bool PerformLongClick()
        {
            var handled = _onLongClick?.OnLongClick(this) ?? false;
            // Handlers always get Handled true, and what they set is ignored; any subscriber makes
            // the result true. Mono.Android instead returns the handler's Handled.
            LongClick?.Invoke(this, new LongClickEventArgs(true));
            return handled || LongClick != null;
        }

        /// <summary>
        /// Only Touch handlers see the event: no OnTouchEvent runs and no click follows a Down and
        /// an Up, unlike Android.
        /// </summary>
        public bool DispatchTouchEvent(MotionEvent e)
        {
            var args = new TouchEventArgs(true, e);
            Touch?.Invoke(this, args);
            return Touch != null && args.Handled;
        }

        public void SetBackground(Drawable background) => Background = background;

        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        /// <summary>
        /// The color is dropped and Background stays as it was, whereas Android replaces the
        /// background with a ColorDrawable.
        /// </summary>
        public void SetBackgroundColor(Android.Graphics.Color color)
        {
        }

        public void Invalidate()
        {
        }

        public virtual T FindViewById<T>(int id) where T : View => Id == id ? this as T : null;

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
        }

        internal void SizeChanged(int w, int h, int oldw, int oldh) => OnSizeChanged(w, h, oldw, oldh);

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => _children[index];

        public void AddView(View child)
        {
            child.Parent = this;
            _children.Add(child);
        }

        /// <summary>
        /// Removed children keep their Parent here; Android clears it.
        /// </summary>
        public void RemoveAllViews() => _children.Clear();

        public override T FindViewById<T>(int id) => base.FindViewById<T>(id) ?? _children.Select(c => c.FindViewById<T>(id)).FirstOrDefault(v => v != null);
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Context _context;

        LayoutInflater(Context context)
        {
            _context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        /// <summary>
        /// The inflated view is returned even when root is given, whereas Android's Inflate
        /// attaches the view to root and returns root.
        /// </summary>
        public View Inflate(int resource, ViewGroup root)
        {
            var view = Create(XDocument.Load(ResourceTable.File("Layout", ResourceTable.Name("Layout", resource))).Root);
            root?.AddView(view);
            return view;
        }

        View Create(XElement element)
        {
            var name = element.Name.LocalName.Split('.').Last();
            var type = typeof(View).Assembly.GetTypes().First(t => t.Name == name && typeof(View).IsAssignableFrom(t));
            var view = (View)Activator.CreateInstance(type, _context);
            var id = (string)element.Attribute(AndroidNs + "id");
            if (id != null)
            {
                view.Id = ResourceTable.Id("Id", id.Substring(id.IndexOf('/') + 1));
            }
            // An "invisible" value leaves the view Visible here, unlike Android.
            if (element.Attribute(AndroidNs + "visibility")?.Value == "gone")
            {
                view.Visibility = ViewStates.Gone;
            }
            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).AddView(Create(child));
            }
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
        public ColorStateList TextColors { get; private set; }
        public Android.Text.TextUtils.TruncateAt Ellipsize { get; set; }
        public int MaxLines { get; private set; }

        public void SetTextColor(ColorStateList colors) => TextColors = colors;

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
            Clickable = true;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;

        public void SetImageResource(int resId) => Drawable = new Drawable(ResourceTable.Name("Drawable", resId));

        public ScaleType Scale { get; private set; }

        public void SetScaleType(ScaleType scaleType) => Scale = scaleType;

        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType()
            {
            }

            public static ScaleType CenterCrop { get; } = new ScaleType();
            public static ScaleType FitCenter { get; } = new ScaleType();
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : Android.Views.ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }
    }
}
