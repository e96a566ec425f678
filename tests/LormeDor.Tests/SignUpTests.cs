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
        run.Phone.Type(1, email);
        run.Phone.Type(2, code);
    }

    [Fact]
    public void SignUpVerifiesSetsThePasswordAndCompletes()
    {
        using var run = Started.SignedOut();
        run.Phone.WaitFor("Sign Up");
        OpenSignUp(run, "jamie.lee", "CAND1002");
        Assert.Contains("Please enter a valid email", run.Phone.Screen());
        run.Phone.Type(1, "jamie.lee@example.com");
        run.Phone.PickDate(3, "1995-04-12");
        Assert.DoesNotContain("Please enter a valid email", run.Phone.Screen());

        run.Phone.Tap("Verify My Details");
        run.Phone.WaitFor("create a password");
        run.Phone.Type(1, "Secret12");
        run.Phone.Type(2, "Secret12");
        run.Phone.Tap("Set Password");

        run.Phone.WaitFor("Registration is now completed");
        var registration = run.Read(d => d.Registrations.Single());
        Assert.Equal("CAND1002", registration.CandCode);
        Assert.True(run.Read(d => d.Candidates.Single(c => c.CandCode == "CAND1002").Registered));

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
        Assert.Empty(run.Read(d => d.Verifications));
        run.Phone.Tap("Close");
        Assert.Contains("Verify My Details", run.Phone.Screen());
    }

    [Fact]
    public async Task LogInRunsUpToMsalAndStaysOnTheAuthPage()
    {
        using var run = Started.SignedOut();
        run.Phone.WaitFor("Sign Up");

        run.Phone.Tap("Log In, I have an account");

        var screen = run.Phone.Screen();
        Assert.Contains("Log In, I have an account", screen);
        Assert.DoesNotContain("(disabled)", screen);
        Assert.Empty(run.Phone.Errors);
        Assert.Null(await run.Phone.Run(() => SecureStorage.Default.GetAsync("loginToken")));
        var auth = IPlatformApplication.Current.Services.GetRequiredService<IAuthService>();
        Assert.Null(await run.Phone.Run(async () => { await auth.Init(); return await auth.LoginAsync(CancellationToken.None); }));
    }

    [Theory]
    [InlineData("", true)]
    [InlineData("Abc123", true)]
    [InlineData("Secret 12", true)]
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

        entry.Text = "x";
        entry.Text = password;

        Assert.Equal(valid, behavior.IsValid);
    }

    [Theory]
    [InlineData("a@b.com", "C1", null, null, true, false)]
    [InlineData("", "C1", null, null, false, false)]
    [InlineData("a@b.com", "", null, null, false, false)]
    [InlineData(null, null, "Secret12", "Secret12", false, true)]
    [InlineData(null, null, "Secret12", "secret12", false, false)]
    [InlineData(null, null, "Secret12", "", false, false)]
    public void VerifyNeedsEmailAndCodeAndSetPasswordAMatchingConfirmation(string email, string code, string password, string confirm, bool verifiable, bool matching)
    {
        var vm = new SignUpViewModel(null, null, null, null, null, null) { Email = email, Code = code, Password = password, ConfirmPassword = confirm };

        Assert.Equal(verifiable, vm.IsVerificationStepValid);
        Assert.Equal(matching, vm.IsValid);
    }
}
