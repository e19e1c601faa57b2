// Stand-in for the Android platform (Mono.Android): builds view trees from the app's Resources/layout/*.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using Android.App;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        const string AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> tagTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public Context Context { get { return context; } }

        public static LayoutInflater From(Context context) { return new LayoutInflater(context); }

        public static LayoutInflater FromContext(Context context) { return new LayoutInflater(context); }

        public View Inflate(int resource, ViewGroup root) { return Inflate(resource, root, root != null); }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = FrameworkLayout(resource);
            if (view == null)
            {
                var doc = new XmlDocument();
                // The layout is read as plain XML on each call; Android reads it compiled into the
                // package.
                doc.Load(Platform.ResourceFile("layout", "Layout", resource));
                XmlElement top = doc.DocumentElement;
                if (top.LocalName == "merge")
                {
                    if (root == null || !attachToRoot) { throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true"); }
                    AddChildren(top, root);
                    return root;
                }
                view = Build(top, root);
            }
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        // The framework's own list item layouts.
        View FrameworkLayout(int resource)
        {
            if (resource == Android.Resource.Layout.SimpleListItem1 || resource == Android.Resource.Layout.SimpleSpinnerItem || resource == Android.Resource.Layout.SimpleSpinnerDropDownItem || resource == Android.Resource.Layout.SimpleListItemSingleChoice)
            {
                // SimpleListItemSingleChoice gives a plain TextView here, where Android's layout
                // is a CheckedTextView.
                return new TextView(context) { Id = Android.Resource.Id.Text1 };
            }
            if (resource == Android.Resource.Layout.ActivityListItem)
            {
                var row = new LinearLayout(context);
                row.AddView(new ImageView(context) { Id = Android.Resource.Id.Icon });
                row.AddView(new TextView(context) { Id = Android.Resource.Id.Text1 });
                return row;
            }
            return null;
        }

        View Build(XmlElement e, ViewGroup parent)
        {
            var attrs = new XmlAttributeSet(e);
            View view;
            if (e.LocalName == "fragment")
            {
                view = FragmentView(e, parent);
            }
            else
            {
                Type type = ViewType(e.LocalName == "view" ? e.GetAttribute("class") : e.LocalName);
                try { view = (View)Activator.CreateInstance(type, context, attrs); }
                catch (MissingMethodException) { throw new InflateException("Binary XML file: Error inflating class " + type.FullName + " (it needs a (Context, IAttributeSet) constructor)"); }
                catch (TargetInvocationException ex) { throw new InflateException("Binary XML file: Error inflating class " + type.FullName, ex.InnerException); }
            }
            Apply(view, e);
            // A view laid out in a parent gets its size and margins as layout parameters, as Android's parents make them.
            if (parent != null && view.LayoutParameters == null)
            {
                // Any value but wrap_content, a fixed size such as 48dp included, gives
                // MatchParent, and margins, weight and gravity are not read; Android's parent
                // parses them all and makes its own kind of LayoutParams.
                view.LayoutParameters = new ViewGroup.MarginLayoutParams(Attr(e, "layout_width") == "wrap_content" ? ViewGroup.LayoutParams.WrapContent : ViewGroup.LayoutParams.MatchParent,
                    Attr(e, "layout_height") == "wrap_content" ? ViewGroup.LayoutParams.WrapContent : ViewGroup.LayoutParams.MatchParent);
            }
            if (view is ViewGroup group) { AddChildren(e, group); }
            return view;
        }

        void AddChildren(XmlElement e, ViewGroup group)
        {
            foreach (XmlElement child in e.ChildNodes.OfType<XmlElement>())
            {
                // A requestFocus element is dropped, where Android gives its parent focus.
                if (child.LocalName == "requestFocus") { continue; }
                if (child.LocalName == "include")
                {
                    int layout = Platform.GetResourceId("Layout", child.GetAttribute("layout").Split('/').Last());
                    View included = Inflate(layout, group, false);
                    if (included != group)
                    {
                        Apply(included, child);
                        group.AddView(included);
                    }
                    continue;
                }
                group.AddView(Build(child, group));
            }
        }

        // A <fragment class="..."> element: the fragment is made and added to the activity, and its view stands here.
        View FragmentView(XmlElement e, ViewGroup parent)
        {
            string name = Attr(e, "name") ?? e.GetAttribute("class");
            Type type = FindType(name) ?? FindType(name.Replace("com.google.android.gms.", "Android.Gms."));
            if (type == null) { throw new InflateException("Binary XML file: Error inflating class fragment " + name); }
            var holder = new FrameLayout(context);
            var activity = context as Activity;
            if (activity != null)
            {
                holder.Id = ResolveId(Attr(e, "id") ?? "@+id/" + name);
                var fragment = (Fragment)Activator.CreateInstance(type);
                activity.FragmentManager.AddFromLayout(fragment, holder);
            }
            return holder;
        }

        void Apply(View view, XmlElement e)
        {
            // Only the attributes below are set from the element; Android's views read their own
            // attributes in their (Context, IAttributeSet) constructors.
            string id = Attr(e, "id");
            if (id != null) { view.Id = ResolveId(id); }
            string visibility = Attr(e, "visibility");
            if (visibility == "gone") { view.Visibility = ViewStates.Gone; }
            else if (visibility == "invisible") { view.Visibility = ViewStates.Invisible; }
            if (Attr(e, "enabled") == "false") { view.Enabled = false; }
            if (view is TextView text)
            {
                string value = ResolveText(context, Attr(e, "text"));
                if (value != null) { text.Text = value; }
                string hint = ResolveText(context, Attr(e, "hint"));
                if (hint != null) { text.Hint = hint; }
                string input = Attr(e, "inputType") ?? "";
                if (input.Contains("Password") || Attr(e, "password") == "true") { text.IsPassword = true; }
            }
            if (view is CompoundButton button && Attr(e, "checked") == "true") { button.Checked = true; }
            string src = Attr(e, "src");
            if (view is ImageView image && src != null && src.StartsWith("@"))
            {
                string kind = src.StartsWith("@anim/") ? "Animation" : "Drawable";
                image.SetImageResource(Platform.GetResourceId(kind, src.Substring(src.IndexOf('/') + 1)));
            }
            // A multipleChoice value is ignored here.
            if (view is AbsListView list && Attr(e, "choiceMode") == "singleChoice") { list.ChoiceMode = ChoiceMode.Single; }
            if (view is LinearLayout linear && Attr(e, "orientation") == "vertical") { linear.Orientation = Orientation.Vertical; }
        }

        static Type ViewType(string tag)
        {
            lock (tagTypes)
            {
                Type type;
                if (tagTypes.TryGetValue(tag, out type)) { return type; }
                if (tag.Contains('.')) { type = FindType(tag); }
                else
                {
                    foreach (string ns in new[] { "Android.Widget.", "Android.Views.", "Android.Webkit." })
                    {
                        type = typeof(View).Assembly.GetType(ns + tag);
                        if (type != null) { break; }
                    }
                }
                if (type == null || !typeof(View).IsAssignableFrom(type)) { throw new InflateException("Binary XML file: Error inflating class " + tag); }
                return tagTypes[tag] = type;
            }
        }

        /// <summary>A class of any loaded assembly by its full name, case aside (Java package names are lower case).</summary>
        static Type FindType(string fullName)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = a.GetType(fullName, false, true);
                if (t != null) { return t; }
            }
            return null;
        }

        /// <summary>An attribute of a layout, menu or preference element, with or without its android: prefix.</summary>
        internal static string Attr(XmlElement e, string name)
        {
            // The first attribute with this local name wins, whatever its namespace, so app: and
            // android: attributes of one name are not told apart as on Android.
            XmlAttribute a = e.Attributes.OfType<XmlAttribute>().FirstOrDefault(x => x.LocalName == name);
            return a == null ? null : a.Value;
        }

        /// <summary>"@+id/x", "@id/x" or "@android:id/x" to its id.</summary>
        internal static int ResolveId(string value)
        {
            string name = value.Substring(value.IndexOf('/') + 1);
            if (value.StartsWith("@android:")) { return Android.Resource.Id.ValueOf(name); }
            return Platform.GetResourceId("Id", name);
        }

        /// <summary>"@string/x" to the string's text; any other value as it is.</summary>
        internal static string ResolveText(Context context, string value)
        {
            if (value == null || !value.StartsWith("@string/")) { return value; }
            return context.Resources.GetStringByName(value.Substring(8)) ?? throw new Android.Content.Res.Resources.NotFoundException(value);
        }

        class XmlAttributeSet : Java.Lang.Object, IAttributeSet
        {
            readonly XmlAttribute[] attributes;

            public XmlAttributeSet(XmlElement e) { attributes = e.Attributes.OfType<XmlAttribute>().Where(a => a.Prefix != "xmlns" && a.Name != "xmlns").ToArray(); }

            public int AttributeCount { get { return attributes.Length; } }

            public string GetAttributeName(int index) { return attributes[index].LocalName; }

            public string GetAttributeValue(int index) { return attributes[index].Value; }

            public string GetAttributeValue(string namespaceUri, string name)
            {
                XmlAttribute a = attributes.FirstOrDefault(x => x.LocalName == name && (namespaceUri == null || x.NamespaceURI == namespaceUri));
                return a == null ? null : a.Value;
            }
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message) { }

        public InflateException(string message, Exception inner) : base(message, inner) { }
    }
}
