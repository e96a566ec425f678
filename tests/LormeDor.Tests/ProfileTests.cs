/*
 * Drives the app's profile area end to end. Each test starts a signed-in app at Home through
 * Started and opens the profile with OpenProfile. It then acts on the phone's screen text and
 * checks the back end's data through run.Read, which takes the data's lock. Until covers effects
 * that the screen text alone does not show: it polls a condition every 100 ms and fails once 15
 * seconds pass.
 */
using FFImageLoading.Maui;
using IxdeDor.Core.Models;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Plugin.Firebase.CloudMessaging;

namespace LormeDor.Tests;

public class ProfileTests
{
    // Home's navigation bar shows the profile picture first.
    static global::Phone.Phone OpenProfile(Started run)
    {
        // Waiting for "Delete Account" makes sure the profile menu is up before any caller taps
        // one of its entries.
        run.Phone.Tap(1);
        run.Phone.WaitFor("Delete Account");
        return run.Phone;
    }

    // For what a single screen's text does not tell: a command run to its end, the picture shown.
    static void Until(Func<bool> holds)
    {
        // The deadline is fixed once. The condition is checked before any sleep, so a condition
        // that already holds returns at once, and the assertion fails only after about 15 s of
        // polling.
        var until = DateTime.Now.AddSeconds(15);
        while (!holds())
        {
            Assert.True(DateTime.Now < until, "The change did not arrive.");
            Thread.Sleep(100);
        }
    }

    [Fact]
    public void ProfileMenuDeletesTheAccountAfterConfirming()
    {
        using var run = Started.AtHome();
        var phone = OpenProfile(run);

        phone.Tap("Delete Account");
        phone.WaitFor("cannot be undone");
        phone.Tap("Delete");
        phone.WaitFor("Sign Up");

        // Assert.Single fails if the deleted list holds zero entries or several, and the single
        // entry must be the signed-in profile's object id.
        Assert.Equal(run.Read(d => d.Profile.UserObjectId), Assert.Single(run.Read(d => d.DeletedUsers.ToList())));
        // The back end must no longer hold a candidate with code CAND1001.
        Assert.DoesNotContain(run.Read(d => d.Candidates.ToList()), c => c.CandCode == "CAND1001");
    }

    [Fact]
    public void ProfileDetailsUpdatesAreStoredAndReadBackAndANewPhotoIsUploaded()
    {
        using var run = Started.AtHome();
        var phone = OpenProfile(run);
        phone.Tap("Profile Details");
        phone.WaitFor("Ni Number");

        // The first argument finds the entry by the text it shows, and the second is typed in its
        // place.
        phone.Type("five years of banqueting", "Steward and bar worker");
        phone.Type("alex-morgan-sample", "https://www.linkedin.com/in/alex-new");
        phone.Type("Sam Morgan", "Jo Morgan");
        phone.Type("Sibling", "Mother");
        phone.Type("07700 900456", "07700 900999");
        phone.Tap("Update Profile");
        // The stored values are read only after the button stops reading as disabled, which marks
        // the update as finished.
        Until(() => !phone.Screen().Contains("Update Profile (disabled)"));

        var stored = run.Read(d => d.Profile.CandidateDetails);
        Assert.Equal(("Steward and bar worker", "https://www.linkedin.com/in/alex-new", "Jo Morgan", "Mother", "07700 900999"),
            (stored.CandidateProfileSummary, stored.SocialNetworkProfileUrl, stored.EmergencyContactName, stored.EmergencyContactRelationship, stored.EmergencyContactPhone));
        // Leaving and reopening the page shows that the values are read back from storage and not
        // just left in the entries; the assertions expect entry contents in square brackets.
        phone.Back();
        phone.Tap("Profile Details");
        var screen = phone.WaitFor("Jo Morgan");
        Assert.Contains("[Steward and bar worker]", screen);
        Assert.Contains("[https://www.linkedin.com/in/alex-new]", screen);
        Assert.Contains("[Mother]", screen);
        Assert.Contains("[07700 900999]", screen);

        // The URL from before the upload, so the loop below can tell when the back end holds a new
        // one.
        var sample = run.Read(d => d.Profile.ProfilePictureUrl);
        phone.Tap("(Grid)");

        Until(() => run.Read(d => d.Profile.ProfilePictureUrl != sample));
        var url = run.Read(d => d.Profile.ProfilePictureUrl);
        // The uploaded file is found in the back end by the last segment of the new URL's path. It
        // must match photo.png in the phone's Pictures folder byte for byte.
        Assert.Equal(File.ReadAllBytes(Path.Combine(phone.DataDir, "Pictures", "photo.png")), run.Read(d => d.Files[Path.GetFileName(url.LocalPath)].Bytes));
        // Runs on the phone's UI side. Single throws if the current page holds no CachedImage or
        // more than one, so the page must show exactly one image, and it must come from the new
        // URL.
        Until(() => phone.Run(() => ((IVisualTreeElement)phone.Shell.CurrentPage).GetVisualTreeDescendants().OfType<CachedImage>().Single().Source is UriImageSource shown && shown.Uri == url));
    }

    [Fact]
    public void BankDetailsShowTheBackEndsBankFields()
    {
        using var run = Started.AtHome();
        var phone = OpenProfile(run);

        phone.Tap("Bank Details");
        var screen = phone.WaitFor("Sort Code");

        var c = run.Read(d => d.Profile.CandidateDetails);
        // Each label and value are separated by two spaces in the screen text.
        Assert.Contains($"Bank:  {c.BankName}", screen);
        Assert.Contains($"Account Holder:  {c.BankAccountHolder}", screen);
        Assert.Contains($"Sort Code:  {c.BankSortCode}", screen);
        Assert.Contains($"Bank Account:  {c.BankAccountNumber}", screen);
    }

    [Fact]
    public void SavedNotificationPreferenceRegistersTheDeviceAndIsKept()
    {
        using var run = Started.AtHome();
        // The seeded device starts with notifications allowed, so the switch starts on.
        Assert.True(run.Read(d => d.Devices.Single().AllowNotifications));
        var phone = OpenProfile(run);
        phone.Tap("Settings");
        phone.Tap("Notifications");
        phone.WaitFor("Switch: on");

        // Flipping the switch turns it off, so the saved value should be false.
        phone.Switch("Switch: on");
        phone.Tap("Save Changes");
        Until(() => !phone.Screen().Contains("Save Changes (disabled)"));

        var device = run.Read(d => d.Devices.Single());
        // The registered token must equal the one the messaging plugin returns on this phone;
        // .Result blocks until it is available.
        Assert.Equal(CrossFirebaseCloudMessaging.Current.GetTokenAsync().Result, device.DeviceToken);
        Assert.Equal(MobileDeviceType.Android, device.DeviceTypeId);
        Assert.Equal(run.Read(d => d.Profile.UserObjectId), device.UserObjectId);
        Assert.False(device.AllowNotifications);
        // Reopening the page shows the switch off, which means the saved preference is read back.
        phone.Back();
        phone.Tap("Notifications");
        phone.WaitFor("Switch: off");
    }

    [Fact]
    public void SignOutClearsTheTokenAndTheCacheAndTheNextStartIsSignedOut()
    {
        using var run = Started.AtHome();
        // The local database file in the app's data folder must exist after start and be gone
        // after log out.
        var cache = Path.Combine(run.Phone.AppDataDir, "IxdeDorData.db");
        Assert.True(File.Exists(cache));
        var phone = OpenProfile(run);

        phone.Tap("Log Out");
        phone.WaitFor("Sign Up");

        Assert.False(File.Exists(cache));
        // No login token remains in secure storage, so the next start is signed out.
        Assert.Null(phone.Run(() => SecureStorage.Default.GetAsync("loginToken")).Result);
    }
}
