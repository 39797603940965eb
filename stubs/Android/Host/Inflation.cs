// Stand-in for Android's resource system behind LayoutInflater, MenuInflater and Resources: it reads the
// app's resource files (copied to the output as Resources/<type>/<name>.xml) and the ids of its
// generated Resource class at run time, and builds view trees and menus from them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Support.V4.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    /// <summary>
    /// The app's resources by id (from its Resource class) and their files; makes views and menus.
    /// </summary>
    public static class Inflation
    {
        private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        private static readonly Dictionary<int, string> Names = new Dictionary<int, string>
        {
            [Android.Resource.Id.Content] = "id/content",
            [Android.Resource.Id.Text1] = "id/text1",
            [Android.Resource.Id.Home] = "id/home"
        };
        private static readonly Dictionary<int, string> Files = new Dictionary<int, string>();
        private static readonly Dictionary<string, Type> ViewTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        private static Assembly loaded;

        /// <summary>
        /// Reads the ids of the app's Resource class and its values files (strings, colours) once;
        /// folder holds the resource folders (layout, menu, values ...).
        /// </summary>
        public static void Load(Assembly app, string folder)
        {
            if (loaded == app)
            {
                return;
            }
            loaded = app;
            Type resource = app.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
            foreach (Type kind in resource.GetNestedTypes())
            {
                string type = kind.Name switch { "Animation" => "anim", "Attribute" => "attr", _ => kind.Name.ToLowerInvariant() };
                string dir = Path.Combine(folder, type);
                foreach (FieldInfo field in kind.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    int id = (int)field.GetValue(null);
                    Resources.Identifiers[type + "/" + field.Name] = id;
                    Names[id] = type + "/" + field.Name;
                    if (Directory.Exists(dir) && Directory.GetFiles(dir, "*.xml").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(field.Name, StringComparison.OrdinalIgnoreCase)) is string file)
                    {
                        Files[id] = file;
                    }
                }
            }
            foreach (XElement value in Directory.GetFiles(Path.Combine(folder, "values"), "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements()))
            {
                int id = Id(value.Name.LocalName + "/" + (string)value.Attribute("name"));
                if (value.Name == "string")
                {
                    Resources.Strings[id] = Unescape(value.Value);
                }
                else if (value.Name == "color")
                {
                    ContextCompat.Colors[id] = Color.ParseColor(value.Value.Trim());
                }
            }
        }

        /// <summary>
        /// The "type/name" of a resource id (for example "id/login_button"), or null.
        /// </summary>
        public static string NameOf(int id) => Names.TryGetValue(id, out string name) ? name : null;

        /// <summary>
        /// The id of "type/name", matched ignoring case (XML refers to drawables in lower case); 0 if none.
        /// </summary>
        public static int Id(string typeAndName) => Resources.Identifiers.TryGetValue(typeAndName, out int id) ? id
            : Resources.Identifiers.FirstOrDefault(p => p.Key.Equals(typeAndName, StringComparison.OrdinalIgnoreCase)).Value;

        private static string Unescape(string text) => text.Trim().Trim('"').Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");

        /// <summary>
        /// A reference ("@string/x", "@+id/x", "@android:id/text1") to its id, or 0.
        /// </summary>
        private static int Ref(string value) => value == null || !value.StartsWith("@") ? 0 : Id(value.Substring(value.IndexOf(':') > 0 ? value.IndexOf(':') + 1 : 1).TrimStart('+'));

        private static XElement Read(int resource, string kind) =>
            Files.TryGetValue(resource, out string file) ? XDocument.Load(file).Root : throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x") + " is no " + kind);

        /// <summary>
        /// Builds the view tree of a layout; each view gets layout params of its parent's type (root's
        /// for the top one). With attachToRoot the tree is added to root and root is returned.
        /// </summary>
        internal static View Inflate(Context context, int resource, ViewGroup root, bool attachToRoot)
        {
            View view = resource == Android.Resource.Layout.SimpleListItem1
                ? new TextView(context) { Id = Android.Resource.Id.Text1 }
                : Build(context, Read(resource, "layout"));
            if (root == null)
            {
                return view;
            }
            view.LayoutParameters = Params(root, view.LayoutParameters);
            if (!attachToRoot)
            {
                return view;
            }
            root.AddView(view);
            return root;
        }

        private static View Build(Context context, XElement element)
        {
            Type type = ViewType(element.Name.LocalName);
            var attributes = new AttributeSet(element);
            ConstructorInfo withAttributes = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = (View)(withAttributes != null ? withAttributes.Invoke(new object[] { context, attributes }) : Activator.CreateInstance(type, context));
            view.LayoutParameters = new ViewGroup.LayoutParams(Size(attributes.Get("layout_width")), Size(attributes.Get("layout_height")));
            Apply(view, attributes);
            foreach (XElement child in element.Elements())
            {
                View childView = Build(context, child);
                ((ViewGroup)view).AddView(childView, Params((ViewGroup)view, childView.LayoutParameters));
            }
            return view;
        }

        /// <summary>
        /// Layout params of the group's own LayoutParams type (the nearest one up its class line).
        /// </summary>
        private static ViewGroup.LayoutParams Params(ViewGroup group, ViewGroup.LayoutParams size)
        {
            Type paramsType = null;
            for (Type t = group.GetType(); paramsType == null; t = t.BaseType)
            {
                paramsType = t.GetNestedType("LayoutParams");
            }
            return (ViewGroup.LayoutParams)Activator.CreateInstance(paramsType, size?.Width ?? ViewGroup.LayoutParams.WrapContent, size?.Height ?? ViewGroup.LayoutParams.WrapContent);
        }

        private static int Size(string value) => value switch
        {
            null or "wrap_content" => ViewGroup.LayoutParams.WrapContent,
            "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
            _ when value.EndsWith("dp") || value.EndsWith("dip") => (int)(float.Parse(value.TrimEnd('d', 'i', 'p'), System.Globalization.CultureInfo.InvariantCulture) * Resources.System.DisplayMetrics.Density),
            _ => (int)float.Parse(value.TrimEnd('p', 'x', 's'), System.Globalization.CultureInfo.InvariantCulture)
        };

        /// <summary>
        /// The view type of an element: a framework short name (Android.Widget, Android.Views) or a
        /// full class name (support, Telerik, app views) looked up ignoring case in the loaded assemblies.
        /// </summary>
        private static Type ViewType(string name)
        {
            if (!ViewTypes.TryGetValue(name, out Type type))
            {
                string[] candidates = name.Contains('.') ? new[] { name } : new[] { "Android.Widget." + name, "Android.Views." + name };
                type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                    .FirstOrDefault(t => candidates.Any(c => c.Equals(t.FullName, StringComparison.OrdinalIgnoreCase)) && typeof(View).IsAssignableFrom(t))
                    ?? throw new Java.Lang.Exception("Binary XML file: Error inflating class " + name);
                ViewTypes[name] = type;
            }
            return type;
        }

        /// <summary>
        /// Sets what the element's attributes say: id, texts, visibility, checked, enabled, clickable,
        /// input type, image, background and lines.
        /// </summary>
        private static void Apply(View view, AttributeSet a)
        {
            if (a.Get("id") is string id)
            {
                view.Id = Ref(id);
            }
            if (a.Get("visibility") is string visibility)
            {
                view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            }
            view.Enabled &= a.Get("enabled") != "false";
            view.Clickable |= a.Get("clickable") == "true";
            if (a.Get("background") is string background)
            {
                view.Background = background.StartsWith("#") ? new ColorDrawable(Color.ParseColor(background)) : new ResourceDrawable(Ref(background));
            }
            if (view is TextView text)
            {
                text.Text = Text(a.Get("text")) ?? text.Text;
                text.Hint = Text(a.Get("hint"));
                if (a.Get("inputType") is string input)
                {
                    text.InputType = input.Contains("Password") ? InputTypes.ClassText | InputTypes.TextVariationPassword : InputTypes.ClassText;
                }
                if (a.Get("maxLines") is string lines)
                {
                    text.SetMaxLines(int.Parse(lines));
                }
            }
            if (view is CompoundButton button && a.Get("checked") == "true")
            {
                button.Checked = true;
            }
            if (view is ImageView image && a.Get("src") is string src)
            {
                image.SetImageResource(Ref(src));
            }
        }

        private static string Text(string value) => value == null ? null : value.StartsWith("@string/") ? Resources.System.GetString(Ref(value)) : Unescape(value);

        /// <summary>
        /// Adds a menu resource's items to the menu, with their action views (for example a SearchView).
        /// </summary>
        internal static void InflateMenu(Context context, int menuRes, IMenu menu)
        {
            foreach (XElement item in Read(menuRes, "menu").Descendants("item"))
            {
                var a = new AttributeSet(item);
                IMenuItem menuItem = menu.Add(0, Ref(a.Get("id")), menu.Size(), Text(a.Get("title")));
                if (a.Get("actionViewClass") is string actionView)
                {
                    menuItem.ActionView = (View)Activator.CreateInstance(ViewType(actionView), context);
                }
            }
        }

        /// <summary>
        /// The attributes of a layout element, as a custom view's constructor reads them.
        /// </summary>
        private sealed class AttributeSet : Java.Lang.Object, IAttributeSet
        {
            private readonly XElement element;

            public AttributeSet(XElement element)
            {
                this.element = element;
            }

            public string Get(string name) => (string)element.Attribute(AndroidNs + name);

            public string GetAttributeValue(string namespaceUri, string name) =>
                (string)(namespaceUri == null ? element.Attributes().FirstOrDefault(x => x.Name.LocalName == name) : element.Attribute(XName.Get(name, namespaceUri)));
        }
    }
}
