#pragma warning disable 1591
// The Styleable arrays that Resource.Styleable.Designer.cs fills and Resource.cs hands to the library.

namespace GarvaTra.Droid.CustomerApp
{
	public partial class Resource
	{
		public partial class Styleable
		{
			/// <summary>
			/// The fields are plain mutable statics, not readonly, so any code can replace an
			/// array, and every reader in the app sees the replacement.
			/// </summary>
			public static int[] ActionBar;
			public static int[] ActionBarLayout;
			public static int[] ActionMenuItemView;
			public static int[] ActionMenuView;
			public static int[] ActionMode;
			public static int[] ActivityChooserView;
			public static int[] AlertDialog;
			public static int[] AppBarLayout;
			public static int[] AppBarLayout_LayoutParams;
			public static int[] AppCompatTextView;
			public static int[] ButtonBarLayout;
			public static int[] CirclePageIndicator;
			public static int[] CollapsingAppBarLayout_LayoutParams;
			public static int[] CollapsingToolbarLayout;
			public static int[] CompoundButton;
			public static int[] CoordinatorLayout;
			public static int[] CoordinatorLayout_LayoutParams;
			public static int[] DrawerArrowToggle;
			public static int[] FloatingActionButton;
			public static int[] ForegroundLinearLayout;
			public static int[] JobBookingFragment;
			public static int[] LinearLayoutCompat;
			public static int[] LinearLayoutCompat_Layout;
			public static int[] ListPopupWindow;
			public static int[] LoadingImageView;
			public static int[] MapAttrs;
			public static int[] MenuGroup;
			public static int[] MenuItem;
			public static int[] MenuView;
			public static int[] NavigationView;
			public static int[] PopupWindow;
			public static int[] PopupWindowBackgroundState;
			public static int[] RecyclerView;
			public static int[] ScrimInsetsFrameLayout;
			public static int[] ScrollingViewBehavior_Params;
			public static int[] SearchView;
			public static int[] SignInButton;
			public static int[] SnackbarLayout;
			public static int[] Spinner;
			public static int[] SwitchCompat;
			public static int[] TabLayout;
			public static int[] TextAppearance;
			public static int[] TextInputLayout;
			public static int[] Theme;
			public static int[] TitlePageIndicator;
			public static int[] Toolbar;
			public static int[] View;
			public static int[] ViewBackgroundHelper;
			public static int[] ViewPagerIndicator;
			public static int[] ViewStubCompat;
		}
	}
}

#pragma warning restore 1591
