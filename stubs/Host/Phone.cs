/*
 * Stand-in for the phone that runs the app: what Android and the Xamarin.Forms Android platform
 * do around the app's code, played in text. It starts the manifest's launcher activity on a main
 * loop of its own, sends Appearing and Disappearing as the visible page changes, holds the app's
 * alerts and action sheets until they are answered, and shows the visible page as text. The text
 * host and the tests drive the app through it with the same commands.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Host
{
    public sealed class Phone : IDisposable
    {
        /// <summary>The assembly that the app's package installs.</summary>
        const string AppAssembly = "TwitterFollowers";

        readonly MainLoop loop = new MainLoop();
        readonly List<object> dialogs = new List<object>();
        readonly ConditionalWeakTable<VisualElement, IVisualElementRenderer> renderers = new ConditionalWeakTable<VisualElement, IVisualElementRenderer>();
        Page mainPage, visible;

        public Phone()
        {
            // Work posted to this context waits in the loop's queue and runs only inside Settle or
            // NativeItems, unlike Android's main looper, which runs it without being asked.
            SynchronizationContext.SetSynchronizationContext(loop);
            // Alerts and action sheets are kept in this list instead of being shown as Android
            // dialogs; while one waits, every line answers the first, and no command runs.
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => dialogs.Add(alert));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, sheet) => dialogs.Add(sheet));
        }

        public bool Closed { get; private set; }

        /// <summary>Creates the launcher activity named in the app's manifest, as the launcher does.</summary>
        public void Start()
        {
            var activity = (Activity)Activator.CreateInstance(Assembly.Load(AppAssembly).GetType(Context.LauncherActivity, true));
            activity.PerformCreate(null);
            Settle();
        }

        /// <summary>Runs one command, or answers the open dialog with the line.</summary>
        public void Do(string line)
        {
            if (dialogs.Count > 0)
            {
                Answer(line);
                Settle();
                return;
            }
            var space = line.IndexOf(' ');
            var verb = space < 0 ? line : line.Substring(0, space);
            var argument = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
            var screen = Read(visible);
            Action action = null;
            int position;
            switch (verb)
            {
                case "type": if (screen.Entry != null) action = () => screen.Entry.Text = argument; break;
                case "enter": if (screen.Entry != null) action = () => ((IEntryController)screen.Entry).SendCompleted(); break;
                case "tap": screen.Taps.TryGetValue(argument, out action); break;
                case "pick": if (int.TryParse(argument, out position) && position >= 1 && position <= screen.Picks.Count) action = screen.Picks[position - 1]; break;
                case "refresh": action = screen.Refresh; break;
                case "back": action = () => Closed = !mainPage.SendBackButtonPressed(); break;
                case "quit": action = () => Closed = true; break;
            }
            if (action == null)
                Console.WriteLine($"can't '{line}' here; commands: type TEXT, enter, tap TEXT, pick N, refresh, back, quit");
            action?.Invoke();
            Settle();
        }

        /// <summary>Prints the open dialog, or else the visible page.</summary>
        public void Show()
        {
            if (dialogs.Count == 0)
            {
                Console.WriteLine(string.Join(Environment.NewLine, Read(visible).Lines));
                return;
            }
            var alert = dialogs[0] as AlertArguments;
            var sheet = dialogs[0] as ActionSheetArguments;
            Console.WriteLine($"-- {alert?.Title ?? sheet.Title} --");
            if (alert != null)
                Console.WriteLine(alert.Message);
            Console.WriteLine(string.Join(" ", Choices(dialogs[0]).Select(choice => $"[{choice}]")));
        }

        public void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        static IEnumerable<string> Choices(object dialog)
        {
            var alert = dialog as AlertArguments;
            var sheet = dialog as ActionSheetArguments;
            var choices = alert != null ? new[] { alert.Accept, alert.Cancel } : sheet.Buttons.Concat(new[] { sheet.Destruction, sheet.Cancel });
            return choices.Where(choice => choice != null);
        }

        void Answer(string line)
        {
            var choice = Choices(dialogs[0]).FirstOrDefault(c => string.Equals(c, line, StringComparison.OrdinalIgnoreCase));
            if (choice == null)
            {
                Console.WriteLine("answer with one of the dialog's buttons");
                return;
            }
            var dialog = dialogs[0];
            dialogs.RemoveAt(0);
            if (dialog is AlertArguments alert)
                alert.SetResult(choice == alert.Accept);
            else
                ((ActionSheetArguments)dialog).SetResult(choice);
        }

        /// <summary>
        /// Runs the app's work until it waits on nothing but the user, sending Appearing and
        /// Disappearing whenever that changes the visible page.
        /// </summary>
        public void Settle()
        {
            // Page changes are followed for at most 20 rounds; a page that keeps changing on
            // Appearing is left as it stands after that, a limit the Android platform does not
            // have.
            for (var round = 0; round < 20; round++)
            {
                loop.RunUntilIdle(() => dialogs.Count > 0);
                var main = Application.Current.MainPage;
                var page = main is NavigationPage navigation ? navigation.CurrentPage : main;
                if (page == visible)
                    return;
                visible?.SendDisappearing();
                main.IsPlatformEnabled = page.IsPlatformEnabled = true;
                visible = page;
                if (main != mainPage)
                    (mainPage = main).SendAppearing();
                page.SendAppearing();
            }
        }

        class Screen
        {
            public readonly List<string> Lines = new List<string>();
            public readonly Dictionary<string, Action> Taps = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
            public readonly List<Action> Picks = new List<Action>();
            public Entry Entry;
            public Action Refresh;
            public bool Busy;
        }

        Screen Read(Page page)
        {
            var screen = new Screen();
            screen.Lines.Add($"== {page.Title ?? page.GetType().Name} ==");
            if (page.ToolbarItems.Any())
                screen.Lines.Add("toolbar: " + string.Join(" ", page.ToolbarItems.Select(item => $"[{item.Text}]")));
            foreach (var item in page.ToolbarItems)
                screen.Taps[item.Text] = ((IMenuItemController)item).Activate;
            screen.Lines.AddRange(Parts(page, screen));
            if (page.IsBusy || screen.Busy)
                screen.Lines.Add("(busy)");
            return screen;
        }

        /// <summary>The text of an element and what in it can be tapped, typed into or picked.</summary>
        IEnumerable<string> Parts(Element element, Screen screen)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                yield break;
            switch (element)
            {
                case Label label:
                    var text = label.FormattedText?.ToString() ?? label.Text;
                    if (label.Parent is ContentView badge && badge.BackgroundColor != Color.Default)
                        text += $" ({badge.BackgroundColor.ToHex()})";
                    if (!string.IsNullOrEmpty(text))
                        yield return text;
                    yield break;
                case Entry entry:
                    screen.Entry = entry;
                    yield return $"[entry: {entry.Text}]";
                    yield break;
                case Button button:
                    if (button.IsEnabled)
                        screen.Taps[button.Text] = ((IButtonController)button).SendClicked;
                    yield return button.IsEnabled ? $"[{button.Text}]" : $"[{button.Text} (off)]";
                    yield break;
                case ActivityIndicator indicator:
                    screen.Busy |= indicator.IsRunning;
                    yield break;
                case ListView list:
                    if (list.IsPullToRefreshEnabled)
                        screen.Refresh = list.BeginRefresh;
                    screen.Busy |= list.IsRefreshing;
                    foreach (var item in (list.ItemsSource ?? new object[0]).Cast<object>())
                    {
                        var cell = (Cell)list.ItemTemplate.CreateContent();
                        cell.BindingContext = item;
                        // Picking sets only SelectedItem, which raises ItemSelected; a tap on a
                        // Xamarin.Forms ListView on Android also raises ItemTapped.
                        screen.Picks.Add(() => list.SelectedItem = item);
                        yield return $"{screen.Picks.Count}. {string.Join(" | ", Parts(cell, screen))}";
                    }
                    yield break;
                case TableView table:
                    foreach (var section in table.Root)
                    {
                        if (!string.IsNullOrEmpty(section.Title))
                            yield return $"-- {section.Title} --";
                        foreach (var line in section.SelectMany(cell => Parts(cell, screen)))
                            yield return line;
                    }
                    yield break;
                case ViewCell viewCell:
                    foreach (var line in Parts(viewCell.View, screen))
                        yield return line;
                    yield break;
                case View view when Registrar.Registered.GetHandlerTypeForObject(view) != null:
                    foreach (var line in NativeItems(view, screen))
                        yield return line;
                    yield break;
            }
            foreach (var child in element.LogicalChildren.ToList())
                foreach (var line in Parts(child, screen))
                    yield return line;
        }

        /// <summary>
        /// The items of a view drawn by its registered renderer: the renderer's adapter view makes
        /// each item's native view, whose pictures are loaded before the items are read.
        /// </summary>
        IEnumerable<string> NativeItems(View view, Screen screen)
        {
            // Each view gets its renderer once, kept in renderers while the view lives; it is
            // never measured, laid out or attached to a window here.
            var grid = (AdapterView)renderers.GetValue(view, v => Platform.CreateRendererWithContext(v, Forms.Context)).View;
            var items = Enumerable.Range(0, grid.Adapter.Count).Select(i => grid.Adapter.GetView(i, null, grid)).ToList();
            // Runs until every async void method started on the loop, such as a picture download,
            // has finished, or 30 seconds pass, so the drawables are set before the items are
            // read.
            loop.RunUntilIdle(() => false);
            for (var i = 0; i < items.Count; i++)
            {
                var position = i;
                screen.Picks.Add(() => grid.PerformItemClick(items[position], position, grid.Adapter.GetItemId(position)));
                var picture = Descendants(items[i]).OfType<ImageView>().Any(image => image.Drawable != null);
                var texts = Descendants(items[i]).OfType<TextView>().Select(t => t.Text).Where(t => !string.IsNullOrEmpty(t));
                yield return $"{screen.Picks.Count}. {string.Join(" ", texts)} likes, picture {(picture ? "shown" : "missing")}";
            }
            if (items.Count == 0)
                yield return "(no items)";
        }

        static IEnumerable<Android.Views.View> Descendants(Android.Views.View view)
        {
            var group = view as Android.Views.ViewGroup;
            return new[] { view }.Concat(group == null ? Enumerable.Empty<Android.Views.View>() : Enumerable.Range(0, group.ChildCount).SelectMany(i => Descendants(group.GetChildAt(i))));
        }

        /// <summary>
        /// The app's main thread. It counts the async void methods that start on it (page
        /// events, commands), so the phone knows when the app has nothing left to do.
        /// </summary>
        sealed class MainLoop : SynchronizationContext
        {
            readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
            int running;

            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));
            public override void OperationStarted() => Interlocked.Increment(ref running);
            public override void OperationCompleted() => Interlocked.Decrement(ref running);
            public override SynchronizationContext CreateCopy() => this;

            public void RunUntilIdle(Func<bool> waitsForUser)
            {
                // Android's main looper never gives up; here the loop returns after 30 seconds
                // even with async void methods still running, and their later posts wait for the
                // next run.
                var deadline = DateTime.UtcNow.AddSeconds(30);
                while (true)
                {
                    while (queue.TryTake(out var work))
                        work();
                    var left = deadline - DateTime.UtcNow;
                    if (running == 0 || waitsForUser() || left <= TimeSpan.Zero)
                        return;
                    if (queue.TryTake(out var next, left))
                        next();
                }
            }
        }
    }
}
