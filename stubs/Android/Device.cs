// Stand-in for the Android host: the console device. It reads the app's resources from beside its
// assembly, runs the activities on one UI thread and lets a person use the app by typed commands.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    /// <summary>
    /// The app's resources: layouts, strings and manifest, named as the app's Resource class names
    /// them.
    /// </summary>
    internal static class AppResources
    {
        private static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        private static string _dir;
        private static Type _resource;
        private static Dictionary<string, string> _strings;

        internal static void Load(Assembly app)
        {
            _dir = Path.GetDirectoryName(app.Location);
            _resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            _strings = Directory.GetFiles(Path.Combine(_dir, "Resources", "values"), "*.xml")
                .SelectMany(f => XDocument.Load(f).Root.Elements("string"))
                .ToDictionary(e => (string)e.Attribute("name"), e => e.Value);
        }

        internal static int Value(string kind, string name)
            => (int)(_resource.GetNestedType(kind).GetField(name)?.GetValue(null) ?? throw new ArgumentException("no " + kind + " " + name));

        private static string Name(string kind, int value)
            => _resource.GetNestedType(kind).GetFields().First(f => (int)f.GetValue(null) == value).Name;

        /// <summary>
        /// An unknown id throws InvalidOperationException from First here, unlike Android, which
        /// throws Resources.NotFoundException.
        /// </summary>
        internal static string GetString(int resId) => _strings[Name("String", resId)];

        internal static string Resolve(string text) => text != null && text.StartsWith("@string/") ? _strings[text.Substring(8)] : text;

        internal static string Manifest(XName attribute)
            => (string)XDocument.Load(Path.Combine(_dir, "Properties", "AndroidManifest.xml")).Root.Attribute(attribute);

        internal static View Inflate(int layout)
            => Build(XDocument.Load(Path.Combine(_dir, "Resources", "layout", Name("Layout", layout) + ".xml")).Root);

        private static View Build(XElement element)
        {
            // Only classes in Android.Widget can be inflated, and only the id and text attributes
            // are read. Android's inflater, by contrast, also takes fully qualified view classes
            // and applies layout, visibility and other attributes.
            var view = (View)Activator.CreateInstance(Type.GetType("Android.Widget." + element.Name.LocalName, true));
            var id = (string)element.Attribute(A + "id");
            if (id != null)
            {
                view.IdName = id.Substring(id.IndexOf('/') + 1);
                view.Id = Value("Id", view.IdName);
            }
            if (view is TextView text)
            {
                text.Text = Resolve((string)element.Attribute(A + "text"));
            }
            foreach (var child in element.Elements())
            {
                ((ViewGroup)view).Children.Add(Build(child));
            }
            return view;
        }
    }

    /// <summary>
    /// The UI thread, as Android's main looper: posted work runs on it in order, async handlers
    /// resume on it, and it counts what is queued or running so that the device knows when the
    /// app is idle.
    /// </summary>
    internal sealed class UiThread : SynchronizationContext
    {
        private readonly BlockingCollection<(SendOrPostCallback, object)> _queue = new BlockingCollection<(SendOrPostCallback, object)>();
        private readonly Thread _thread;
        private int _busy;
        private DateTime _lastBusy = DateTime.UtcNow;

        public UiThread()
        {
            _thread = new Thread(Loop) { IsBackground = true, Name = "UI" };
            _thread.Start();
        }

        public bool IsCurrent => Thread.CurrentThread == _thread;

        public bool IsIdle(TimeSpan quiet) => Volatile.Read(ref _busy) == 0 && DateTime.UtcNow - _lastBusy > quiet;

        private void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (callback, state) in _queue.GetConsumingEnumerable())
            {
                try
                {
                    callback(state);
                }
                catch (Exception e)
                {
                    Device.Print("crash: " + e);
                }
                finally
                {
                    OperationCompleted();
                }
            }
        }

        /// <summary>
        /// Unlike the base SynchronizationContext, which queues work to the thread pool, Post here
        /// queues it to the one UI thread in order and counts it as busy until it has run.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            OperationStarted();
            _queue.Add((d, state));
        }

        /// <summary>
        /// Unlike the base class, which runs the callback at once on the calling thread, Send here
        /// queues it behind all posted work and blocks the caller until the UI thread has run it.
        /// </summary>
        public override void Send(SendOrPostCallback d, object state)
        {
            using var done = new ManualResetEventSlim();
            Post(s => { try { d(s); } finally { done.Set(); } }, state);
            done.Wait();
        }

        /// <summary>
        /// The base class does nothing here. This count is raised for each post and for each async
        /// operation the app reports on this context, and it keeps IsIdle false until all of them
        /// complete.
        /// </summary>
        public override void OperationStarted() => Interlocked.Increment(ref _busy);

        public override void OperationCompleted()
        {
            _lastBusy = DateTime.UtcNow;
            Interlocked.Decrement(ref _busy);
        }

        public override SynchronizationContext CreateCopy() => this;
    }

    /// <summary>
    /// The console device: it starts an activity, then runs commands, one a line, and after each
    /// waits until the app is idle and prints the screen.
    /// </summary>
    public static class Device
    {
        private static readonly UiThread Ui = new UiThread();
        private static readonly List<Activity> Activities = new List<Activity>();
        private static readonly StringBuilder Log = new StringBuilder();
        internal static readonly List<DialogFragment> Dialogs = new List<DialogFragment>();

        /// <summary>Where the device prints; everything printed is also returned by Start and Do.</summary>
        public static TextWriter Out { get; set; } = Console.Out;

        public static Activity Top => Activities.LastOrDefault();

        internal static void Print(string text)
        {
            lock (Log)
            {
                Log.AppendLine(text);
                Out.WriteLine(text);
            }
        }

        /// <summary>
        /// Starts the app's MainLauncher activity, then reads commands until quit or the end of
        /// the input.
        /// </summary>
        public static void Run(Assembly app, TextReader input)
        {
            var launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Start(new Intent(null, launcher));
            string line;
            while ((line = input.ReadLine()?.Trim()) != null && line != "quit")
            {
                if (line.Length > 0)
                {
                    Do(line);
                }
            }
        }

        /// <summary>Starts the intent's activity on an empty device; returns what was printed.</summary>
        public static string Start(Intent intent)
        {
            AppResources.Load(intent.Component.Assembly);
            return Run(() =>
            {
                Activities.Clear();
                Dialogs.Clear();
                StartActivity(intent);
            }, TimeSpan.FromSeconds(1));
        }

        /// <summary>Runs one command; returns what was printed, the screen last.</summary>
        public static string Do(string command) => Run(() => Command(command.Split(' ', 3)), TimeSpan.FromMilliseconds(150));

        private static string Run(Action action, TimeSpan quiet)
        {
            int start;
            lock (Log)
            {
                start = Log.Length;
            }
            Ui.Send(_ => action(), null);
            var end = DateTime.UtcNow.AddSeconds(30);
            while (!Ui.IsIdle(quiet) && DateTime.UtcNow < end)
            {
                Thread.Sleep(10);
            }
            Ui.Send(_ => Print(Screen()), null);
            lock (Log)
            {
                return Log.ToString(start, Log.Length - start);
            }
        }

        private static void Command(string[] words)
        {
            try
            {
                switch (words[0])
                {
                    case "type":
                        var field = (TextView)Find(words[1]);
                        if (Usable(field))
                        {
                            field.Text = words.Length > 2 ? words[2] : "";
                        }
                        break;
                    case "tap":
                        var target = Find(words[1]);
                        if (Usable(target))
                        {
                            target.PerformClick();
                        }
                        break;
                    case "item":
                        ((ListView)Find(words[1])).PerformItemClick(null, int.Parse(words[2]), int.Parse(words[2]));
                        break;
                    case "rowtap":
                        var row = words[2].Split(' ');
                        var list = (ListView)Find(words[1]);
                        var view = list.Adapter.GetView(int.Parse(row[0]), null, list).FindViewById<View>(AppResources.Value("Id", row[1]));
                        if (Usable(view))
                        {
                            view.PerformClick();
                        }
                        break;
                    case "back":
                        Top.OnBackPressed();
                        break;
                    default:
                        Print("commands: type <viewId> <text> | tap <viewId> | item <listViewId> <position> | rowtap <listViewId> <position> <viewId> | back | quit");
                        break;
                }
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is InvalidCastException || e is NullReferenceException)
            {
                Print("no such view or row: " + string.Join(" ", words));
            }
        }

        private static bool Usable(View view)
        {
            if (view != null && !view.Enabled)
            {
                Print(view.IdName + " is disabled");
            }
            return view?.Enabled ?? throw new ArgumentException();
        }

        /// <summary>A view of the dialog shown, else of the screen.</summary>
        private static View Find(string idName)
        {
            var id = AppResources.Value("Id", idName);
            return Dialogs.Select(d => d.View?.FindViewById<View>(id)).LastOrDefault(v => v != null) ?? Top?.FindViewById<View>(id);
        }

        private static string Screen()
        {
            var screen = new StringBuilder(Top == null ? "== (no activity)\n" : "== " + Top.GetType().Name + ": " + Top.Title + "\n");
            foreach (var view in (Top?.Content?.All() ?? Enumerable.Empty<View>()).Concat(Dialogs.SelectMany(d => d.View.All())).Where(v => v.IdName != null))
            {
                if (view is ListView list)
                {
                    var count = list.Adapter?.Count ?? 0;
                    screen.AppendLine(view.IdName + " ListView " + count + " rows");
                    for (var i = 0; i < count; i++)
                    {
                        var texts = list.Adapter.GetView(i, null, list).All().OfType<TextView>().Where(t => t.IdName != null);
                        screen.AppendLine("  [" + i + "] " + string.Join(" ", texts.Select(t => t.IdName + "=\"" + t.Text + "\"")));
                    }
                }
                else
                {
                    screen.AppendLine(view.IdName + " " + view.GetType().Name + (view is TextView text ? " \"" + text.Text + "\"" : "") + (view.Enabled ? "" : " disabled"));
                }
            }
            return screen.ToString().TrimEnd();
        }

        internal static void RunOnUiThread(Action action)
        {
            if (Ui.IsCurrent)
            {
                action();
            }
            else
            {
                Ui.Post(_ => action(), null);
            }
        }

        /// <summary>
        /// Makes the intent's activity and calls OnCreate then OnResume; an activity with NoHistory
        /// under it goes. An intent with an action and no class is printed, for the system to take.
        /// </summary>
        internal static void StartActivity(Intent intent) => RunOnUiThread(() =>
        {
            if (intent.Component == null)
            {
                Print("intent: " + intent.Action + " " + intent.Type + " " + intent.Data);
                return;
            }
            if (Top != null && Top.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
            {
                Activities.Remove(Top);
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Title = AppResources.Resolve(intent.Component.GetCustomAttribute<ActivityAttribute>()?.Label);
            Activities.Add(activity);
            // Only OnCreate and OnResume run, unlike Android, which also calls OnStart between
            // them and pauses and stops the activity it covers.
            activity.OnCreate(null);
            activity.OnResume();
        });

        /// <summary>Removes the activity; when it was on top, the one below resumes.</summary>
        internal static void Finish(Activity activity)
        {
            var top = Top == activity;
            // The finished activity gets no OnPause or OnDestroy here, unlike Android.
            if (Activities.Remove(activity) && top && Top != null)
            {
                Top.OnResume();
            }
        }
    }
}
