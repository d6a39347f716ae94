/*
 * Drives the Home settings window through Play.Run command scripts (tap, type, frames, wait,
 * texts). It checks the results in text dumps, in whether elements are shown, in save fields and
 * in the server state that Play.ServerState returns. Every test starts at Home through
 * HomeTests.StartAtHome except the login-count test, which resets to a new folder. Play.Server
 * switches whether the server answers. Play.Boot on a second folder whose server directory links
 * to the first folder's acts as a second device sharing one server.
 */
using System;
using System.IO;
using System.Linq;
using JALNEDOR.FeedBack;
using UnityEngine;
using Xunit;

/// <summary>Save-data transfer, contact mail, feedback, notifications and the login count, from the settings window at Home.</summary>
public class TransferTests
{
    /// <summary>
    /// Prefixes paths with HomeCanvas/ so tests can name dialogs relative to the Home canvas.
    /// </summary>
    static bool Shown(string path) => HomeTests.Shown("HomeCanvas/" + path);

    /// <summary>
    /// Opens settings and then the save-data dialog, waiting frames after each tap so the window is
    /// up before the next step, and returns the text dump of the result.
    /// </summary>
    static string OpenSaveData() => Play.Run("tap Header/SettingButton", "frames 5", "tap Window/SaveDataButton", "frames 3", "texts");

    [Fact]
    public void RegisterThenChangeIdAndPassword()
    {
        HomeTests.StartAtHome();
        Assert.Contains("SaveDataButton/Text: 登録", OpenSaveData());
        // A three-character ID is rejected as too short even with a password typed, and the send
        // button stays covered.
        Assert.Contains("Id/Result: ×文字数が足りません", Play.Run("type SaveDataDialog/Id/InputField abc", "type SaveDataDialog/Password/InputField pass1", "texts"));
        Assert.True(Shown("SaveDataDialog/SendButton/Cover"));
        // Retyping the field with a five-character ID makes it usable and lifts the cover, so
        // sending registers the takeover under that name.
        Assert.Contains("Id/Result: ◯使用可能", Play.Run("type SaveDataDialog/Id/InputField alice", "texts"));
        Assert.False(Shown("SaveDataDialog/SendButton/Cover"));
        Play.Run("tap SaveDataDialog/SendButton");
        Assert.Equal("alice", UsedTakeover.Instance.Name);

        // Once registered, the same button opens the change dialog; the ID dialog takes the new ID
        // in Input0 and the current password in Input1.
        Play.Run("tap Window/SaveDataButton", "tap SaveDataChangeDialog/IDButton", "type SaveDataIDDialog/Input0/InputField toolongid", "type SaveDataIDDialog/Input1/InputField pass1");
        // An overlong ID covers the change button without showing the error element, which is kept
        // for a password mismatch.
        Assert.True(Shown("SaveDataIDDialog/ChangeButton/Cover") && !Shown("SaveDataIDDialog/Error"));
        Assert.Contains("Error/Text: ×パスワードが一致していません", Play.Run("type SaveDataIDDialog/Input0/InputField bob1", "type SaveDataIDDialog/Input1/InputField wrong", "texts"));
        Play.Run("type SaveDataIDDialog/Input1/InputField pass1", "tap SaveDataIDDialog/ChangeButton");
        Assert.Equal("bob1", UsedTakeover.Instance.Name);

        // The password dialog takes the current password in Input0 and the new one in Input1; a
        // wrong current password shows the error and covers the button.
        Play.Run("tap SaveDataChangeDialog/PassButton", "type SaveDataPassDialog/Input0/InputField nope", "type SaveDataPassDialog/Input1/InputField pass2");
        Assert.True(Shown("SaveDataPassDialog/Error") && Shown("SaveDataPassDialog/ChangeButton/Cover"));
        Play.Run("type SaveDataPassDialog/Input0/InputField pass1", "tap SaveDataPassDialog/ChangeButton");
        // The new password is checked in the server's takeover record keyed by the registered uid,
        // not on the client.
        Assert.Equal("pass2", (string)Play.ServerState()["takeovers"][UsedTakeover.Instance.Uid]["password"]);
    }

    [Fact]
    public void ShorteningAnAcceptedIdCoversTheRegisterButtonAgain()
    {
        HomeTests.StartAtHome();
        OpenSaveData();
        Play.Run("type SaveDataDialog/Id/InputField carol", "type SaveDataDialog/Password/InputField pass1");
        Assert.False(Shown("SaveDataDialog/SendButton/Cover"));
        // Shortening an accepted ID must rerun the check and cover the button again, even though
        // the password is still valid.
        Assert.Contains("Id/Result: ×文字数が足りません", Play.Run("type SaveDataDialog/Id/InputField ab", "texts"));
        Assert.True(Shown("SaveDataDialog/SendButton/Cover"));
    }

    [Fact]
    public void ANetworkErrorEndsEachNameAndPasswordCheck()
    {
        HomeTests.StartAtHome();
        OpenSaveData();
        // While the server refuses requests, the name check must end within two frames rather than
        // leave its loading indicator up.
        Play.Server(false);
        Play.Run("type SaveDataDialog/Id/InputField alice", "frames 2");
        Assert.False(Shown("SaveDataDialog/Id/Loading"));
        Play.Server(true);
        // The server answers only for this registration, so the ID and password dialogs that
        // follow both face a failing server.
        Play.Run("type SaveDataDialog/Id/InputField alice", "type SaveDataDialog/Password/InputField pass1", "tap SaveDataDialog/SendButton");

        Play.Server(false);
        Play.Run("tap Window/SaveDataButton", "tap SaveDataChangeDialog/IDButton", "type SaveDataIDDialog/Input0/InputField bob1", "type SaveDataIDDialog/Input1/InputField pass1");
        Play.Run("tap SaveDataChangeDialog/PassButton", "type SaveDataPassDialog/Input0/InputField pass1", "type SaveDataPassDialog/Input1/InputField pass2", "frames 2");
        Assert.False(Shown("SaveDataIDDialog/Loading") || Shown("SaveDataPassDialog/Loading"));
    }

    [Fact]
    public void AnotherDeviceLoadsTheSaveWithIdAndPassword()
    {
        // Starting with 4321 coins lets the loaded save be told apart from the second device's own
        // save.
        HomeTests.StartAtHome(4321);
        var old = Play.Folder;
        SaveData.Diamond = 77;
        SaveData.EquipmentLevelRecord(3, 2);
        OpenSaveData();
        Play.Run("type SaveDataDialog/Id/InputField alice", "type SaveDataDialog/Password/InputField pass1", "tap SaveDataDialog/SendButton");

        var device = Play.NewFolder();
        Directory.CreateDirectory(device);
        // The symbolic link shares one server state between both folders while each keeps its own
        // local save.
        Directory.CreateSymbolicLink(Path.Combine(device, "server"), Path.Combine(old, "server"));
        Play.Boot(device);
        Play.Run("frames 1200");
        // Marking the tutorial done and booting again brings the second device to Home instead of
        // the tutorial.
        SaveData.TutorialEnd = 1;
        Play.Boot(device);
        Play.Run("frames 1200");
        OpenSaveData();
        // On the other device the registered ID reads as already taken, which is the case where
        // loading applies.
        Assert.Contains("Id/Result: ×既に使用されています", Play.Run("type SaveDataDialog/Id/InputField alice", "texts"));
        Play.Run("type SaveDataDialog/Password/InputField wrong", "tap SaveDataDialog/LoadButton");
        // A wrong password shows the failure dialog and leaves both the local coins and the
        // takeover state unchanged.
        Assert.True(Shown("SaveDataFailureDialog") && SaveData.CoinCount != 4321 && UsedTakeover.State == UsedTakeover.UidState.None);
        Assert.Contains("Coin: 4321", Play.Run("type SaveDataDialog/Password/InputField pass1", "tap SaveDataDialog/LoadButton", "frames 1200", "texts"));
        // Diamonds and the level recorded for equipment 3 before registering arrive with the load,
        // along with the takeover name.
        Assert.Equal((77, 2, "alice"), (SaveData.Diamond, SaveData.EquipmentLevelLoad(3), UsedTakeover.Instance.Name));

        Play.Boot(old);
        Play.Run("frames 1200");
        // After the save has moved, booting the first device again finds its takeover uid cleared
        // to empty.
        Assert.Equal("", UsedTakeover.Instance.Uid);
    }

    [Fact]
    public void ContactMailCarriesCategoryAddressAndDevice()
    {
        HomeTests.StartAtHome();
        var form = Play.Run("tap Header/SettingButton", "frames 5", "tap Window/ContactButton", "frames 3", "texts");
        Assert.Contains("Category/Label: バグ報告", form);
        Assert.Contains("title: お問い合わせ", form);
        // Sending with no address shows an error that is gone again after 2.1 seconds.
        Play.Run("tap ContactDialog/SendButton", "frames 2");
        Assert.True(Shown("ContactDialog/error"));
        Play.Run("wait 2.1");
        Assert.False(Shown("ContactDialog/error"));
        Play.Run("type ContactDialog/InputField taro", "tap ContactDialog/SendButton");
        // The mail is read back from the last URL the app opened and unescaped so its fields can
        // be matched.
        var mail = Uri.UnescapeDataString(StandIn.LastOpenedUrl);
        Assert.StartsWith("mailto:support@contact.example?subject=Bowling Strike 【バグ報告】&body=", mail);
        // The body puts the typed name with @gmail.com appended, the generated user ID, version
        // and OS in aligned columns.
        Assert.Contains("Gmail    : taro@gmail.com\nUserID   : " + SaveData.GenerateId + "\nVer      : 1.0.0\nOS       : Android", mail);
        Assert.Contains("Device   : StandIn Phone\nLanguage : Japanese", mail);
    }

    [Fact]
    public void FeedBackIsRecordedByTheServer()
    {
        HomeTests.StartAtHome();
        FeedBackManager.Send(SaveData.GenerateId, 2, "楽しい", Application.version);
        // Exactly one feedback entry must exist under the user in server state, with the type
        // stored as the string 2.
        var entry = Play.ServerState()["users"][SaveData.GenerateId]["feedback"].Single();
        Assert.Equal(("2", "楽しい", "1.0.0"), ((string)entry["type"], (string)entry["comment"], (string)entry["app_ver"]));
    }

    [Fact]
    public void NotificationsOnPauseUnlessTurnedOff()
    {
        HomeTests.StartAtHome();
        // Pausing schedules one notification with a 300-second delay, and resuming cancels it;
        // with the notification setting at 0, pausing schedules none.
        Play.Run("pause on");
        var pending = DeviceNotifications.Pending.Single();
        Assert.Equal(("ボウリング ストライク", "アンロックを開始していない宝箱があります！", 300L), (pending.title, pending.message, pending.delaySeconds));
        Play.Run("pause off");
        Assert.Empty(DeviceNotifications.Pending);
        SaveData.ConfigNotificatioin = 0;
        Play.Run("pause on");
        Assert.Empty(DeviceNotifications.Pending);
    }

    [Fact]
    public void LoginDaysCountOnlyConsecutiveDays()
    {
        StandIn.Reset(Play.NewFolder());
        // Day(n) gives the date n days back in the yyyyMMdd form that the counter stores under its
        // _Last key.
        string Day(int back) => DateTime.Now.AddDays(-back).ToString("yyyyMMdd");
        var login = new ContinuousMeasurement(8, 24, "Login_8_24", null);
        PlayerPrefs.SetString("Login_8_24_Last", Day(1));
        PlayerPrefs.SetInt("Login_8_24_Days", 7);
        // A last login yesterday with 7 days recorded counts up to 8, measuring again on the same
        // day keeps 8, and a two-day gap resets the count to 1.
        Assert.Equal(8, login.Measure());
        Assert.Equal(8, login.Measure());
        PlayerPrefs.SetString("Login_8_24_Last", Day(2));
        Assert.Equal(1, login.Measure());
    }
}
