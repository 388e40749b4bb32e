/*
 * Drives the game's account flows end to end: platform login and quick start, phone registration,
 * password reset, name registration, binding a guest, changing the password, logging out, the
 * login queue and the server notice at start. Each test opens its own GameSession, types and
 * clicks on UI paths, waits for panels or server state, then checks the screen text against the
 * notice table and the server's Roles. PhoneSteps, AccountLogin and OpenAccountSettings bundle the
 * repeated click sequences. The platform test changes process-wide settings on ThirdInterFace and
 * SdkCommonSelf and puts them back in a finally block.
 */
using System.Linq;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    public class AccountTests
    {
        /// <summary>
        /// Reads the configured wording of a notice row, so assertions compare against the table
        /// rather than literal strings.
        /// </summary>
        static string Notice(int id)
        {
            return Singleton<ProtoManager>.instance.ProtoNoticeTable.get(id).content;
        }

        /// <summary>True when some active text on the screen reads the notice.</summary>
        static bool ShowsNotice(int id)
        {
            // Searches the whole scene dump for a text attribute equal to the notice, so it
            // matches wherever the notice is shown. Line breaks in the notice are written as
            // backslash-n to match how the dump quotes them.
            return Player.Show("").Contains("text=\"" + Notice(id).Replace("\n", "\\n") + "\"");
        }

        /// <summary>The phone panels from the button that opens them: SMS code, code check, password; confirms the closing notice.</summary>
        static void PhoneSteps(GameSession game, string opener, string phone, string pwd)
        {
            // Assumes every opener leads to RegisterPhonePanel; the same steps serve registration,
            // password recovery and binding from the settings.
            game.Do("click " + opener);
            game.Do("type RegisterPhonePanel/InputAccount " + phone);
            game.Do("click RegisterPhonePanel/ButtonSendMessage");
            // The code is taken from the server's record for this phone, not from the UI, and the
            // wait polls until the server has issued one.
            game.WaitFor(() => game.Server.SmsCode(phone) != null, "the SMS code");
            // On this panel the SMS code goes into InputPasswordSure.
            game.Do("type RegisterPhonePanel/InputPasswordSure " + game.Server.SmsCode(phone));
            game.Do("click RegisterPhonePanel/ButtonOK");
            // The password panel opens only after the code is accepted, so its OK button marks the
            // step done.
            game.WaitFor(() => game.Shown("RegisterPasswordPanel/ButtonOK"), "the password step");
            game.Do("type RegisterPasswordPanel/InputPassword " + pwd);
            game.Do("type RegisterPasswordPanel/InputPasswordSure " + pwd);
            game.Do("click RegisterPasswordPanel/ButtonOK");
            game.WaitFor(() => game.Shown("NoticePanel/Button"), "the closing notice");
            // Every caller therefore also checks that the closing notice reads table entry 6010
            // before it is dismissed.
            Assert.Equal(Notice(6010), game.TextAt("NoticePanel/Text"));
            game.Do("click NoticePanel/Button");
        }

        /// <summary>
        /// Only fills the fields and clicks; it does not wait, so each caller waits for the hint or
        /// the hall it expects.
        /// </summary>
        static void AccountLogin(GameSession game, string account, string pwd)
        {
            game.Do("type LoginPanel/SelfModel/InputAccount " + account);
            game.Do("type LoginPanel/SelfModel/InputPassword " + pwd);
            game.Do("click LoginPanel/SelfModel/ButtonLogAccount");
        }

        /// <summary>
        /// Must start from the hall: expand the menu, open the setup panel, then switch to its
        /// account tab.
        /// </summary>
        static void OpenAccountSettings(GameSession game)
        {
            game.Do("click MainPanel/ExCtrl/ButtonDown");
            game.Do("click MainPanel/ExCtrl/parent/bg/SetUp");
            game.Do("click SetUpPanel/SelectSet/ToggleAccount");
        }

        [Fact]
        public void PlatformLoginChecksTheTokenAndQuickStartLogsInAsGuest()
        {
            // Platform mode hides the self-login model (checked below), and the channel id and
            // account build the guest id checked at the role.
            ThirdInterFace.Instance().SelfPackage = false;
            ThirdInterFace.Instance().SetChannelID("000012");
            SdkCommonSelf.Instance.Account = "pfuser";
            try
            {
                using (var game = new GameSession())
                {
                    game.ToLogin();
                    Assert.False(game.Shown("LoginPanel/SelfModel"));
                    game.Do("click LoginPanel/OtherModel/AccountLogin");
                    // The AccountLogin button under OtherModel takes the platform path straight
                    // into the hall.
                    game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
                    Assert.True(SdkCommonSelf.Instance.IsAuthed);
                    // The platform login creates exactly one role, keyed by channel and account.
                    var role = Assert.Single(game.Server.Roles);
                    Assert.Equal("platform:000012:pfuser", role.GuestId);
                    Assert.Equal(GameDefine.LOGIN_TAG_PLATFORM, AccountInfoMgr.Instance().LoginModel);

                    // A restart on the same data folder; QuickStart then logs in as a guest, a
                    // second role beside the platform one.
                    game.Boot();
                    game.ToLogin();
                    game.Do("click LoginPanel/OtherModel/QuickStart");
                    game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
                    Assert.Equal(2, game.Server.Roles.Count);
                }
            }
            finally
            {
                // Restores the self-package defaults so later tests start with the normal login
                // screen.
                ThirdInterFace.Instance().SelfPackage = true;
                ThirdInterFace.Instance().SetChannelID("000000");
                SdkCommonSelf.Instance.Account = string.Empty;
            }
        }

        [Fact]
        public void RegisterByPhoneThenAccountLoginChecksThePassword()
        {
            using (var game = new GameSession())
            {
                game.ToLogin();
                PhoneSteps(game, "LoginPanel/SelfModel/ButtonRegister", "13800138000", "secret1");
                Assert.Equal("13800138000", Assert.Single(game.Server.Roles).Account);

                // A wrong password shows the password hint, and an unknown account shows the
                // account hint.
                AccountLogin(game, "13800138000", "wrong12");
                game.WaitFor(() => game.Shown("SelfModel/PwdInfo"), "the password hint");
                AccountLogin(game, "13900000000", "secret1");
                game.WaitFor(() => game.Shown("SelfModel/AccInfo"), "the account hint");

                // The right pair reaches the hall, and the client's PlayerID matches the server
                // role's Id.
                AccountLogin(game, "13800138000", "secret1");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
                Assert.Equal(Assert.Single(game.Server.Roles).Id, AccountInfoMgr.Instance().PlayerID);
            }
        }

        [Fact]
        public void LoginScreenMistakesShowTheirHintAndSendNothing()
        {
            using (var game = new GameSession())
            {
                game.ToLogin();
                // "abc" is refused on the client: the hint is already shown with no wait, and
                // draining the web answers proves no role was made.
                AccountLogin(game, "abc", "secret1");
                Assert.True(game.Shown("SelfModel/AccInfo"));
                game.WaitForAnswers();
                Assert.False(game.Shown("UIRoot/MainPanel"));
                Assert.Empty(game.Server.Roles);

                game.Do("click LoginPanel/SelfModel/ButtonRegister");
                // A seven-digit number gives entry 6001; eleven characters with a letter give
                // 6002, and the server issues no code for it.
                game.Do("type RegisterPhonePanel/InputAccount 1380013");
                game.Do("click RegisterPhonePanel/ButtonSendMessage");
                Assert.Equal(Notice(6001), game.TextAt("RegisterPhonePanel/AccInfo"));
                game.Do("type RegisterPhonePanel/InputAccount 1380013800x");
                game.Do("click RegisterPhonePanel/ButtonSendMessage");
                Assert.Equal(Notice(6002), game.TextAt("RegisterPhonePanel/AccInfo"));
                game.WaitForAnswers();
                Assert.Null(game.Server.SmsCode("1380013800x"));

                game.Do("type RegisterPhonePanel/InputAccount 13800138000");
                // A code of "123" gives entry 6005 on SureInfo, and the password panel does not
                // open.
                game.Do("type RegisterPhonePanel/InputPasswordSure 123");
                game.Do("click RegisterPhonePanel/ButtonOK");
                Assert.Equal(Notice(6005), game.TextAt("RegisterPhonePanel/SureInfo"));
                Assert.False(game.Shown("RegisterPasswordPanel"));

                game.Do("click RegisterPhonePanel/ButtonSendMessage");
                game.WaitFor(() => game.Server.SmsCode("13800138000") != null, "the SMS code");
                game.Do("type RegisterPhonePanel/InputPasswordSure " + game.Server.SmsCode("13800138000"));
                game.Do("click RegisterPhonePanel/ButtonOK");
                game.WaitFor(() => game.Shown("RegisterPasswordPanel/ButtonOK"), "the password step");
                // The two passwords differ, so entry 6006 shows and no role is created.
                game.Do("type RegisterPasswordPanel/InputPassword secret1");
                game.Do("type RegisterPasswordPanel/InputPasswordSure secret2");
                game.Do("click RegisterPasswordPanel/ButtonOK");
                Assert.Equal(Notice(6006), game.TextAt("RegisterPasswordPanel/SureInfo"));
                game.WaitForAnswers();
                Assert.Empty(game.Server.Roles);

                // The name register panel (nothing in src opens it): a name must start with a letter.
                RegisterPanel.Instance().SetEnable(true);
                // The check runs as the name is typed, so entry 6003 shows before any click; the
                // click then sends nothing.
                game.Do("type RegisterPanel/InputAccount 1player");
                Assert.Equal(Notice(6003), game.TextAt("RegisterPanel/AccInfo"));
                game.Do("click RegisterPanel/ButtonOK");
                game.WaitForAnswers();
                Assert.Empty(game.Server.Roles);
            }
        }

        [Fact]
        public void ResetPasswordThenLogInWithTheNewOne()
        {
            using (var game = new GameSession())
            {
                game.ToLogin();
                PhoneSteps(game, "LoginPanel/SelfModel/ButtonRegister", "13800138000", "secret1");
                // Without running past this countdown the second PhoneSteps could not request a
                // new code for the same phone.
                game.Player.Wait(61);   // the SMS button's countdown
                // ButtonGetBack runs the same phone panels; the password typed there replaces the
                // old one.
                PhoneSteps(game, "LoginPanel/SelfModel/ButtonGetBack", "13800138000", "newpass2");
                // After the reset the old password gives the password hint, and the new one enters
                // the hall.
                AccountLogin(game, "13800138000", "secret1");
                game.WaitFor(() => game.Shown("SelfModel/PwdInfo"), "the password hint");
                AccountLogin(game, "13800138000", "newpass2");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
            }
        }

        [Fact]
        public void RegisterPanelChecksTheNameAndRegisters()
        {
            using (var game = new GameSession())
            {
                game.ToLogin();
                // Opens the name panel directly, since no button on the login screen is used for
                // it.
                RegisterPanel.Instance().SetEnable(true);
                game.Do("type RegisterPanel/InputAccount player1");
                // Availability is checked by the server, so the test waits until AccInfo reads
                // entry 6007.
                game.WaitFor(() => game.TextAt("RegisterPanel/AccInfo") == Notice(6007), "the name is free");
                game.Do("type RegisterPanel/InputPassword secret1");
                game.Do("type RegisterPanel/InputPasswordSure secret1");
                game.Do("click RegisterPanel/ButtonOK");
                game.WaitFor(() => game.Shown("NoticePanel/Button"), "the closing notice");
                game.Do("click NoticePanel/Button");
                Assert.Equal("player1", Assert.Single(game.Server.Roles).Account);

                // Reopening and typing the same name now waits for entry 6004.
                RegisterPanel.Instance().SetEnable(true);
                game.Do("type RegisterPanel/InputAccount player1");
                game.WaitFor(() => game.TextAt("RegisterPanel/AccInfo") == Notice(6004), "the name is taken");
            }
        }

        [Fact]
        public void BindTheGuestFromTheSettingsThenLogInWithThePhone()
        {
            using (var game = new GameSession())
            {
                // The guest login leaves a single role on the server.
                game.GuestLogin();
                var guest = Assert.Single(game.Server.Roles);
                OpenAccountSettings(game);
                // Binding from the settings runs the phone steps on the logged-in guest.
                PhoneSteps(game, "SetUpPanel/Account/ButtonRegist", "13800138000", "secret1");
                game.WaitFor(() => game.Shown("LoginPanel/SelfModel"), "the login screen");
                // After binding the client drops its saved guest id, while the server still has
                // one role with the guest's Id and the phone as its account.
                Assert.Equal(string.Empty, AccountInfoMgr.Instance().GuestID);
                var bound = Assert.Single(game.Server.Roles);
                Assert.Equal(guest.Id, bound.Id);
                Assert.Equal("13800138000", bound.Account);

                // The login panel keeps the account and the password just set.
                game.Do("click LoginPanel/SelfModel/ButtonLogAccount");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
                Assert.Equal(guest.Id, AccountInfoMgr.Instance().PlayerID);
            }
        }

        /// <summary>
        /// Leaves the client in the hall with ModifyPanel open for an account 13800138000 whose
        /// password is secret1.
        /// </summary>
        static void RegisterAndEnter(GameSession game)
        {
            game.ToLogin();
            PhoneSteps(game, "LoginPanel/SelfModel/ButtonRegister", "13800138000", "secret1");
            AccountLogin(game, "13800138000", "secret1");
            game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
            OpenAccountSettings(game);
            game.Do("click SetUpPanel/Account/ButtonModify");
        }

        /// <summary>
        /// Types the new password into both fields, so only the old password or the new one's
        /// format can fail.
        /// </summary>
        static void Modify(GameSession game, string old, string pwd)
        {
            game.Do("type ModifyPanel/InputOld " + old);
            game.Do("type ModifyPanel/InputPassword " + pwd);
            game.Do("type ModifyPanel/InputPasswordSure " + pwd);
            game.Do("click ModifyPanel/ButtonOK");
        }

        [Fact]
        public void ChangePasswordNeedsTheRightOldOne()
        {
            using (var game = new GameSession())
            {
                RegisterAndEnter(game);
                // A wrong old password gives notice 6015 somewhere on screen; the right one gives
                // 6016 and closes the panel.
                Modify(game, "wrong12", "newpass2");
                game.WaitFor(() => ShowsNotice(6015), "notice 6015");
                Modify(game, "secret1", "newpass2");
                game.WaitFor(() => ShowsNotice(6016), "notice 6016");
                Assert.False(game.Shown("ModifyPanel"));

                // Logging off and back in with the new password proves the server stored it.
                game.Do("click SetUpPanel/Account/ButtonLogOff");
                game.WaitFor(() => game.Shown("LoginPanel/SelfModel"), "the login screen");
                AccountLogin(game, "13800138000", "newpass2");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
            }
        }

        [Fact]
        public void ChangePasswordMistakeShowsTheHintAndSendsNothing()
        {
            using (var game = new GameSession())
            {
                RegisterAndEnter(game);
                // "abc" fails on the client with entry 6005 on PwdInfo; after the answers are
                // drained neither server notice has appeared and the panel stays open.
                Modify(game, "secret1", "abc");
                Assert.Equal(Notice(6005), game.TextAt("ModifyPanel/PwdInfo"));
                game.WaitForAnswers();
                Assert.True(game.Shown("ModifyPanel"));
                Assert.False(ShowsNotice(6016));
                Assert.False(ShowsNotice(6015));
            }
        }

        [Fact]
        public void LogOutReturnsToTheLoginScreenWithTheManagersCleared()
        {
            using (var game = new GameSession())
            {
                // The guest login fills the server list, so its emptiness after log off is a
                // change, not a default.
                game.GuestLogin();
                Assert.NotEmpty(ServerMsgMgr.Instance().ServerList);
                OpenAccountSettings(game);
                game.Do("click SetUpPanel/Account/ButtonLogOff");
                game.WaitFor(() => game.Shown("LoginPanel/SelfModel"), "the login screen");
                Assert.False(game.Shown("UIRoot/MainPanel"));
                // Log off also clears the skins and the HTTP auth string.
                Assert.Empty(ServerMsgMgr.Instance().ServerList);
                Assert.Empty(AccountInfoMgr.Instance().GetAllSkins());
                Assert.Equal(string.Empty, ServerMsgMgr.Instance().HttpAuth);

                // A new account registered on the guest's device gets a role of its own.
                PhoneSteps(game, "LoginPanel/SelfModel/ButtonRegister", "13800138000", "secret1");
                Assert.Equal(2, game.Server.Roles.Count);
                // The guest role has an empty account, so the single role with one is the new one,
                // named after its phone.
                Assert.Equal("13800138000", game.Server.Roles.Single(r => r.Account != string.Empty).Name);
            }
        }

        [Fact]
        public void QueueWhileTheServerIsFullAndCancelLeavesIt()
        {
            // MaxOnline of 0 makes the server full, so BeginGame puts the player in the queue at
            // position "1".
            using (var game = new GameSession(s => s.MaxOnline = 0))
            {
                game.ToLogin();
                game.Do("click LoginPanel/SelfModel/BeginGame");
                game.WaitFor(() => game.Shown("QueuePanel/QueueNum"), "the queue");
                Assert.Equal("1", game.TextAt("QueuePanel/QueueNum"));
                game.Do("click QueuePanel/Button");
                Assert.False(game.Shown("QueuePanel"));

                // Left the queue: with one place free the next try goes straight in.
                game.Server.MaxOnline = 1;
                game.Player.Wait(3);   // past the queue's poll time (QUEUEQUERYTIME)
                // After the poll time has passed and the answers are drained the client is still
                // outside the hall, which shows the cancel stopped the polling.
                game.WaitForAnswers();
                Assert.False(game.Shown("UIRoot/MainPanel"));
                game.Do("click LoginPanel/SelfModel/BeginGame");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
            }
        }

        [Fact]
        public void QueuePollsUntilAPlaceIsFree()
        {
            using (var game = new GameSession(s => s.MaxOnline = 0))
            {
                game.ToLogin();
                game.Do("click LoginPanel/SelfModel/BeginGame");
                game.WaitFor(() => game.Shown("QueuePanel/QueueNum"), "the queue");
                // Only the client's own polling can bring it into the hall here, as no further
                // click is made.
                game.Server.MaxOnline = 1;
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
                Assert.False(game.Shown("QueuePanel"));
                Assert.Single(game.Server.Roles);
            }
        }

        [Fact]
        public void StartShowsTheServerNoticeOnceADayThenFastLogsIn()
        {
            // A server notice makes a panel show before the login screen on the first start.
            using (var game = new GameSession(s => s.Notice = "Maintenance at noon"))
            {
                game.WaitFor(() => game.Shown("LoadingPanel/DownBegin/ModelSure/ButtonSure"), "the resource check");
                game.Do("click LoadingPanel/DownBegin/ModelSure/ButtonSure");
                game.WaitFor(() => game.Shown("ServerNoticePanel"), "the server notice");
                Assert.Equal("Maintenance at noon", game.TextAt("ServerNoticePanel/ScrollView/Viewport/Content/Text"));
                Assert.False(game.Shown("LoginPanel"));
                // Clicking anywhere on the notice panel dismisses it and leads to the login
                // screen.
                game.Do("click ServerNoticePanel");
                game.WaitFor(() => game.Shown("LoginPanel/SelfModel/BeginGame"), "the login screen");
                game.Do("click LoginPanel/SelfModel/BeginGame");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");

                // The next start the same day: no download, no notice, straight in with the saved guest.
                game.Boot();
                // The restart reuses the saved guest, so the server still holds one role.
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall by fast login");
                Assert.False(game.Shown("ServerNoticePanel"));
                Assert.Single(game.Server.Roles);
            }
        }
    }
}
