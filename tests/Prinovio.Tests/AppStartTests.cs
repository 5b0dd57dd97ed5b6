/*
 * xUnit tests for the app's first launch, intro slideshow, login, sign-up, password recovery and
 * logout, driven through a World fixture. xUnit creates a new class instance for each test, so
 * every test gets its own World, and the test framework calls Dispose through IDisposable when the
 * test ends. Tests act through text commands given to World.Do ("send" a message to a page, "type"
 * into a field). They then check the name of the top page, the status texts and the user id stored
 * in CoreConfig. Server answers arrive later, so those checks poll with World.Until, which takes a
 * condition and a label for what is awaited.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Prinovio.Tests
{
    public class AppStartTests : IDisposable
    {
        /// <summary>
        /// Each test gets a fresh World and tears it down in Dispose.
        /// </summary>
        readonly World world = new World();

        public void Dispose() { world.Dispose(); }

        [Fact]
        public void TheFirstLaunchShowsTheIntroAndTheNextGoesToTheMainPage()
        {
            // The first StartApp shows the intro. The second StartApp in the same World is treated
            // as a later launch and opens the advert page.
            world.StartApp();
            Assert.NotNull(World.Page("EmptyPage"));
            Assert.Equal("IntroducePage", World.TopPage());

            world.StartApp();
            Assert.Equal("StartAdvPage", World.TopPage());
            // The advert page only gives way after some time, so the test polls for the main page.
            World.Until(() => World.TopPage() == "AppViewLoader", "the main page after the advert");
            Assert.Null(World.Page("IntroducePage"));
        }

        [Fact]
        public void TheIntroWalksItsSlidesAndThenOpensTheMainPage()
        {
            world.StartApp();
            Transform slides = World.Page("IntroducePage/Slideshow/Viewport/Content").transform;
            Assert.Equal("Image", slides.GetChild(0).name);
            // The first child of the slideshow content is the slide currently in front, so its
            // name shows which slide is visible.
            World.Do("send IntroducePage NextClick");
            Assert.Equal("Image (1)", slides.GetChild(0).name);
            World.Do("send IntroducePage PrevClick");
            Assert.Equal("Image", slides.GetChild(0).name);
            // A second PrevClick on the first slide leaves it in place, so going back stops at the
            // start and does not wrap around.
            World.Do("send IntroducePage PrevClick");
            Assert.Equal("Image", slides.GetChild(0).name);

            // The intro is still on top after two more NextClicks. Only the click on the last
            // slide opens the main page and deactivates the intro.
            World.Do("send IntroducePage NextClick");
            World.Do("send IntroducePage NextClick");
            Assert.Equal("IntroducePage", World.TopPage());
            World.Do("send IntroducePage NextClick");
            Assert.Equal("AppViewLoader", World.TopPage());
            Assert.False(World.Page("IntroducePage").activeSelf);
        }

        [Fact]
        public void SkippingTheIntroOpensTheMainPage()
        {
            world.StartApp();
            World.Do("send IntroducePage SkipClick");
            Assert.Equal("AppViewLoader", World.TopPage());
        }

        /// <summary>
        /// Reads the Text component of the object found at the given page path.
        /// </summary>
        static string Text(string path) { return World.Page(path).GetComponent<Text>().text; }

        static string Status() { return Text("LoginPage/m_Status"); }

        /// <summary>
        /// Two launches skip the intro (the first launch shows it), and Logout then brings up the
        /// login page. Two frames are run so that the page switch has finished before the check.
        /// </summary>
        MixUIManager LoginPage()
        {
            world.StartApp();
            MixUIManager app = world.StartApp();
            World.Do("send MixUIManager Logout");
            EngineLoop.RunFrames(2);
            Assert.Equal("LoginPage", World.TopPage());
            return app;
        }

        [Fact]
        public void LoginChecksTheFormAndSignsInAgainstTheServer()
        {
            LoginPage();
            World.Do("type LoginPage/m_EmailInputField demo@prinovio");
            World.Do("send LoginPage Login");
            // "demo@prinovio" has no dot after the @, and the form refuses it before any request
            // is sent. An empty password is refused next.
            Assert.Equal("Please enter a valid e-mail address", Status());

            World.Do("type LoginPage/m_EmailInputField demo@prinovio.test");
            World.Do("send LoginPage Login");
            Assert.Equal("Please enter your password", Status());

            World.Do("type LoginPage/m_PasswordInputField wrong");
            World.Do("send LoginPage Login");
            World.Until(() => Status() == "The password is wrong", "the server's answer");
            // After a failed sign-in the stored user id stays empty.
            Assert.Equal("", CoreConfig.GetOne().V.UserId);

            World.Do("type LoginPage/m_PasswordInputField demo1234");
            World.Do("send LoginPage Login");
            World.Until(() => World.TopPage() == "AppViewLoader", "the main page");
            Assert.Equal("1", CoreConfig.GetOne().V.UserId);

            // Launching again keeps the stored user id, so a sign-in lasts across restarts.
            world.StartApp();
            Assert.Equal("1", CoreConfig.GetOne().V.UserId);
        }

        [Fact]
        public void LoginPageSkipRegisterForgotAndBack()
        {
            LoginPage();
            World.Do("send LoginPage RegisterClick");
            Assert.Equal("RegisterPage", World.TopPage());
            World.Do("send MixUIManager OnBack");
            Assert.Equal("LoginPage", World.TopPage());
            World.Do("send LoginPage ForgetClick");
            Assert.Equal("RecoveryPage", World.TopPage());
            World.Do("send RecoveryPage OnBackClick");
            Assert.Equal("LoginPage", World.TopPage());

            World.Do("send MixUIManager OnBack");
            // Back on the login page asks for confirmation. NoClick stays on the page, while
            // YesClick requests that the application quit.
            Assert.Equal("ConfirmDialog", World.TopPage());
            World.Do("send ConfirmDialog NoClick");
            Assert.Equal("LoginPage", World.TopPage());
            Assert.False(Application.quitRequested);
            World.Do("send MixUIManager OnBack");
            World.Do("send ConfirmDialog YesClick");
            Assert.True(Application.quitRequested);

            // Skip goes to the main page and removes the login page entirely, not just hides it.
            World.Do("send LoginPage SkipClick");
            Assert.Equal("AppViewLoader", World.TopPage());
            Assert.Null(World.Page("LoginPage"));
        }

        [Fact]
        public void SignUpRefusesATakenEmailAndSignsInANewOne()
        {
            LoginPage();
            World.Do("send LoginPage RegisterClick");
            World.Do("type RegisterPage/m_EmailInputField demo@prinovio.test");
            World.Do("type RegisterPage/m_PasswordInputField secret1");
            World.Do("send RegisterPage Login");
            // The e-mail used by the login test is refused as already registered. A new address
            // then signs in with the next user id, "2".
            World.Until(() => Text("RegisterPage/m_Status") == "This e-mail is already registered", "the refusal");

            World.Do("type RegisterPage/m_EmailInputField anna@prinovio.test");
            World.Do("send RegisterPage Login");
            World.Until(() => World.TopPage() == "AppViewLoader", "the main page");
            Assert.Equal("2", CoreConfig.GetOne().V.UserId);
            Assert.Null(World.Page("LoginPage"));
        }

        [Fact]
        public void RecoveryMailsACodeThatSetsANewPassword()
        {
            LoginPage();
            World.Do("send LoginPage ForgetClick");
            World.Do("type RecoveryPage/m_EmailInputField nobody@prinovio.test");
            World.Do("send RecoveryPage Login");
            World.Until(() => Text("RecoveryPage/m_Status") == "This e-mail is not registered", "the refusal");

            // The recovery code is written to the console, so console output is captured while the
            // request runs. The finally block puts the old writer back even if the wait fails.
            var log = new System.IO.StringWriter();
            System.IO.TextWriter console = Console.Out;
            Console.SetOut(log);
            try
            {
                World.Do("type RecoveryPage/m_EmailInputField demo@prinovio.test");
                World.Do("send RecoveryPage Login");
                World.Until(() => World.TopPage() == "RecoveryNextPage", "the next page");
            }
            finally { Console.SetOut(console); }
            // Takes the digits printed after the address. An empty result would mean no code was
            // found.
            string code = System.Text.RegularExpressions.Regex.Match(log.ToString(), @"demo@prinovio.test: your recovery code is (\d+)").Groups[1].Value;
            Assert.Equal("demo@prinovio.test", World.Page("RecoveryNextPage/m_EmailInputField").GetComponent<InputField>().text);

            // Types a code that is sure to differ from the mailed one: "100000" when the mailed
            // code is "999999", and "999999" otherwise.
            World.Do("type RecoveryNextPage/m_CodeInputField " + (code == "999999" ? "100000" : "999999"));
            World.Do("type RecoveryNextPage/m_PasswordInputField newpass9");
            World.Do("send RecoveryNextPage Login");
            World.Until(() => Text("RecoveryNextPage/m_Status") == "The code is wrong", "the refusal");
            World.Do("type RecoveryNextPage/m_CodeInputField " + code);
            World.Do("send RecoveryNextPage Login");
            World.Until(() => World.TopPage() == "LoginPage", "the login page");
            Assert.Equal(MultiLang.text("login/password-changed"), Status());

            World.Do("type LoginPage/m_EmailInputField demo@prinovio.test");
            World.Do("type LoginPage/m_PasswordInputField demo1234");
            World.Do("send LoginPage Login");
            // After the change the old password is refused and the new one signs in.
            World.Until(() => Status() == "The password is wrong", "the old password refused");
            World.Do("type LoginPage/m_PasswordInputField newpass9");
            World.Do("send LoginPage Login");
            World.Until(() => World.TopPage() == "AppViewLoader", "the main page");
        }

        [Fact]
        public void LogoutTellsTheServerClearsThePagesAndShowsTheLoginPage()
        {
            world.StartApp();
            world.StartApp();
            // Installs a login directly in CoreConfig, without the server, so that Logout has an
            // id and token to report.
            LoginData login = new LoginData { id = "1", token = "t1", invite = "000000", belong = "mixgo" };
            CoreConfig.GetOne().UpdateLoginInfo(login);
            // An extra dialog is pushed so the test can check that Logout clears every page, not
            // only the top one.
            MixUIManager.GetOne().PushPage(PageTag.MessageDialog);
            World.Do("send MixUIManager Logout");
            Assert.Equal("LoginPage", World.TopPage());
            Assert.Null(World.Page("AppViewLoader"));
            Assert.Null(World.Page("MessageDialog"));
            // The logout request is sent in the background, so the test polls the server's
            // recorded requests for it.
            World.Until(() => world.Server.Requests.Exists(r => r.StartsWith("/app/api/loginout?&id=1")), "loginout");
            Assert.Equal("", CoreConfig.GetOne().V.UserId);
        }
    }
}
