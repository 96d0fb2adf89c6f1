/*
 * Shared state listing which menu items are disabled: either every item, through All, or a sorted
 * set of full item IDs. The static Set overloads publish a new instance to CStateServiceProvider.
 * Reset publishes the shared Empty instance, and Value reads the state back, giving Empty when
 * none is stored.
 */
using System;
using System.Collections.Generic;
using ELDENIA.ADK.UI.Registration;
using ELDENIA.ADK.UI.Services;

namespace ELDENIA.ADK.UI.States
{
#pragma warning disable CA1062 // Validate arguments of public methods
#pragma warning disable CA1063 // Implement IDisposable correctly
#pragma warning disable CA1307 // Specify StringComparison
#pragma warning disable CA2100 // Review SQL queries for security vulnerabilities
#pragma warning disable CA2119 // Seal methods that satisfy private interfaces
	[State]
	public class Application_DisabledMenuItems : StateBase
	{
        /// <summary>
        /// One shared instance, with All false and an empty set. Reset republishes this same
        /// object, so anything added to its FullIDs set is seen by every later reader of Empty.
        /// </summary>
        public static readonly Application_DisabledMenuItems Empty = new Application_DisabledMenuItems(false);

        public Application_DisabledMenuItems(bool all)
        {
            this.All = all;
            this.FullIDs = new SortedSet<string>();
        }

        /// <summary>
        /// The SortedSet drops duplicate IDs and keeps them in the default string order. A call
        /// with no arguments picks this overload and gets an empty set.
        /// </summary>
        public Application_DisabledMenuItems(params string[] fullIDs)
        {
            this.FullIDs = new SortedSet<string>(fullIDs);
            this.All = false;
        }

        public bool All { get; private set; }
        public SortedSet<string> FullIDs { get; private set; }

        public static Application_DisabledMenuItems Value
        {
            get
            {
                Application_DisabledMenuItems menuItems =
                    CStateServiceProvider.Instance.GetState<Application_DisabledMenuItems>();
                // A missing state reads as "nothing disabled", so callers never get null from
                // Value.
                if (menuItems == null)
                {
                    return Empty;
                }
                return menuItems;
            }
        }

        public static void Set(bool all)
        {
            CStateServiceProvider.Instance.SetState(new Application_DisabledMenuItems(all));
        }

        public static void Set(params string[] fullIDs)
        {
            CStateServiceProvider.Instance.SetState(new Application_DisabledMenuItems(fullIDs));
        }

        public static void Reset()
        {
            CStateServiceProvider.Instance.SetState(Empty);
        }
    }
}
