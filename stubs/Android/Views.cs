// Stand-in for Mono.Android: Android.Views, Android.Views.InputMethods, Android.Views.Animations and
// Android.Animation. Views keep their state and raise the app's handlers when the host clicks, touches,
// types or focuses; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views.Animations;

namespace Android.Views
{
    /// <summary>
    /// Visibility of a view.
    /// </summary>
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    /// <summary>
    /// Gravity flags.
    /// </summary>
    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Center = 17
    }

    /// <summary>
    /// Window flags.
    /// </summary>
    [Flags]
    public enum WindowManagerFlags
    {
        KeepScreenOn = 0x80,
        NotTouchable = 0x10
    }

    /// <summary>
    /// Soft input modes of an activity window.
    /// </summary>
    [Flags]
    public enum SoftInput
    {
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        AdjustResize = 16
    }

    /// <summary>
    /// Touch actions.
    /// </summary>
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    /// <summary>
    /// Key actions.
    /// </summary>
    public enum KeyEventActions
    {
        Down = 0,
        Up = 1
    }

    /// <summary>
    /// Key codes.
    /// </summary>
    public enum Keycode
    {
        Back = 4,
        Enter = 66,
        Del = 67,
        Search = 84
    }

    /// <summary>
    /// A touch event.
    /// </summary>
    public sealed class MotionEvent : Java.Lang.Object
    {
        private float x;
        private float y;

        private MotionEvent()
        {
        }

        public MotionEventActions Action { get; private set; }

        public float GetX() => x;

        public float GetY() => y;

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { Action = action, x = x, y = y };
    }

    /// <summary>
    /// A key event.
    /// </summary>
    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }
    }

    /// <summary>
    /// The parent of a view (a ViewGroup).
    /// </summary>
    public interface IViewParent : IJavaObject
    {
    }

    /// <summary>
    /// The token of the one window the stand-in has.
    /// </summary>
    internal sealed class WindowToken : Java.Lang.Object, IBinder
    {
        internal static readonly WindowToken Instance = new WindowToken();
    }

    /// <summary>
    /// A view: state the app sets and reads, and the handlers it hangs on it.
    /// </summary>
    public class View : Java.Lang.Object
    {
        private IOnClickListener clickListener;
        private EventHandler click;
        private IOnTouchListener touchListener;
        private ViewTreeObserver viewTreeObserver;
        private ViewGroup.LayoutParams layoutParameters;
        private View focusedInWindow;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context)
        {
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context)
        {
        }

        protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Context Context { get; }
        public Resources Resources => Context?.Resources ?? Resources.System;
        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public bool IsFocused { get; private set; }
        public float Alpha { get; set; } = 1f;
        public Drawable Background { get; set; }
        public GravityFlags ForegroundGravity { get; private set; }
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public bool NestedScrollingEnabled { get; set; } = true;
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public IViewParent Parent { get; internal set; }
        public Animations.Animation Animation { get; private set; }
        public IBinder WindowToken => Views.WindowToken.Instance;
        public ViewTreeObserver ViewTreeObserver => viewTreeObserver ??= new ViewTreeObserver();

        /// <summary>
        /// The layout params; a view added to a group gets the group's default ones.
        /// </summary>
        public virtual ViewGroup.LayoutParams LayoutParameters
        {
            get => layoutParameters;
            set => layoutParameters = value;
        }

        /// <summary>
        /// Sizes are not laid out: a view is as high and wide as its layout params say in pixels, else 0.
        /// </summary>
        public int Height => Math.Max(LayoutParameters?.Height ?? 0, 0);
        public int MeasuredHeight => Height;
        public int Top { get; set; }
        public int Bottom => Top + Height;

        public float GetY() => Top;

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
        }

        public bool HasOnClickListeners => clickListener != null || click != null;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        public void SetBackgroundResource(int resid) => Background = new ResourceDrawable(resid);

        public void SetForegroundGravity(GravityFlags gravity) => ForegroundGravity = gravity;

        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        public void StartAnimation(Animations.Animation animation) => Animation = animation;

        public void ClearAnimation() => Animation = null;

        /// <summary>
        /// Nothing is laid out, so no content is out of sight to scroll to.
        /// </summary>
        public virtual bool CanScrollHorizontally(int direction) => false;

        public virtual bool CanScrollVertically(int direction) => false;

        private bool layoutPassAsked;

        /// <summary>
        /// Asks for a layout pass on the UI loop, where lists make their rows and pagers their pages.
        /// </summary>
        internal void RequestLayoutPass()
        {
            if (!layoutPassAsked)
            {
                layoutPassAsked = true;
                Looper.MainLooper.Post(() =>
                {
                    layoutPassAsked = false;
                    OnLayoutPass();
                });
            }
        }

        internal virtual void OnLayoutPass()
        {
        }

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => id == Id ? this : null;

        /// <summary>
        /// Runs the action on the UI loop.
        /// </summary>
        public bool Post(Action action)
        {
            Looper.MainLooper.Post(action);
            return true;
        }

        public event EventHandler Click
        {
            add
            {
                click += value;
                Clickable = true;
            }
            remove => click -= value;
        }

        public void SetOnClickListener(IOnClickListener l)
        {
            clickListener = l;
            Clickable = true;
        }

        /// <summary>
        /// A click: the listener and the Click handlers run. Returns whether anything handled it.
        /// </summary>
        public virtual bool PerformClick()
        {
            if (!HasOnClickListeners)
            {
                return false;
            }
            clickListener?.OnClick(this);
            click?.Invoke(this, EventArgs.Empty);
            return true;
        }

        public event EventHandler<TouchEventArgs> Touch;

        public void SetOnTouchListener(IOnTouchListener l) => touchListener = l;

        /// <summary>
        /// A touch: the touch listener or Touch handlers first, then the view's own OnTouchEvent.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Enabled && touchListener != null && touchListener.OnTouch(this, e))
            {
                return true;
            }
            if (Enabled && Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled)
                {
                    return true;
                }
            }
            return OnTouchEvent(e);
        }

        /// <summary>
        /// A clickable, enabled view is clicked when the touch lifts.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (Clickable && Enabled && e.Action == MotionEventActions.Up)
            {
                PerformClick();
            }
            return Clickable;
        }

        public event EventHandler<KeyEventArgs> KeyPress;

        /// <summary>
        /// A key press reaches the KeyPress handlers; returns whether one set Handled.
        /// </summary>
        public virtual bool DispatchKeyEvent(KeyEvent e)
        {
            if (KeyPress == null)
            {
                return false;
            }
            var args = new KeyEventArgs(true, e.KeyCode, e);
            KeyPress(this, args);
            return args.Handled;
        }

        public event EventHandler<FocusChangeEventArgs> FocusChange;

        /// <summary>
        /// Takes the focus of the view's window from the view that had it.
        /// </summary>
        public bool RequestFocus()
        {
            if (Visibility != ViewStates.Visible || !Enabled)
            {
                return false;
            }
            View root = this;
            while (root.Parent is View parent)
            {
                root = parent;
            }
            View previous = root.focusedInWindow;
            if (previous != this)
            {
                root.focusedInWindow = this;
                previous?.SetFocused(false);
                SetFocused(true);
            }
            return true;
        }

        public bool RequestFocusFromTouch() => RequestFocus();

        public void ClearFocus()
        {
            if (IsFocused)
            {
                View root = this;
                while (root.Parent is View parent)
                {
                    root = parent;
                }
                root.focusedInWindow = null;
                SetFocused(false);
            }
        }

        internal View FocusedInWindow => focusedInWindow;

        private void SetFocused(bool focused)
        {
            IsFocused = focused;
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true, focused));
        }

        /// <summary>
        /// A click.
        /// </summary>
        public interface IOnClickListener : IJavaObject
        {
            void OnClick(View v);
        }

        /// <summary>
        /// A touch; returns whether it consumed it.
        /// </summary>
        public interface IOnTouchListener : IJavaObject
        {
            bool OnTouch(View v, MotionEvent e);
        }

        /// <summary>
        /// Arguments of Touch.
        /// </summary>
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

        /// <summary>
        /// Arguments of KeyPress.
        /// </summary>
        public class KeyEventArgs : EventArgs
        {
            public KeyEventArgs(bool handled, Keycode keyCode, KeyEvent e)
            {
                Handled = handled;
                KeyCode = keyCode;
                Event = e;
            }

            public bool Handled { get; set; }
            public Keycode KeyCode { get; }
            public KeyEvent Event { get; }
        }

        /// <summary>
        /// Arguments of FocusChange.
        /// </summary>
        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool handled, bool hasFocus)
            {
                Handled = handled;
                HasFocus = hasFocus;
            }

            public bool Handled { get; set; }
            public bool HasFocus { get; }
        }

        /// <summary>
        /// Measure specs; nothing is measured, so they are only packed.
        /// </summary>
        public static class MeasureSpec
        {
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & 0x3FFFFFFF) | (int)mode;
        }
    }

    /// <summary>
    /// Measure spec modes.
    /// </summary>
    public enum MeasureSpecMode
    {
        Unspecified = 0,
        Exactly = 0x40000000,
        AtMost = unchecked((int)0x80000000)
    }

    /// <summary>
    /// A view holding child views.
    /// </summary>
    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public void AddView(View child) => AddView(child, -1, child.LayoutParameters);

        public void AddView(View child, int index) => AddView(child, index, child.LayoutParameters);

        public void AddView(View child, LayoutParams @params) => AddView(child, -1, @params);

        /// <summary>
        /// Adds a child (with the group's default layout params when it has none).
        /// </summary>
        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child.Parent != null)
            {
                throw new Java.Lang.Exception("The specified child already has a parent.");
            }
            child.LayoutParameters = @params ?? GenerateDefaultLayoutParams();
            child.Parent = this;
            children.Insert(index < 0 ? children.Count : index, child);
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view))
            {
                view.Parent = null;
            }
        }

        public virtual void RemoveAllViews()
        {
            foreach (View child in children)
            {
                child.Parent = null;
            }
            children.Clear();
        }

        /// <summary>
        /// Whether the group takes a touch from its children.
        /// </summary>
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        internal override View FindViewTraversal(int id) => base.FindViewTraversal(id) ?? children.Select(c => c.FindViewTraversal(id)).FirstOrDefault(v => v != null);

        /// <summary>
        /// Width and height a child asks of its parent.
        /// </summary>
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }
            public int Height { get; set; }
        }

        /// <summary>
        /// Layout params with margins.
        /// </summary>
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }

            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }

            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left;
                TopMargin = top;
                RightMargin = right;
                BottomMargin = bottom;
            }
        }
    }

    /// <summary>
    /// Makes views from the app's layout resources.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        protected LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>
        /// Builds the view tree of a layout; with attachToRoot it is added to root and root is returned.
        /// </summary>
        public virtual View Inflate(int resource, ViewGroup root, bool attachToRoot) => Host.Inflation.Inflate(Context, resource, root, attachToRoot);
    }

    /// <summary>
    /// An options menu.
    /// </summary>
    public interface IMenu : IJavaObject
    {
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        int Size();
        IMenuItem GetItem(int index);
    }

    /// <summary>
    /// An item of an options menu.
    /// </summary>
    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsEnabled { get; }
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
        IMenuItem SetEnabled(bool enabled);
        View ActionView { get; set; }
    }

    /// <summary>
    /// The menu of an activity, filled from menu XML or by Add.
    /// </summary>
    public class MenuBuilder : Java.Lang.Object, IMenu
    {
        private readonly List<IMenuItem> items = new List<IMenuItem>();

        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItemImpl(itemId, title);
            items.Add(item);
            return item;
        }

        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);

        public int Size() => items.Count;

        public IMenuItem GetItem(int index) => items[index];

        internal IList<IMenuItem> Items => items;

        private sealed class MenuItemImpl : Java.Lang.Object, IMenuItem
        {
            public MenuItemImpl(int itemId, string title)
            {
                ItemId = itemId;
                TitleFormatted = new Java.Lang.String(title);
            }

            public int ItemId { get; }
            public Java.Lang.ICharSequence TitleFormatted { get; private set; }
            public bool IsEnabled { get; private set; } = true;
            public View ActionView { get; set; }

            public IMenuItem SetTitle(Java.Lang.ICharSequence title)
            {
                TitleFormatted = title;
                return this;
            }

            public IMenuItem SetEnabled(bool enabled)
            {
                IsEnabled = enabled;
                return this;
            }

            public override string ToString() => TitleFormatted?.ToString();
        }
    }

    /// <summary>
    /// Fills a menu from a menu resource.
    /// </summary>
    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public virtual void Inflate(int menuRes, IMenu menu) => Host.Inflation.InflateMenu(Context, menuRes, menu);
    }

    /// <summary>
    /// The window manager service.
    /// </summary>
    public interface IWindowManager : IJavaObject
    {
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
    }

    /// <summary>
    /// An activity's or dialog's window: its flags and background.
    /// </summary>
    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; }

        public int BackgroundDrawableResource { get; private set; }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;

        public void SetBackgroundDrawableResource(int resId) => BackgroundDrawableResource = resId;
    }

    /// <summary>
    /// Global layout listeners of a view tree.
    /// </summary>
    public sealed class ViewTreeObserver : Java.Lang.Object
    {
        private readonly List<IOnGlobalLayoutListener> listeners = new List<IOnGlobalLayoutListener>();

        /// <summary>
        /// Adds a listener; the tree's next layout pass, on the UI loop, tells it.
        /// </summary>
        public void AddOnGlobalLayoutListener(IOnGlobalLayoutListener victim)
        {
            listeners.Add(victim);
            Looper.MainLooper.Post(DispatchOnGlobalLayout);
        }

        /// <summary>
        /// Tells the listeners the tree was laid out.
        /// </summary>
        public void DispatchOnGlobalLayout()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener.OnGlobalLayout();
            }
        }

        /// <summary>
        /// A layout pass ended.
        /// </summary>
        public interface IOnGlobalLayoutListener : IJavaObject
        {
            void OnGlobalLayout();
        }
    }
}

namespace Android.Views.InputMethods
{
    /// <summary>
    /// Flags of ShowSoftInput.
    /// </summary>
    [Flags]
    public enum ShowFlags
    {
        None = 0,
        Implicit = 1
    }

    /// <summary>
    /// Flags of HideSoftInputFromWindow.
    /// </summary>
    [Flags]
    public enum HideSoftInputFlags
    {
        None = 0,
        ImplicitOnly = 1
    }

    /// <summary>
    /// Editor actions.
    /// </summary>
    public enum ImeAction
    {
        Search = 3,
        Done = 6
    }

    /// <summary>
    /// Flags of GetSelectedText.
    /// </summary>
    public enum GetTextFlags
    {
        None = 0
    }

    /// <summary>
    /// The soft keyboard; the stand-in keeps only whether it is shown.
    /// </summary>
    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Whether the soft keyboard is up.
        /// </summary>
        public static bool IsSoftInputShown { get; private set; }

        public bool ShowSoftInput(View view, ShowFlags flags)
        {
            IsSoftInputShown = true;
            return true;
        }

        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags)
        {
            bool wasShown = IsSoftInputShown;
            IsSoftInputShown = false;
            return wasShown;
        }

        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) => IsSoftInputShown = !IsSoftInputShown;
    }

    /// <summary>
    /// What an editor tells an input method.
    /// </summary>
    public class EditorInfo : Java.Lang.Object
    {
    }

    /// <summary>
    /// An input method's link to an editor.
    /// </summary>
    public interface IInputConnection : IJavaObject
    {
        bool CommitText(string text, int newCursorPosition);
        bool DeleteSurroundingText(int beforeLength, int afterLength);
        string GetSelectedText(GetTextFlags flags);
    }

    /// <summary>
    /// Edits the text and selection of a text view.
    /// </summary>
    public class BaseInputConnection : Java.Lang.Object, IInputConnection
    {
        private readonly Android.Widget.TextView target;

        public BaseInputConnection(View targetView, bool fullEditor)
        {
            target = targetView as Android.Widget.TextView;
        }

        public virtual bool CommitText(string text, int newCursorPosition) => target.Edit(target.SelectionStart, target.SelectionEnd, text ?? string.Empty);

        public virtual bool DeleteSurroundingText(int beforeLength, int afterLength)
        {
            int start = target.SelectionStart;
            int end = target.SelectionEnd;
            target.Edit(end, Math.Min(end + afterLength, target.Text.Length), string.Empty);
            return target.Edit(Math.Max(start - beforeLength, 0), start, string.Empty);
        }

        public virtual string GetSelectedText(GetTextFlags flags) =>
            target.SelectionStart == target.SelectionEnd ? null : target.Text.Substring(target.SelectionStart, target.SelectionEnd - target.SelectionStart);
    }
}

namespace Android.Views.Animations
{
    /// <summary>
    /// An animation; stored on the view it starts on, never played.
    /// </summary>
    public class Animation : Java.Lang.Object
    {
    }

    /// <summary>
    /// A fade between two alpha values.
    /// </summary>
    public class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
            FromAlpha = fromAlpha;
            ToAlpha = toAlpha;
        }

        public float FromAlpha { get; }
        public float ToAlpha { get; }
    }

    /// <summary>
    /// An animation from the app's anim resources, by id.
    /// </summary>
    public class ResourceAnimation : Animation
    {
        public ResourceAnimation(int resourceId)
        {
            ResourceId = resourceId;
        }

        public int ResourceId { get; }
    }

    /// <summary>
    /// Loads animations.
    /// </summary>
    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id) => new ResourceAnimation(id);
    }
}

namespace Android.Animation
{
    /// <summary>
    /// Base of animators.
    /// </summary>
    public abstract class Animator : Java.Lang.Object
    {
        public event EventHandler AnimationEnd;

        protected void OnEnd() => AnimationEnd?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Animates a value; with nothing drawn, it goes to its last value in one frame on the UI loop.
    /// </summary>
    public class ValueAnimator : Animator
    {
        private int[] values;

        public Java.Lang.Object AnimatedValue { get; private set; }

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { values = values, AnimatedValue = values[0] };

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public void Start() => Android.OS.Looper.MainLooper.Post(() =>
        {
            AnimatedValue = values[values.Length - 1];
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
            OnEnd();
        });

        /// <summary>
        /// Arguments of Update.
        /// </summary>
        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; }
        }
    }
}
