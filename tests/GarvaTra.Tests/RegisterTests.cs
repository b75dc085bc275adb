/*
 * Registers a passenger through the register form, started from the login screen. Fill types every
 * field in one Run, optionally ticks the terms box, and returns the screen after confirming. The
 * tests check the order in which validation runs, a successful registration followed by sign-in,
 * the server's duplicate-email message, and an offline failure.
 */
using Xunit;

namespace GarvaTra.Tests
{
    /// <summary>Registering a passenger from the login screen, through the launcher.</summary>
    public class RegisterTests
    {
        /// <summary>
        /// The defaults pass every check, and the referral is typed empty unless one is given.
        /// </summary>
        static string Fill(Phone phone, string email, string password = "secret12", string confirm = "secret12", bool terms = true, string referral = "")
        {
            phone.Run("click btnRegisterNow", "type etName Rita Rider", "type etAddress 1 Kirkgate", "type etTown Wakefield",
                "type etPostcode WF1 1HS", "type etMobile 07700900777", "type etEmail " + email,
                "type etRegPassword " + password, "type etConfirmPassword " + confirm, "type etRef " + referral);
            // The terms box is ticked only after every field is typed.
            if (terms) phone.Run("check chkTerms on");
            return phone.Run("click btnConfirmRegister");
        }

        [Fact]
        public void Form_ListsTheCharities_TermsLinkOpens()
        {
            using (var phone = new Phone())
            {
                var screen = phone.Run("click btnRegisterNow");
                Assert.StartsWith("== RegisterActivity", screen);
                // The referral spinner is filled from the server with two entries, the first
                // selected.
                Assert.Contains("ddlReferrals Spinner \"Leeds Food Bank\" (2 items)", screen);
                Assert.Contains("ddlReferrals Spinner \"Yorkshire Air Rescue\"", phone.Run("select ddlReferrals 1"));
                Assert.Contains("opened: android.intent.action.VIEW http://www.taxi-terms.example/home/terms-and-conditions.aspx", phone.Run("click txtTermsAndConditions"));
            }
        }

        [Fact]
        public void Validation_InTheCodesOrder_SendsNothing()
        {
            using (var phone = new Phone())
            {
                // The passwords here are short but matching, and the terms check is still reported
                // first.
                Assert.Contains("\"You must accept the terms and conditions to register.\"", Fill(phone, "rita@garvatra.example", "short", "short", terms: false));
                // Closing the modal keeps the typed values; with the terms ticked, the length
                // check is reported next.
                Assert.Contains("modalHeader TextView \"Password too short: \"", phone.Run("click buttonClosed", "check chkTerms on", "click btnConfirmRegister"));
                // Only the first password is corrected, so the confirmation still differs and the
                // mismatch check is reported.
                Assert.Contains("modalHeader TextView \"Password Mismatch: \"", phone.Run("click buttonClosed", "type etRegPassword secret12", "click btnConfirmRegister"));
                // None of the failed attempts created an account on the server.
                Assert.Null(phone.Account("rita@garvatra.example"));
            }
        }

        [Fact]
        public void Complete_RegistersWithTypedReferral_ThenSignsIn()
        {
            using (var phone = new Phone())
            {
                // A spinner item is selected and a referral is typed; the typed text is what gets
                // stored. Address, town and mobile are left blank and are still accepted.
                phone.Run("click btnRegisterNow", "select ddlReferrals 1", "type etRef FOOD01", "check chkTerms on",
                    "type etName Rita Rider", "type etPostcode WF1 1HS", "type etEmail rita@garvatra.example", "type etRegPassword secret12", "type etConfirmPassword secret12");
                var screen = phone.Run("click btnConfirmRegister");
                Assert.Contains("modalHeader TextView \"Registration Successful\"", screen);
                var account = phone.Account("rita@garvatra.example");
                Assert.Equal("Rita Rider", (string)account["Profile"]["Name"]);
                Assert.Equal("WF1 1HS", (string)account["Profile"]["HomePostcode"]);
                Assert.Equal("FOOD01", (string)account["Profile"]["ReferralNumber"]);

                Assert.StartsWith("== LoginActivity", phone.Run("click buttonClosed"));
                Assert.StartsWith("== MainActivity", SignInTests.SignIn(phone, "rita@garvatra.example", "secret12"));
            }
        }

        [Fact]
        public void DuplicateEmail_ShowsTheServersMessage_SpinnerReferralSent()
        {
            using (var phone = new Phone())
            {
                Fill(phone, "rita@garvatra.example");
                // With the referral typed empty, the spinner's selected entry is sent as the
                // referral number.
                Assert.Equal("Leeds Food Bank", (string)phone.Account("rita@garvatra.example")["Profile"]["ReferralNumber"]);
                phone.Run("click buttonClosed");
                // The fixture passenger's e-mail already exists, so the server refuses it and its
                // message is shown.
                var screen = Fill(phone, ServerFixture.Passenger);
                Assert.Contains("modalHeader TextView \"Registration Failed\"", screen);
                Assert.Contains("\"The e-mail address passenger@garvatra.example is already registered.\"", screen);
            }
        }

        [Fact]
        public void ConnectionFailure_GoesToHandleLoginException()
        {
            // Offline, a connection failure during registration is shown under the login failure
            // header.
            using (var phone = new Phone(offline: true))
            {
                // Offline the charities never load, and no referral is typed.
                var screen = Fill(phone, "rita@garvatra.example");
                Assert.Contains("modalHeader TextView \"Login Failed\"", screen);
                Assert.Contains("Unable to connect to the server", screen);
            }
        }
    }
}
