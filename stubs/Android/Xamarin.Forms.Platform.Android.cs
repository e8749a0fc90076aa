// Stand-in of Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android.dll, which needs Mono.Android): only
// what ElvaFen.Droid calls and what Xamarin.Forms Core needs to run, plus Platform.GetRenderer (real API), through
// which the host reaches the native view of an element to tap it. Forms.Init sets Device.PlatformServices
// (RuntimePlatform "Android", the main thread of Android.StandIn.MainThread), registers the assemblies'
// [assembly: ...] attributes (Registrar.RegisterAll) and answers page alerts and action sheets from
// StandInDevice.Current.Answers (accept when empty), recording each in StandInDevice.Current.Alerts. LoadApplication shows the
// application's pages: they get IsPlatformEnabled, Appearing/Disappearing as they come and go, a size, and the
// app's own renderers ([assembly: ExportRenderer]) for the elements that have one. Xamarin's stock renderers are
// not here: nothing is drawn.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Widget;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AView = Android.Views.View;
using StandInDevice = Android.StandIn.Device;

namespace Xamarin.Forms
{
    /// <summary>
    /// Init points Xamarin's main-thread work, its animation ticks and its timers at the shared
    /// MainThread queue, so they all run in the order the host drains them. LoadApplication builds
    /// a PlatformPages, which then stands in for the application's navigation. Each page it shows
    /// is attached together with all its logical children. Every element whose type has a
    /// registered renderer gets one, kept both in PlatformPages' own dictionary and in Platform's
    /// weak table. Platform.GetRenderer finds that renderer until Detach or Dispose removes and
    /// disposes it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        static readonly object AlertSubscriber = new object();

        public static Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(activity.Resources.Configuration.SmallestScreenWidthDp >= 600 ? TargetIdiom.Tablet : TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            // As in a new process, the app's [assembly: Dependency] classes are what DependencyService.Get answers.
            var register = typeof(DependencyService).GetMethods().Single(m => m.Name == nameof(DependencyService.Register) && m.GetGenericArguments().Length == 2);
            var implementors = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetCustomAttributesData())
                .Where(d => d.AttributeType == typeof(DependencyAttribute)).Select(d => (Type)d.ConstructorArguments[0].Value);
            foreach (var implementor in implementors)
            {
                foreach (var service in implementor.GetInterfaces())
                {
                    register.MakeGenericMethod(service, implementor).Invoke(null, null);
                }
            }

            MessagingCenter.Unsubscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(AlertSubscriber, Page.ActionSheetSignalName);
            MessagingCenter.Subscribe<Page, AlertArguments>(AlertSubscriber, Page.AlertSignalName, (page, args) => MainThread.Instance.Post(() =>
            {
                var buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToArray();
                args.SetResult(Answer(args.Title, args.Message, buttons) == args.Accept);
            }));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(AlertSubscriber, Page.ActionSheetSignalName, (page, args) => MainThread.Instance.Post(() =>
            {
                var buttons = (args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Destruction, args.Cancel }).Where(b => b != null).ToArray();
                args.SetResult(Answer(args.Title, null, buttons));
            }));
            IsInitialized = true;
        }

        static string Answer(string title, string message, string[] buttons)
        {
            var answers = StandInDevice.Current.Answers;
            var alert = new Alert { Title = title, Message = message, Buttons = buttons, Answer = answers.Count > 0 ? answers.Dequeue() : buttons.FirstOrDefault() };
            StandInDevice.Current.Alerts.Add(alert);
            return alert.Answer;
        }

        class ResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// The screen is fixed at 360 by 640 with a scaling factor of 1, whereas Xamarin's
            /// Android device info reports the real display's size and density.
            /// </summary>
            public override Size PixelScreenSize => new Size(360, 640);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 1;
        }

        class AndroidTicker : Ticker
        {
            Timer _timer;

            /// <summary>
            /// Ticks come from a thread-pool timer every 16 ms, each posted to the main-thread
            /// queue, unlike Xamarin's ticker, which is driven by an Android value animator.
            /// </summary>
            protected override void EnableTimer() => _timer = new Timer(_ => MainThread.Instance.Post(() => SendSignals()), null, 16, 16);

            protected override void DisableTimer()
            {
                _timer?.Dispose();
                _timer = null;
            }
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !MainThread.Instance.IsCurrent;

            /// <summary>
            /// Always Light here, whereas Xamarin reads the night-mode bits of the current Android
            /// configuration.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            public void BeginInvokeOnMainThread(Action action) => MainThread.Instance.Post(action);

            public Ticker CreateTicker() => new AndroidTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Medium => 17,
                NamedSize.Large => 22,
                NamedSize.Title => 24,
                NamedSize.Header => 96,
                NamedSize.Subtitle => 16,
                NamedSize.Caption => 12,
                _ => 14,
            };

            public Color GetNamedColor(string name) => Color.Default;

            /// <summary>
            /// Throws here, whereas Xamarin downloads the stream over HTTP.
            /// </summary>
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("The stand-in device has no network.");

            public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStorage();

            public void OpenUriAction(Uri uri) => Context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                void Tick(object _)
                {
                    if (callback())
                    {
                        MainThread.Instance.PostDelayed(Tick, null, interval);
                    }
                }
                MainThread.Instance.PostDelayed(Tick, null, interval);
            }

            public void QuitApplication() => (Context as global::Android.App.Activity)?.Finish();

            /// <summary>Nothing is drawn, so a view asks for room by a rough measure of its text.</summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = (view as Label)?.Text ?? (view as Button)?.Text;
                var size = text != null ? new Size(text.Length * 8 + 16, 40) : new Size(40, 40);
                return new SizeRequest(new Size(Math.Min(size.Width, widthConstraint), Math.Min(size.Height, heightConstraint)));
            }
        }

        /// <summary>Application.Properties and other isolated storage, under the app's files folder.</summary>
        class IsolatedStorage : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(StandInDevice.Current.FilesDir, ".__isolated", path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));

            public Task<Stream> OpenFileAsync(string path, System.IO.FileMode mode, System.IO.FileAccess access) => OpenFileAsync(path, mode, access, System.IO.FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, System.IO.FileMode mode, System.IO.FileAccess access, System.IO.FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IDisposable
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        static readonly System.Runtime.CompilerServices.ConditionalWeakTable<VisualElement, IVisualElementRenderer> Renderers = new System.Runtime.CompilerServices.ConditionalWeakTable<VisualElement, IVisualElementRenderer>();

        /// <summary>The renderer of the element while it is on screen; null when it has none.</summary>
        public static IVisualElementRenderer GetRenderer(VisualElement element) => Renderers.TryGetValue(element, out var renderer) ? renderer : null;

        internal static void SetRenderer(VisualElement element, IVisualElementRenderer renderer)
        {
            Renderers.Remove(element);
            if (renderer != null)
            {
                Renderers.Add(element, renderer);
            }
        }
    }

    public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context) : base(context)
        {
        }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public event EventHandler<ElementChangedEventArgs<TElement>> ElementChanged;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= OnElementPropertyChanged;
                old.SizeChanged -= OnElementSizeChanged;
            }
            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += OnElementPropertyChanged;
                Element.SizeChanged += OnElementSizeChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
        }

        Size _size;

        void OnElementSizeChanged(object sender, EventArgs e)
        {
            var old = _size;
            _size = new Size(Element.Width, Element.Height);
            SizeChanged((int)_size.Width, (int)_size.Height, (int)old.Width, (int)old.Height);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) => ElementChanged?.Invoke(this, e);

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= OnElementPropertyChanged;
                Element.SizeChanged -= OnElementSizeChanged;
            }
            base.Dispose(disposing);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            RemoveAllViews();
            AddView(control);
        }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(Context context) : base(context)
        {
        }
    }

    public abstract class PlatformEffect : PlatformEffect<global::Android.Views.ViewGroup, AView>
    {
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) => self.IsDefault
            ? new global::Android.Graphics.Color(0)
            : new global::Android.Graphics.Color((int)(self.A * 255) << 24 | (int)(self.R * 255) << 16 | (int)(self.G * 255) << 8 | (int)(self.B * 255));
    }

    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        Application _application;
        bool _started;

        public static int ToolbarResource { get; set; }

        internal PlatformPages Pages { get; private set; }

        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            var root = new LinearLayout(this);
            if (ToolbarResource != 0)
            {
                global::Android.Views.LayoutInflater.From(this).Inflate(ToolbarResource, root);
            }
            SetContentView(root);
            Pages = new PlatformPages(this, application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (_started)
            {
                _application?.SendResume();
            }
            else
            {
                _application?.SendStart();
            }
            _started = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            _application?.SendSleep();
        }

        protected override void OnDestroy()
        {
            Pages?.Dispose();
            base.OnDestroy();
        }

        protected override void OnNewIntent(Intent intent) => base.OnNewIntent(intent);

        protected override void OnActivityResult(int requestCode, global::Android.App.Result resultCode, Intent data) => base.OnActivityResult(requestCode, resultCode, data);

        public override void OnBackPressed()
        {
            if (Pages?.SendBackButtonPressed() != true)
            {
                base.OnBackPressed();
            }
        }
    }

    /// <summary>
    /// What Xamarin's Android Platform does for the pages, without drawing: keeps the modal stack (the
    /// application's navigation), enables each page and its elements, sends Appearing and Disappearing, lays the
    /// top page out on the screen, and creates and disposes the app's own renderers.
    /// </summary>
    sealed class PlatformPages : INavigation, IDisposable
    {
        readonly Context _context;
        readonly Application _application;
        readonly List<Page> _modals = new List<Page>();
        readonly Dictionary<Element, IVisualElementRenderer> _renderers = new Dictionary<Element, IVisualElementRenderer>();
        Page _root;

        public PlatformPages(Context context, Application application)
        {
            _context = context;
            _application = application;
            application.NavigationProxy.Inner = this;
            application.PropertyChanged += OnApplicationPropertyChanged;
            SetRoot(application.MainPage);
        }

        void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                SetRoot(_application.MainPage);
            }
        }

        Page Top => _modals.LastOrDefault() ?? _root;

        void SetRoot(Page page)
        {
            if (page == _root)
            {
                return;
            }
            foreach (var modal in _modals)
            {
                Detach(modal);
            }
            _modals.Clear();
            if (_root != null)
            {
                _root.SendDisappearing();
                Detach(_root);
            }
            _root = page;
            Show(page, null);
        }

        void Show(Page page, Page hidden)
        {
            if (page == null)
            {
                return;
            }
            Attach(page);
            hidden?.SendDisappearing();
            // Every page is laid out to the same fixed 360 by 584 rectangle, whereas Xamarin lays
            // pages out to the size of the activity's content view.
            page.Layout(new Rectangle(0, 0, 360, 584));
            page.SendAppearing();
            // As Xamarin's navigation page renderer does, the toolbar is hidden for a page without a navigation bar.
            var toolbar = ((global::Android.App.Activity)_context).FindViewById<AView>(global::Android.Content.Res.ResourceTable.Id("Id", "toolbar"));
            if (toolbar != null)
            {
                toolbar.Visibility = NavigationPage.GetHasNavigationBar((page as NavigationPage)?.CurrentPage ?? page) ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Gone;
            }
        }

        void Attach(Element element)
        {
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
                if (!_renderers.ContainsKey(element))
                {
                    var type = Registrar.Registered.GetHandlerType(element.GetType());
                    if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                    {
                        var renderer = (IVisualElementRenderer)Activator.CreateInstance(type, _context);
                        _renderers[element] = renderer;
                        Platform.SetRenderer(visual, renderer);
                        renderer.SetElement(visual);
                    }
                }
            }
            if (element is NavigationPage navigation)
            {
                navigation.Pushed -= OnPushed;
                navigation.Pushed += OnPushed;
                navigation.Popped -= OnPopped;
                navigation.Popped += OnPopped;
                navigation.PoppedToRoot -= OnPopped;
                navigation.PoppedToRoot += OnPopped;
            }
            if (element is Page page)
            {
                page.DescendantAdded -= OnDescendantAdded;
                page.DescendantAdded += OnDescendantAdded;
            }
            foreach (var child in element.LogicalChildren.ToArray())
            {
                Attach(child);
            }
        }

        void OnDescendantAdded(object sender, ElementEventArgs e) => Attach(e.Element);

        void Detach(Element element)
        {
            foreach (var child in element.LogicalChildren.ToArray())
            {
                Detach(child);
            }
            if (_renderers.TryGetValue(element, out var renderer))
            {
                _renderers.Remove(element);
                Platform.SetRenderer((VisualElement)element, null);
                renderer.Dispose();
            }
        }

        void OnPushed(object sender, NavigationEventArgs e)
        {
            var navigation = (NavigationPage)sender;
            var stack = navigation.Navigation.NavigationStack;
            var hidden = stack.Count > 1 ? stack[stack.Count - 2] : null;
            // As on Android, the pushed page is shown after the code that pushed it (e.g. a page's appearing) has returned.
            MainThread.Instance.Post(() => Show(e.Page, hidden));
        }

        void OnPopped(object sender, NavigationEventArgs e)
        {
            var navigation = (NavigationPage)sender;
            e.Page.SendDisappearing();
            Detach(e.Page);
            Show(navigation.CurrentPage, null);
        }

        public bool SendBackButtonPressed()
        {
            var top = _modals.LastOrDefault();
            if (top == null)
            {
                return _root?.SendBackButtonPressed() ?? false;
            }
            if (!top.SendBackButtonPressed())
            {
                PopModalAsync(true);
            }
            return true;
        }

        public IReadOnlyList<Page> ModalStack => _modals;

        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);

        /// <summary>
        /// The animated flag is ignored and the returned task is already complete, unlike Xamarin,
        /// which can animate the push and completes the task only once it is done.
        /// </summary>
        public Task PushModalAsync(Page modal, bool animated)
        {
            var hidden = Top;
            _modals.Add(modal);
            modal.Parent = _application;
            Show(modal, hidden);
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);

        public Task<Page> PopModalAsync(bool animated)
        {
            var modal = _modals.Last();
            _modals.Remove(modal);
            modal.SendDisappearing();
            Detach(modal);
            modal.Parent = null;
            Show(Top, null);
            return Task.FromResult(modal);
        }

        public Task PushAsync(Page page) => PushAsync(page, true);

        public Task PushAsync(Page page, bool animated) => throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        public Task<Page> PopAsync() => PopAsync(true);

        public Task<Page> PopAsync(bool animated) => throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");

        public Task PopToRootAsync() => PopToRootAsync(true);

        public Task PopToRootAsync(bool animated) => throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");

        public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");

        public void RemovePage(Page page) => throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");

        public void Dispose()
        {
            _application.PropertyChanged -= OnApplicationPropertyChanged;
            foreach (var renderer in _renderers.Values.ToArray())
            {
                renderer.Dispose();
            }
            _renderers.Clear();
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : global::Android.App.Activity
    {
    }
}
