/*
 * Swaps the fragment shown in the frm_main container, using the support fragment manager of an
 * AppCompatActivity. Every OpenFragment overload follows the same three steps. It does nothing if
 * the requested fragment is already on screen. Otherwise it tries to pop the back stack to an
 * entry of the same name, and only if none exists does it commit a Replace, optionally pushed onto
 * the back stack under that name. Overloads differ in creating the fragment by reflection or
 * taking an instance, and in naming it by type alone or as "Type_name", which also serves as its
 * tag.
 */
using System;
using Android.Support.V4.App;
using Android.Support.V7.App;

namespace GarvaTra.Droid.CustomerApp.Utils
{
    public static class FragmentUtils
    {
        /// <summary>
        /// Returns the new fragment only when one was created; if the same type was already shown
        /// or was restored from the back stack, the result is null. T needs a public parameterless
        /// constructor, or CreateInstance throws.
        /// </summary>
        public static T OpenFragment<T>(AppCompatActivity activity, bool addToBackStack = false, Android.OS.Bundle args = null)
            where T : Android.Support.V4.App.Fragment
        {
            Android.Support.V4.App.Fragment fragment = null;
            var fragmentManager = activity.SupportFragmentManager;
            var fragName = typeof(T).Name;
            var curFrag = fragmentManager.FindFragmentById(Resource.Id.frm_main);
            // Compared by simple type name, so types with the same name in different namespaces
            // count as the same fragment.
            if (curFrag == null || curFrag.GetType().Name != fragName)
            {
                // Flag 0 pops everything above the newest entry with this name and leaves that
                // entry on top; e.g. with entries A, B, C, asking for B pops C and shows B without
                // creating anything.
                var didFragPopFromStack = fragmentManager.PopBackStackImmediate(fragName, 0);
                if (!didFragPopFromStack)
                {
                    using (var fragmentTransaction = fragmentManager.BeginTransaction())
                    {
                        fragment = Activator.CreateInstance<T>();
                        if (args != null)
                            fragment.Arguments = args;

                        // Added without a tag, so the tag checks in the named overloads never
                        // match a fragment opened here.
                        fragmentTransaction.Replace(Resource.Id.frm_main, fragment);
                        if (addToBackStack)
                            fragmentTransaction.AddToBackStack(fragName);
                        // Commit is asynchronous, so the returned fragment is not yet attached
                        // when this method returns.
                        fragmentTransaction.Commit();
                    }
                }
            }

            return (T)fragment;
        }

        public static T OpenFragment<T>(AppCompatActivity activity, string name, bool addToBackStack = false, Android.OS.Bundle args = null)
            where T : Android.Support.V4.App.Fragment
        {
            Android.Support.V4.App.Fragment fragment = null;
            var fragmentManager = activity.SupportFragmentManager;
            // For example, T as MapFragment with name "pickup" gives "MapFragment_pickup", which
            // lets several instances of one type sit on the back stack under separate names.
            var fragName = string.Format("{0}_{1}", typeof(T).Name, name);
            var curFrag = fragmentManager.FindFragmentById(Resource.Id.frm_main);
            // The fragment is shown under the "Type_name" tag, so asking for the one already on
            // screen is a no-op.
            if (curFrag == null || curFrag.Tag != fragName)
            {
                var didFragPopFromStack = fragmentManager.PopBackStackImmediate(fragName, 0);
                if (!didFragPopFromStack)
                {
                    using (var fragmentTransaction = fragmentManager.BeginTransaction())
                    {
                        fragment = Activator.CreateInstance<T>();
                        if (args != null)
                            fragment.Arguments = args;
                        fragmentTransaction.Replace(Resource.Id.frm_main, fragment, fragName);
                        if (addToBackStack)
                            fragmentTransaction.AddToBackStack(fragName);
                        fragmentTransaction.Commit();
                    }
                }
            }

            return (T)fragment;
        }

        /// <summary>
        /// The given instance is returned in every case, even when it was not added because the
        /// same type was already on screen or an existing entry was popped instead.
        /// </summary>
        public static T OpenFragment<T>(AppCompatActivity activity, T frag, bool addToBackStack = false, Android.OS.Bundle args = null) 
            where T : Android.Support.V4.App.Fragment
        {
            var fragmentManager = activity.SupportFragmentManager;
            var fragName = typeof(T).Name;
            var curFrag = fragmentManager.FindFragmentById(Resource.Id.frm_main);
            if (curFrag == null || curFrag.GetType().Name != fragName)
            {
                var didFragPopFromStack = fragmentManager.PopBackStackImmediate(fragName, 0);
                if (!didFragPopFromStack)
                {
                    using (var fragmentTransaction = fragmentManager.BeginTransaction())
                    {
                        if (args != null)
                            frag.Arguments = args;
                        fragmentTransaction.Replace(Resource.Id.frm_main, frag);
                        if (addToBackStack)
                            fragmentTransaction.AddToBackStack(fragName);
                        fragmentTransaction.Commit();
                    }
                }
            }

            return frag;
        }


        public static T OpenFragment<T>(AppCompatActivity activity, T frag, string name, bool addToBackStack = false, Android.OS.Bundle args = null)
            where T : Android.Support.V4.App.Fragment
        {
            var fragmentManager = activity.SupportFragmentManager;
            var fragName = string.Format("{0}_{1}", typeof(T).Name, name);
            var curFrag = fragmentManager.FindFragmentById(Resource.Id.frm_main);
            // Matched by the "Type_name" tag it is shown under, as in the named overload above.
            if (curFrag == null || curFrag.Tag != fragName)
            {
                var didFragPopFromStack = fragmentManager.PopBackStackImmediate(fragName, 0);
                if (!didFragPopFromStack)
                {
                    using (var fragmentTransaction = fragmentManager.BeginTransaction())
                    {
                        if (args != null)
                            frag.Arguments = args;
                        fragmentTransaction.Replace(Resource.Id.frm_main, frag, fragName);
                        if (addToBackStack)
                            fragmentTransaction.AddToBackStack(fragName);
                        fragmentTransaction.Commit();
                    }
                }
            }

            return frag;
        }

        // Pop all entries off of the backstack, e.g. when switching to a new nav item.
        public static void ClearBackStack(AppCompatActivity activity)
        {
            var fragmentManager = activity.SupportFragmentManager;
            // PopBackStack is queued rather than run at once, so the count stays fixed during the
            // loop and one pop is queued per entry; e.g. three entries queue three pops.
            for (var i = 0; i < fragmentManager.BackStackEntryCount; i++)
                fragmentManager.PopBackStack();
        }

        public static Type GetCurrentFragmentType(AppCompatActivity activity)
        {
            // Returns null when the container holds no fragment.
            var curFrag = activity.SupportFragmentManager.FindFragmentById(Resource.Id.frm_main);
            if (curFrag != null)
                return curFrag.GetType();

            return null;
        }
    }
}
