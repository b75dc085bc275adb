/*
 * Launches the passenger app on a new Phone and checks its first screen: the login activity with
 * username, password, login, register and forgot-password views, plus the app's running
 * notification.
 */
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>The passenger app's start, through the launcher.</summary>
    public class AppStartTests
    {
        [Fact]
        public void Start_ShowsTheLoginScreen()
        {
            using (var phone = new Phone())
            {
                var screen = phone.Screen;
                Assert.StartsWith("== LoginActivity", screen);
                foreach (var view in new[] { "txtEnterUsername EditText", "txtEnterPassword EditText", "btnLogin Button \"Login\"", "btnRegisterNow Button", "txtForgotPassword TextView" })
                    Assert.Contains(view, screen);
                Assert.Contains("notification 1: \"GarvaTra is running!\"", screen);
            }
        }
    }
}
