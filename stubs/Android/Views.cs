/*
 * Stand-in for the Android host's views and widgets (Mono.Android's Android.Views and
 * Android.Widget): plain view objects with ids, a layout inflater that reads the app's layout
 * files, a grid view over a list adapter, image and text views, and a scale animation that is
 * only recorded. Nothing is drawn; the text host reads these objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Views.Animations;

namespace Android.Views
{
    public class View
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }
        public int Id { get; set; }
        public Animation Animation { get; private set; }

        /// <summary>
        /// The animation is only stored, not run, so the view's scale never changes.
        /// </summary>
        public void StartAnimation(Animation animation)
        {
            Animation = animation;
        }

        /// <summary>
        /// Ignored: padding is not kept, unlike Android, which stores it and applies it at layout.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom)
        {
        }

        public T FindViewById<T>(int id) where T : View
        {
            if (Id == id && this is T found)
                return found;
            var group = this as ViewGroup;
            return group == null ? null : Enumerable.Range(0, group.ChildCount).Select(i => group.GetChildAt(i).FindViewById<T>(id)).FirstOrDefault(v => v != null);
        }
    }

    public class ViewGroup : View
    {
        public ViewGroup(Context context) : base(context)
        {
        }

        readonly List<View> children = new List<View>();

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => children[index];

        public void AddView(View child) => children.Add(child);
    }

    public class LayoutInflater
    {
        static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        readonly Context context;

        public LayoutInflater(Context context)
        {
            this.context = context;
        }

        /// <summary>
        /// Finds the layout's name in the app's Resource.Layout class, reads
        /// Resources/layout/NAME.axml beside the app and builds its views, giving each the value of
        /// its @+id name in Resource.Id.
        /// </summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var app = context.GetType().Assembly;
            var name = Constants(app, "Layout").First(f => (int)f.GetValue(null) == resource).Name;
            var view = Build(XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml")), Constants(app, "Id"));
            if (attachToRoot)
                root.AddView(view);
            return view;
        }

        static IEnumerable<FieldInfo> Constants(Assembly app, string kind) =>
            app.GetTypes().Where(t => t.DeclaringType?.Name == "Resource" && t.Name == kind).SelectMany(t => t.GetFields());

        View Build(XElement element, IEnumerable<FieldInfo> ids)
        {
            View view;
            // Any tag other than ImageView or TextView becomes a plain ViewGroup holding its
            // children, whatever layout or widget Android would create for it.
            switch (element.Name.LocalName)
            {
                case "ImageView": view = new Android.Widget.ImageView(context); break;
                case "TextView": view = new Android.Widget.TextView(context); break;
                default:
                    var group = new ViewGroup(context);
                    foreach (var child in element.Elements())
                        group.AddView(Build(child, ids));
                    view = group;
                    break;
            }
            var id = ((string)element.Attribute(AndroidNs + "id"))?.Split('/').Last();
            if (id != null)
                view.Id = (int)ids.First(f => f.Name == id).GetValue(null);
            return view;
        }
    }
}

namespace Android.Views.Animations
{
    public enum Dimension
    {
        Absolute,
        RelativeToSelf,
        RelativeToParent
    }

    public enum RepeatMode
    {
        Restart = 1,
        Reverse = 2
    }

    public class Animation
    {
        public long Duration { get; set; }
        public RepeatMode RepeatMode { get; set; }
        public int RepeatCount { get; set; }
    }

    public class ScaleAnimation : Animation
    {
        /// <summary>
        /// Every argument is ignored, so no scale or pivot is kept, only the base animation's
        /// duration and repeat settings.
        /// </summary>
        public ScaleAnimation(float fromX, float toX, float fromY, float toY, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue)
        {
        }
    }
}

namespace Android.Widget
{
    public enum StretchMode
    {
        NoStretch,
        SpacingWidth,
        ColumnWidth,
        SpacingWidthUniform
    }

    public interface IListAdapter
    {
        int Count { get; }
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class BaseAdapter<T> : IListAdapter
    {
        public abstract T this[int position] { get; }
        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter { get; set; }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public abstract class AbsListView : AdapterView
    {
        protected AbsListView(Context context) : base(context)
        {
        }

        public event EventHandler<ScrollEventArgs> Scroll;

        /// <summary>
        /// Ignored here. Android sets the drawable that marks a pressed or selected item.
        /// </summary>
        public void SetSelector(int resID)
        {
        }

        public class ScrollEventArgs : EventArgs
        {
            public int FirstVisibleItem { get; set; }
            public int VisibleItemCount { get; set; }
            public int TotalItemCount { get; set; }
        }
    }

    public class GridView : AbsListView
    {
        public GridView(Context context) : base(context)
        {
        }

        public int NumColumns { get; set; }
        public StretchMode StretchMode { get; set; }

        /// <summary>
        /// Both spacing setters ignore their value. Android uses it to lay out the grid's columns
        /// and rows.
        /// </summary>
        public void SetHorizontalSpacing(int horizontalSpacing)
        {
        }

        public void SetVerticalSpacing(int verticalSpacing)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public Drawable Drawable { get; private set; }

        public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }
    }
}
