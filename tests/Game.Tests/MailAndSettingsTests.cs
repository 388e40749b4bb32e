/*
 * End-to-end tests that log in as a guest through a GameSession, drive the client by clicking UI
 * paths and check both the on-screen texts and the server's role records. They cover collecting
 * mail, mail pushed by the server during play, the extend menu's red dots, the bulletin and
 * broadcasts, settings kept across a client Boot, being kicked by a second login, a stopped
 * server, and the first-play guide. OpenExtend is shared by several tests to reach the mail, setup
 * and guide panels. Each test owns its session in a using block, so the client and server are
 * disposed even when an assertion throws.
 */
using System.Linq;
using System.Net.Http;
using LuaFramework;
using msg_class;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MailAndSettingsTests
    {
        /// <summary>
        /// Opens one entry of the extend menu, clicking the menu toggle only while the menu's
        /// background is hidden, so calling this when the menu is already open goes straight to the
        /// button.
        /// </summary>
        internal static void OpenExtend(GameSession game, string button)
        {
            if (!game.Shown("MainPanel/ExCtrl/parent/bg")) game.Do("click MainPanel/ExCtrl/ButtonDown");
            game.Do("click MainPanel/ExCtrl/parent/bg/" + button);
        }

        /// <summary>
        /// A red dot counts as lit only when the tagged object exists, has at least one child and
        /// its first child is active in the hierarchy; a missing object or a childless one reads as
        /// unlit.
        /// </summary>
        static bool Dot(GameSession game, string tag)
        {
            GameObject go = UnityPlayer.Player.FindObject(tag);
            return go != null && go.transform.childCount > 0 && go.transform.GetChild(0).gameObject.activeInHierarchy;
        }

        [Fact]
        public void CollectingTheWelcomeMailPaysItsCoinsAndEmptiesTheBox()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                // A fresh guest login must leave exactly one role on the server, and the test
                // keeps that role to read its mails and money directly.
                var role = Assert.Single(game.Server.Roles);
                // The balance is read before collecting, so the later check expects exactly this
                // value plus the 100 shown on the mail's item.
                int money = role.Money;
                OpenExtend(game, "ButtonExtend1");
                Assert.Equal("Welcome", game.TextAt("Content/MailItemTemplate(Clone)/Title"));
                // The left-time label may show either of these two day counts.
                Assert.Contains(game.TextAt("Content/MailItemTemplate(Clone)/LeftTime"), new[] { "29天", "30天" });
                game.Do("click Content/MailItemTemplate(Clone)");
                Assert.Contains(role.Name, game.TextAt("MailItemPanel/bg/Content"));
                Assert.Equal("100", game.TextAt("ItemContainer/UIItem(Clone)/Num"));
                game.Do("click MailItemPanel/ButtonDo");
                // The counter reaching 0/100 marks the collect reply as handled; only then are the
                // server-side mail list and balance checked.
                game.WaitFor(() => game.TextAt("MailPanel/bg/TextCount") == "0/100", "the mail collected");
                Assert.Empty(role.Mails);
                Assert.Equal(money + 100, role.Money);
                // The money label is awaited separately because it may update after the mail
                // counter.
                game.WaitFor(() => game.TextAt("MainPanel/MoneyInfo/Money/Text") == role.Money.ToString(), "the coins shown");
            }
        }

        [Fact]
        public void MailSentDuringTheGameArrivesAndOpenAllSkipsMailsWithoutItems()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                var role = Assert.Single(game.Server.Roles);
                OpenExtend(game, "ButtonExtend1");
                // Mails sent from the server's console arrive in the running game.
                game.Server.Mail("No gift", 0);
                game.Server.Mail("A token", 3);
                // Three mails are expected: the welcome mail plus the two just sent.
                game.WaitFor(() => game.TextAt("MailPanel/bg/TextCount") == "3/100", "the new mails");
                game.Do("click MailPanel/bg/OpenAllMail");
                // One mail remains, so Open All collected the welcome mail and the token mail but
                // left the mail sent with 0.
                game.WaitFor(() => game.TextAt("MailPanel/bg/TextCount") == "1/100", "the mails with items collected");
                mail left = Assert.Single(role.Mails);
                Assert.Equal("No gift", left.content);
                // The skipped mail keeps state 0, so Open All did not touch it at all.
                Assert.Equal(0, left.state);
            }
        }

        [Fact]
        public void ExtendMenuAndItsRedDotsFollowNewMail()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                Assert.False(game.Shown("MainPanel/ExCtrl/parent/bg"));
                // With the menu still collapsed, the new-mail dot is shown on the expand button
                // itself.
                game.WaitFor(() => Dot(game, "MainPanel/ExCtrl/ButtonDown/FocusTag"), "the red dot for new mail");
                game.Do("click MainPanel/ExCtrl/ButtonDown");
                Assert.True(game.Shown("MainPanel/ExCtrl/ButtonUp"));
                // Once the menu is expanded, the same dot is shown on the mail entry.
                Assert.True(Dot(game, "MainPanel/ExCtrl/parent/bg/ButtonExtend1/FocusTag"));
                game.Do("click MainPanel/ExCtrl/parent/bg/ButtonExtend1");
                game.Do("click Content/MailItemTemplate(Clone)");
                game.Do("click MailItemPanel/ButtonDo");
                // Collecting the only mail clears the entry's dot.
                game.WaitFor(() => !Dot(game, "MainPanel/ExCtrl/parent/bg/ButtonExtend1/FocusTag"), "the mail dot off");
                game.Do("click MainPanel/ExCtrl/ButtonUp");
                Assert.False(game.Shown("MainPanel/ExCtrl/parent/bg"));
            }
        }

        [Fact]
        public void BulletinAndBroadcastReachTheHall()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.WaitFor(() => game.Shown("UIRoot/BulletinPanel"), "the bulletin");
                game.Do("click BulletinPanel/ButtonClose");
                // The short wait lets the close take effect before the panel is checked.
                game.Do("wait 0.1");
                // After one close the bulletin panel is still shown, and a second close is needed
                // to hide it.
                Assert.True(game.Shown("UIRoot/BulletinPanel"));
                game.Do("click BulletinPanel/ButtonClose");
                game.Do("wait 0.1");
                Assert.False(game.Shown("UIRoot/BulletinPanel"));

                // An empty broadcast queued between two others neither shows nor holds up the next.
                game.Server.Broadcast("Hi", 1);
                game.Server.Broadcast("", 1);
                game.Server.Broadcast("Double gold tonight!", 1);
                // The first broadcast is awaited before the last one, so the two waits also check
                // the order in which they appear.
                game.WaitFor(() => game.Shown("Broadcast/Text") && game.TextAt("Broadcast/Text") == "Hi", "the first broadcast", 15);
                game.WaitFor(() => game.Shown("Broadcast/Text") && game.TextAt("Broadcast/Text") == "Double gold tonight!", "the broadcast", 30);
            }
        }

        [Fact]
        public void SettingsStayAfterARestart()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                OpenExtend(game, "SetUp");
                // Background music starts switched on, so the click below turns it off rather than
                // on.
                Assert.True(game.Shown("SetUpPanel/Game/Audio/AudioBkCheckBox/Check"));
                game.Do("click SetUpPanel/Game/Audio/AudioBkCheckBox");
                game.Do("click SetUpPanel/Game/Audio/AudioSoundCheckBox");
                game.Do("click SetUpPanel/Game/Btn/ContinuitySpray");
                // Opens the voice drop-down and picks its Close entry, which is read back after
                // the restart as eVoiceListenType_Close.
                game.Do("click SetUpPanel/Game/Voice/VoiceCombox");
                game.Do("click SetUpPanel/Game/Voice/VoiceComboxList/Close");

                // Boot restarts the client against the same session, so whatever survives to the
                // checks below was stored by the client, not held in memory.
                game.Boot();
                game.GuestLogin();
                OpenExtend(game, "SetUp");
                Assert.False(game.Shown("SetUpPanel/Game/Audio/AudioBkCheckBox/Check"));
                Assert.False(game.Shown("SetUpPanel/Game/Audio/AudioSoundCheckBox/Check"));
                Assert.False(game.Shown("SetUpPanel/Game/Btn/ContinuitySpray/Check"));
                // The audio and voice managers must also be muted, not just the checkboxes
                // cleared.
                Assert.True(AudioMgr.Instance().MusicMute && AudioMgr.Instance().SoundMute);
                Assert.Equal(eVoiceListenType.eVoiceListenType_Close, AccountInfoMgr.Instance().VoiceListenType);
            }
        }

        [Fact]
        public void KickedInAMatchByAnotherLoginLeadsBackToLoginAndLogsInAgain()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                game.Do("click one/JoinRoom");
                // The match is taken as started once TestDelayMgr reports it is working.
                game.WaitFor(() => TestDelayMgr.Instance().IsWork(), "the match");
                // A second login for the same guest ID is built with empty account fields, to
                // arrive while the game client is still in the match.
                var login = new role_login_c2s.Data { guestid = AccountInfoMgr.Instance().GuestID, account = "", passwd = "", token = "" };
                // The auth field is the MD5 of the HTTP auth key joined with the message ID.
                login.auth = Util.md5(Singleton<ProtoManager>.instance.HttpAuthKey + role_login_c2s.MSGID);
                // The login payload is wrapped in a packet head and posted to the server's HTTP
                // port. Blocking on Result and EnsureSuccessStatusCode make the test fail at once
                // if the post is refused.
                byte[] frame = new SocketBuffer().EncodePacketHead(SocketBuffer.Payload(role_login_c2s.MSGID, login.ToBytes()));
                using (var http = new HttpClient())
                    http.PostAsync("http://127.0.0.1:" + game.Server.HttpPort + "/", new ByteArrayContent(frame)).Result.EnsureSuccessStatusCode();

                game.WaitFor(() => game.Shown("UIRoot/DiscontinuedPanel"), "the kicked panel");
                game.Do("click DiscontinuedPanel/Button");
                // Either the login panel or the loading panel's confirm button counts as being
                // back at the start.
                game.WaitFor(() => game.Shown("UIRoot/LoginPanel") || game.Shown("LoadingPanel/DownBegin/ModelSure/ButtonSure"), "back to login");
                Assert.False(game.Shown("UIRoot/DiscontinuedPanel"));
                // Leaving through the kicked panel must also stop the match's TestDelayMgr.
                Assert.False(TestDelayMgr.Instance().IsWork());
                game.GuestLogin();
                game.Player.Wait(3);
                Assert.NotEqual(NetManager.eLineState.eLineState_Connected, NetManager.Instance().OnLineState);
                Assert.True(game.Shown("UIRoot/MainPanel"));
            }
        }

        [Fact]
        public void AStoppedServerShowsThePanelAndLeadsBackToLogin()
        {
            // MAX_HEART_BEAT is a static shared by every test, so the old value is restored in
            // finally even when an assertion throws.
            int old = GameDefine.MAX_HEART_BEAT;
            try
            {
                using (var game = new GameSession())
                {
                    game.GuestLogin();
                    GameDefine.MAX_HEART_BEAT = 8;
                    game.Server.Stop();
                    // The wait is given 20 here, more than the default used elsewhere.
                    game.WaitFor(() => game.Shown("UIRoot/DiscontinuedPanel"), "the disconnect panel", 20);
                    game.Do("click DiscontinuedPanel/ButtonClose");
                    game.WaitFor(() => game.Shown("UIRoot/LoadingPanel") || game.Shown("UIRoot/LoginPanel"), "back to the start");
                    Assert.False(game.Shown("UIRoot/MainPanel"));
                }
            }
            finally { GameDefine.MAX_HEART_BEAT = old; }
        }

        [Fact]
        public void TheGuideOpensOnFirstPlayOnlyAndFromTheExtendMenu()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                // On first play the guide opens by itself at page 1 of 3.
                Assert.Equal("1/3", game.TextAt("GuidePanel/TextPage"));
                game.Do("click GuidePanel/ButtonNext");
                game.Do("click GuidePanel/ButtonNext");
                Assert.Equal("3/3", game.TextAt("GuidePanel/TextPage"));
                // Next on the last page closes the guide.
                game.Do("click GuidePanel/ButtonNext");
                Assert.False(game.Shown("UIRoot/GuidePanel"));

                game.Boot();
                game.GuestLogin();
                // After a restart the same guest does not see the guide again until it is opened
                // from the extend menu.
                Assert.False(game.Shown("UIRoot/GuidePanel"));
                OpenExtend(game, "ButtonExtend4");
                Assert.Equal("1/3", game.TextAt("GuidePanel/TextPage"));
            }
        }
    }
}
