// Stand-ins for Android's views (Android.Views, Android.Widget): plain objects that hold the
// flags and visibility the game sets; nothing is drawn by them.
using System;
using System.Collections.Generic;

namespace Android.Views
{
    [Flags]
    public enum SystemUiFlags { LowProfile = 1, HideNavigation = 2, Fullscreen = 4, ImmersiveSticky = 4096 }
    [Flags]
    public enum StatusBarVisibility { }
    public enum ViewStates { Visible = 0, Invisible = 4 }
    [Flags]
    public enum GravityFlags { Bottom = 80, Center = 17 }

    public class View
    {
        public virtual ViewStates Visibility { get; set; }
        /// <summary>
        /// Only the flags are stored here; on Android, setting them changes the system bars.
        /// </summary>
        public StatusBarVisibility SystemUiVisibility { get; set; }
    }

    public class ViewGroup : View
    {
        public List<View> Children { get; } = new List<View>();
        public void AddView(View child) { Children.Add(child); }

        public class LayoutParams
        {
            public const int MatchParent = -1;
            public LayoutParams(int width, int height) { }
        }
    }

    public class Window
    {
        public View DecorView { get; } = new View();
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Android.Content.Context context) { }
        /// <summary>
        /// Both gravity setters ignore their argument here, while Android uses gravity to place the
        /// children.
        /// </summary>
        public void SetHorizontalGravity(GravityFlags gravity) { }
        public void SetVerticalGravity(GravityFlags gravity) { }

        /// <summary>Reports when a layout holding a view (the ad banner) is shown or hidden.</summary>
        public override ViewStates Visibility
        {
            get { return base.Visibility; }
            set
            {
                if (value != base.Visibility && Children.Count > 0)
                    Console.WriteLine(value == ViewStates.Visible ? "[ads] banner would be shown here" : "[ads] banner hidden");
                base.Visibility = value;
            }
        }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }
}
