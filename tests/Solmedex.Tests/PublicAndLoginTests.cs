/*
 * These tests run the app through the AppRun harness and check the screen text that each command
 * returns. They cover the public home and its menu, login validation, the dashboard for each role,
 * server version and module checks, branch and role choice, forgot password, logout, and the back
 * button on a dashboard. Some tests seed settings or server rows before the app starts. Others
 * read settings.json and the secure storage file afterwards, to check what the app kept on the
 * phone.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace Solmedex.Tests
{
    // Start, the public menu, log in for every role, branch choice, forgot password, log out,
    // dashboards and the back button on a shell's root.
    public class PublicAndLoginTests
    {
        /// <summary>
        /// Each call reads settings.json from disk again, so it always sees the values the app
        /// wrote most recently, such as a renewed token or cleared fields after logout.
        /// </summary>
        static JsonObject Settings(AppRun run) =>
            (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(run.Phone.Folder, "settings.json")));

        // The password as the phone's secure storage keeps it.
        static string SecurePassword(string folder) => File.ReadAllText(Path.Combine(folder, "SecureStorage", "Password"));

        [Fact]
        public void StartShowsThePublicHomeAndRenewsATokenAboutToExpire()
        {
            // This callback writes the settings file before the app starts. The stored token has
            // only 30 minutes left, and the test expects the app to renew a token that close to
            // expiring.
            using var run = new AppRun(settings: file =>
            {
                File.WriteAllText(file, new JsonObject
                {
                    ["Username"] = "1234567890",
                    ["AccessToken"] = "old",
                    ["AccessTokenExpiration"] = DateTime.UtcNow.AddMinutes(30).ToString("o"),
                }.ToJsonString());
                // The SecureStorage folder is created beside settings.json before the password
                // file is written, because File.WriteAllText does not create missing folders.
                File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(file), "SecureStorage")).FullName, "Password"), "123");
            });

            Assert.Contains("== Solmedex.MainPageDetail", run.Phone.Output);
            // The login entry in the menu shows that the app starts on the public side, even
            // though a user and token are stored.
            Assert.Contains("MenuItemsListView[1]: ورود", run.Do("tap btnMenu"));
            var token = (string)Settings(run)["AccessToken"];
            Assert.NotEqual("old", token);
            // The renewed expiration must be more than a day ahead, so a token that only got a few
            // more minutes would fail this check.
            Assert.True(DateTime.Parse((string)Settings(run)["AccessTokenExpiration"]) > DateTime.UtcNow.AddDays(1));
        }

        [Fact]
        public void PublicMenuOpensTheDashboardTheHelpAndAsksBeforeExit()
        {
            using var run = new AppRun();
            Assert.Contains("== Solmedex.MainPageDetail", run.Do("menu پیشخوان"));
            // Help opens in an outside viewer at a path under the test server's URL, not inside
            // the app.
            Assert.Contains("open: " + run.Server.Url + "/Help/App/index.html", run.Do("menu راهنما"));
            Assert.Contains("alert: اخطار | آیا می خواهید از برنامه خارج شوید؟ | بله / خیر", run.Do("menu خروج"));
            // EndsAfter gives null while the app keeps running. The fallback text then makes the
            // Contains check fail with a readable reason instead of a null argument.
            Assert.Contains("> answer yes", run.EndsAfter("menu خروج", "answer yes") ?? "(still running)");
        }

        [Fact]
        public void LoginRefusesAMissingOrWrongCodeOrPassword()
        {
            using var run = new AppRun();
            run.Do("tap btnLogin");
            // Checks run in a fixed order: a missing code, then a missing password, then a wrong
            // pair. Each step fills in only what the previous toast asked for.
            Assert.Contains("toast: کد ملی یا نام کاربری را وارد نمایید", run.Do("tap ورود"));
            run.Do("type EntryNCode 1234567890");
            Assert.Contains("toast: رمز خود را وارد نمایید", run.Do("tap ورود"));
            run.Do("type EntryPassword 999");
            var screen = run.Do("tap ورود");
            Assert.Contains("toast: کد ملی یا رمز اشتباه است", screen);
            // After a wrong password the app stays on the Login page rather than moving on.
            Assert.Contains("== Solmedex.Login", screen);
        }

        /// <summary>
        /// Each row gives a user, the dashboard page they should land on, a label on that page, the
        /// RoleKind the app saves, and one more figure or button that only that role shows.
        /// </summary>
        [Theory]
        [InlineData("1234567890", "Solmedex.Student.StudentMDPageDetail", "lblCustomerName: علی رضایی", "1", "lblClassCount: کلاس ها: 1")]
        [InlineData("2234567890", "Solmedex.Teacher.TeacherMDPageDetail", "lblCustomerName: مریم احمدی", "2", "lblClassCount: کلاس ها: 2")]
        [InlineData("3234567890", "Solmedex.Staff.StaffMDPageDetail", "lblCustomerName: حسن کریمی", "3", "btnSalary")]
        [InlineData("admin", "Solmedex.Admin.AdminMDPageDetail", "lblCompanyName: آموزشگاه زبان نمونه", "4", "btnAllBranch")]
        public void EachRoleLandsOnItsDashboard(string user, string dashboard, string shown, string roleKind, string figure)
        {
            using var run = new AppRun();
            var screen = run.Login(user);
            Assert.Contains("== " + dashboard, screen);
            Assert.Contains(shown, screen);
            Assert.Contains(figure, screen);
            // Every seeded user has one message, so the message button shows the count 1 on its
            // own line.
            Assert.Contains("btnMessage: پیام ها\n1\n", screen);
            Assert.Equal(roleKind, (string)Settings(run)["RoleKind"]);
            // The password must never be in settings.json, only in secure storage.
            Assert.False(Settings(run).ContainsKey("Password"));
            Assert.Equal("123", SecurePassword(run.Phone.Folder));
            // The admin row skips the menu check; the other roles' menus repeat the name shown on
            // the dashboard.
            if (roleKind != "4")
                Assert.Contains(shown, run.Do("tap btnMenu"));
        }

        [Fact]
        public void LoginStopsOnAnotherServerVersionOrAModuleSwitchedOff()
        {
            // GetVersion returns status 500, so login must show the general error toast and must
            // not crash.
            using var run = new AppRun(r => r.Fail("GetVersion", 500));
            var screen = run.Login("1234567890");
            Assert.DoesNotContain("UNHANDLED", screen);
            Assert.Contains("toast: متاسفانه خطایی رخ داده است", screen);
            // Setting Fault to null clears the failure, so the next tap reaches the version check
            // itself.
            run.Server.Fault = null;
            run.Server.Values["Version"] = "6.1";
            Assert.Contains("alert: اخطار مهم | لطفا نسخه جدید نرم افزار را دانلود نمایید", run.Do("tap ورود"));

            // After the warning, the version is changed to a value the app accepts. Confirming the
            // warning downloads the app package into the phone's Download folder.
            run.Server.Values["Version"] = "6.2";
            run.Do("answer تایید");
            Assert.Equal("Solmedex.apk", File.ReadAllText(Path.Combine(run.Phone.Folder, "Download", "Solmedex.apk")));
            ((JsonObject)run.Server.Values["Modules"])["Student"] = "0";
            Assert.Contains("alert: پیام | ماٰژول دانشپذیران فعال نمی باشد", run.Do("tap ورود"));
        }

        [Fact]
        public void AUserWithTwoRolesChoosesBranchAndRoleAndCanSwitchLater()
        {
            using var run = new AppRun(r =>
            {
                ((JsonArray)r.Row("Users", u => (string)u["username"] == "2234567890")["roles"]).Add("Student");
            });
            var screen = run.Login("2234567890");
            Assert.Contains("== Solmedex.SelectBranch", screen);
            run.Do("pick pickerBranch 0");
            // Role index 1 leads to the teacher dashboard here, and index 0 to the student one
            // below.
            run.Do("pick pickerRole 1");
            screen = run.Do("tap تایید");
            Assert.Contains("== Solmedex.Teacher.TeacherMDPageDetail", screen);
            // CanSwitch is saved as "1" for a user with more than one choice, and the menu then
            // offers to change branch and role.
            Assert.Equal("1", (string)Settings(run)["CanSwitch"]);
            Assert.Contains("== Solmedex.SelectBranch", run.Do("menu تغییر نحوه ورود و شعبه"));
            run.Do("pick pickerBranch 0");
            run.Do("pick pickerRole 0");
            Assert.Contains("== Solmedex.Student.StudentMDPageDetail", run.Do("tap تایید"));
        }

        [Fact]
        public void ForgotPasswordSendsItForTheTypedCode()
        {
            using var run = new AppRun();
            run.Do("tap btnLogin");
            Assert.Contains("== Solmedex.SendPassPage", run.Do("tap lblForgetPass"));
            // Send with an empty code shows the same toast as the login page.
            Assert.Contains("toast: کد ملی یا نام کاربری را وارد نمایید", run.Do("tap ارسال"));
            run.Do("type EntryNCode 1234567890");
            Assert.Contains("alert: پیام | رمز عبور برای شما ارسال شد", run.Do("tap ارسال"));
            // Confirming the success alert goes back to the Login page.
            Assert.Contains("== Solmedex.Login", run.Do("answer تایید"));
        }

        [Theory]
        [InlineData("1234567890")]
        [InlineData("2234567890")]
        [InlineData("3234567890")]
        [InlineData("admin")]
        public void LogoutAsksThenClearsTheSettingsAndShowsThePublicHome(string user)
        {
            using var run = new AppRun();
            run.Login(user);
            // Logout from the user area asks its own question, which differs from the public
            // menu's exit question.
            Assert.Contains("alert: اخطار | آیا می خواهید از ناحیه کاربری خارج شوید؟ | بله / خیر", run.Do("menu خروج"));
            Assert.Contains("== Solmedex.MainPageDetail", run.Do("answer yes"));
            var settings = Settings(run);
            // Logout keeps these keys but empties them: the token becomes empty text and
            // Customer_ID becomes "0". The secure password file is emptied too.
            Assert.Equal("", (string)settings["AccessToken"]);
            Assert.Equal("0", (string)settings["Customer_ID"]);
            Assert.False(settings.ContainsKey("Password"));
            Assert.Equal("", SecurePassword(run.Phone.Folder));
        }

        [Theory]
        [InlineData("1234567890")]
        [InlineData("2234567890")]
        [InlineData("3234567890")]
        public void BackOnAShellsFirstPageAsksToLeaveTheApp(string user)
        {
            using var run = new AppRun();
            run.Login(user);
            // Back on the first page of a role's dashboard asks whether to leave the app; it does
            // not go back to the public home.
            Assert.Contains("alert: اخطار! | آیا مایل به خروج از برنامه هستید؟ | بله / خیر", run.Do("back"));
            // The command script logs in again from the public menu, then presses back and answers
            // yes, and expects the app to end.
            Assert.Contains("> answer yes", run.EndsAfter("menu ورود", "type EntryNCode " + user, "type EntryPassword 123", "tap ورود", "back", "answer yes") ?? "(still running)");
        }
    }
}
