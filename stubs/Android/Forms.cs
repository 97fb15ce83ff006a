/*
 * Stand-in for the Xamarin.Forms Android platform (Xamarin.Forms.Platform.Android), which needs
 * Mono.Android and can't run here. Forms.Init does for the shared code what the platform does:
 * platform services for Android on the calling thread's synchronization context (the host's main
 * loop), the system resources provider, the app's [assembly: ExportRenderer] renderers and
 * Forms.Context. Opening a URI prints one line naming it. Renderers get their element and a plain
 * native view; nothing is drawn.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static Android.Content.Context Context { get; private set; }

        public static void Init(Activity activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices(SynchronizationContext.Current);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class AndroidPlatformServices : IPlatformServices
        {
            static readonly HttpClient http = new HttpClient();
            readonly SynchronizationContext mainThread;

            public AndroidPlatformServices(SynchronizationContext mainThread)
            {
                this.mainThread = mainThread ?? new SynchronizationContext();
            }

            public bool IsInvokeRequired => SynchronizationContext.Current != mainThread;
            public string RuntimePlatform => Device.Android;
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => mainThread.Post(_ => action(), null);

            public Ticker CreateTicker() => new MainThreadTicker(this);

            public System.Reflection.Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            /// <summary>
            /// Sizes come from a fixed table indexed by the NamedSize value, and the element type
            /// and useOldSizes are ignored. Xamarin.Forms on Android can vary the size with both.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) =>
                new[] { 14.0, 12.0, 14.0, 18.0, 22.0, 16.0, 20.0, 16.0, 14.0, 12.0 }[(int)size];

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => http.GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => new AppStorage();

            /// <summary>
            /// Only prints the URI. Xamarin.Forms on Android starts a view intent, so another app
            /// opens it.
            /// </summary>
            public void OpenUriAction(Uri uri) => Console.WriteLine($"[device] open {uri}");

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => BeginInvokeOnMainThread(() =>
                {
                    if (!callback())
                        timer.Dispose();
                }), null, interval, interval);
            }

            public void QuitApplication()
            {
            }

            /// <summary>
            /// Every view measures 100 by 20 whatever the constraints, whereas Xamarin.Forms
            /// measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));
        }

        /// <summary>The app's private files, under DEVICE_DATA/files.</summary>
        class AppStorage : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(Android.Content.Context.DataFolder, "files", path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.None);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        class MainThreadTicker : Ticker
        {
            readonly AndroidPlatformServices services;
            Timer timer;

            public MainThreadTicker(AndroidPlatformServices services)
            {
                this.services = services;
            }

            protected override void EnableTimer() =>
                timer = new Timer(_ => services.BeginInvokeOnMainThread(() => SendSignals(16)), null, 16, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsApplicationActivity : Activity
    {
        public void LoadApplication(Application application)
        {
            // Only sets Application.Current. The Xamarin.Forms activity also builds the platform
            // and shows the application's MainPage, which does not happen here.
            Application.Current = application;
        }
    }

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

    public interface IVisualElementRenderer : IRegisterable
    {
        VisualElement Element { get; }
        global::Android.Views.View View { get; }
        void SetElement(VisualElement element);
    }

    public abstract class ViewRenderer<TView, TNativeView> : global::Android.Views.ViewGroup, IVisualElementRenderer
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer() : base(Forms.Context)
        {
        }

        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;
        global::Android.Views.View IVisualElementRenderer.View => Control;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
                oldElement.PropertyChanged -= OnElementPropertyChanged;
            Element = (TView)element;
            Element.PropertyChanged += OnElementPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TView>(oldElement, Element));
        }

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
            AddView(control);
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
    }

    public static class Platform
    {
        /// <summary>Makes the renderer registered for the element's type and hands it the element.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, global::Android.Content.Context context)
        {
            // Gives null when no renderer is registered for the element's type, and the context
            // argument is unused. Xamarin.Forms falls back to a default renderer built with that
            // context.
            var rendererType = Registrar.Registered.GetHandlerTypeForObject(element);
            if (rendererType == null)
                return null;
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(rendererType);
            renderer.SetElement(element);
            return renderer;
        }
    }
}
