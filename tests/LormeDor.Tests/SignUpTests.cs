/*
 * Tests the sign-up and log-in paths of a signed-out app, and the password and form validation
 * rules on their own. OpenSignUp moves from the auth page to the verify step and fills the first
 * two entries, by position, with the email and code. The tests then finish the form and check the
 * registration or the error popup. The theories exercise the behaviour on a bare Entry and the
 * view model built with null dependencies, with no app running.
 */
using LormeDor.Services;
using LormeDor.Validators;
using LormeDor.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace LormeDor.Tests;

public class SignUpTests
{
    static void OpenSignUp(Started run, string email, string code)
    {
        run.Phone.Tap("Sign Up");
        run.Phone.WaitFor("Verify your details");
        // Entries are addressed by position: 1 holds the email, 2 the code, and 3 is the date
        // picker used later.
        run.Phone.Type(1, email);
        run.Phone.Type(2, code);
    }

    [Fact]
    public void SignUpVerifiesSetsThePasswordAndCompletes()
    {
        using var run = Started.SignedOut();
        run.Phone.WaitFor("Sign Up");
        OpenSignUp(run, "jamie.lee@example.com", "CAND1002");
        run.Phone.PickDate(3, "1995-04-12");

        run.Phone.Tap("Verify My Details");
        run.Phone.WaitFor("create a password");
        run.Phone.Type(1, "Secret12");
        run.Phone.Type(2, "Secret12");
        run.Phone.Tap("Set Password");

        run.Phone.WaitFor("Registration is now completed");
        // Exactly one registration is made, and it carries the code that was entered.
        Assert.Equal("CAND1002", run.Read(d => d.Registrations.Single()).CandCode);

        run.Phone.Tap("<back>");
        Assert.Contains("Log In, I have an account", run.Phone.WaitFor("I've got my invite"));
    }

    [Fact]
    public void WrongCodeReadsTheBackEndsErrorInAPopup()
    {
        using var run = Started.SignedOut();
        run.Phone.WaitFor("Sign Up");
        OpenSignUp(run, "jamie.lee@example.com", "WRONG1");

        run.Phone.Tap("Verify My Details");

        var screen = run.Phone.WaitFor("Verification Error");
        Assert.Contains("We could not find a worker with these details.", screen);
        run.Phone.Tap("Close");
        Assert.Contains("Verify My Details", run.Phone.Screen());
    }

    [Fact]
    public async Task LogInRunsUpToMsalAndStaysOnTheAuthPage()
    {
        using var run = Started.SignedOut();
        run.Phone.WaitFor("Sign Up");
        // The preference service comes from the app's container. LastSyncDate is set on the
        // phone's side so the test can see log in reset it.
        var settings = IPlatformApplication.Current.Services.GetRequiredService<IPreferenceService>();
        run.Phone.Run(() => settings.LastSyncDate = DateTime.Now);

        run.Phone.Tap("Log In, I have an account");

        // Log in resets the last sync date to DateTime.MinValue, stays on the auth page and stores
        // no login token.
        Assert.Equal(DateTime.MinValue, run.Phone.Run(() => settings.LastSyncDate));
        Assert.Contains("Log In, I have an account", run.Phone.Screen());
        Assert.Null(await run.Phone.Run(() => SecureStorage.Default.GetAsync("loginToken")));
    }

    /// <summary>
    /// An empty password counts as valid. Each other failing row breaks one rule: fewer than six
    /// characters, no upper case, no lower case, no digit, or a star.
    /// </summary>
    [Theory]
    [InlineData("", true)]
    [InlineData("Abc123", true)]
    [InlineData("Ab123", false)]
    [InlineData("abc123", false)]
    [InlineData("ABC123", false)]
    [InlineData("Abcdef", false)]
    [InlineData("Abc12*3", false)]
    public void PasswordNeedsLowerUpperDigitAndSixCharactersWithoutAStar(string password, bool valid)
    {
        var entry = new Entry();
        var behavior = new PasswordValidationBehavior();
        entry.Behaviors.Add(behavior);

        // Setting a different text first makes sure the test value is a real change, even for the
        // empty string.
        entry.Text = "x";
        entry.Text = password;

        Assert.Equal(valid, behavior.IsValid);
    }

    /// <summary>
    /// Each row breaks one condition. An empty email or code fails verification, and a confirmation
    /// that differs only in case, or is empty, fails the match.
    /// </summary>
    [Theory]
    [InlineData("", "C1", null, null, false, false)]
    [InlineData("a@b.com", "", null, null, false, false)]
    [InlineData(null, null, "Secret12", "secret12", false, false)]
    [InlineData(null, null, "Secret12", "", false, false)]
    public void VerifyNeedsEmailAndCodeAndSetPasswordAMatchingConfirmation(string email, string code, string password, string confirm, bool verifiable, bool matching)
    {
        var vm = new SignUpViewModel(null, null, null, null, null, null) { Email = email, Code = code, Password = password, ConfirmPassword = confirm };

        Assert.Equal(verifiable, vm.IsVerificationStepValid);
        Assert.Equal(matching, vm.IsValid);
    }
}
