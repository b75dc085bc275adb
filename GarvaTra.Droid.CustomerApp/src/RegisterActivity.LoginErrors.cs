/*
 * Passes login failures to the shared handler in ActionBarActivityBase, with this activity as
 * context.
 */
using System.Net;
using GarvaTra.Droid.CustomerApp.Bases;

namespace GarvaTra.Droid.CustomerApp
{
    public partial class RegisterActivity
    {
        private void HandleLoginException(WebException ex)
        {
            ActionBarActivityBase.HandleLoginException(this, ex);
        }
    }
}
