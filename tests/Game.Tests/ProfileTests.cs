/*
 * End-to-end tests of the player's own profile, run against the session's in-process server. They
 * cover the tabs, charm from gifts across a log-off and log-in, the avatar, name, sex, age and
 * signature edits, refused names, album upload and deletion, match statistics, and an empty game
 * id. Each test builds a GameSession, logs in as guest and usually opens the profile through
 * OpenProfile. It then checks both the UI text and the server's stored role. The helpers read
 * notice texts from the loaded proto table, so assertions follow the table instead of fixed
 * strings.
 */
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;

namespace Game.Tests
{
    public class ProfileTests
    {
        /// <summary>
        /// Path prefix of the person tab's instantiated panel; most label checks append a child
        /// name to it.
        /// </summary>
        const string Person = "AccountInfoPanel/one/PersonInfoPanel(Clone)";

        static string Notice(int id)
        {
            // Looks up the notice's text by id in the loaded table, so a test matches whatever
            // wording the table holds.
            return Singleton<ProtoManager>.instance.ProtoNoticeTable.get(id).content;
        }

        static bool ShowsNotice(int id)
        {
            // Searches the whole UI dump for an exact text attribute; a notice whose shown text
            // differs at all from the table entry does not match.
            return Player.Show("").Contains("text=\"" + Notice(id) + "\"");
        }

        static GameServer.Role Me(GameSession game)
        {
            // Single throws unless the server holds exactly one role, so this may only be read
            // while this client is the sole player.
            return game.Server.Roles.Single();
        }

        static void OpenProfile(GameSession game)
        {
            game.GuestLogin();
            game.Do("click MainPanel/ButtonInfo");
            // Waits until the person tab's panel exists, so callers can read its labels at once.
            game.WaitFor(() => game.Shown(Person), "the own profile");
        }

        [Fact]
        public void ProfileOpensOnThePersonTabAndSwitchesTabs()
        {
            using (var game = new GameSession())
            {
                OpenProfile(game);
                Assert.Equal(Me(game).Name, game.TextAt(Person + "/Name"));
                Assert.Equal(Me(game).Id.ToString(), game.TextAt(Person + "/AccountID"));

                game.Do("click AccountInfoPanel/one/Select/TogglePhoto");
                Assert.True(game.Shown("AccountInfoPanel/one/PersonPhotoPanel(Clone)"));
                Assert.False(game.Shown(Person));
                game.Do("click AccountInfoPanel/one/Select/ToggleCharm");
                Assert.True(game.Shown("AccountInfoPanel/one/PersonCharmPanel(Clone)"));
                Assert.False(game.Shown("AccountInfoPanel/one/PersonPhotoPanel(Clone)"));
                game.Do("click AccountInfoPanel/one/Select/ToggleMessage");
                // The message tab's owner label is the own name followed by a fixed suffix.
                Assert.Equal(Me(game).Name + "的留言板", game.TextAt("LeaveMessagePanel(Clone)/Count/OwnerName"));

                game.Do("click AccountInfoPanel/ButtonReturn");
                Assert.False(game.Shown("AccountInfoPanel"));
            }
        }

        [Fact]
        public void CharmTabFollowsTheGiftsAfterLogOutAndLogIn()
        {
            using (var game = new GameSession())
            {
                const string Charm = "PersonCharmPanel(Clone)/TitleBK/CharmValue";
                OpenProfile(game);
                // Me is read here, before the other player joins, because Single would throw once
                // two roles exist.
                msg_class.send_gift_c2s.Data gift = new msg_class.send_gift_c2s.Data { playerid = Me(game).Id, giftid = 2, num = 1 };
                OtherPlayer other = new OtherPlayer(game.Server, "other-guest");
                other.Send(gift);
                game.Do("click AccountInfoPanel/one/Select/ToggleCharm");
                // One gift of id 2 gives a charm of 5.
                game.WaitFor(() => game.TextAt(Charm) == "5", "the charm");
                game.Do("click AccountInfoPanel/ButtonReturn");
                // Opens the setup panel's account tab to log off through the UI rather than by
                // ending the session.
                game.Do("click MainPanel/ExCtrl/ButtonDown");
                game.Do("click MainPanel/ExCtrl/parent/bg/SetUp");
                game.Do("click SetUpPanel/SelectSet/ToggleAccount");
                game.Do("click SetUpPanel/Account/ButtonLogOff");
                game.WaitFor(() => game.Shown("LoginPanel/SelfModel"), "the login screen");
                game.Do("click LoginPanel/SelfModel/BeginGame");
                game.WaitFor(() => game.Shown("UIRoot/MainPanel"), "the hall");
                // The second gift is sent only after the new login, so the charm below must come
                // from a fresh server read.
                other.Send(gift);
                game.Do("click MainPanel/ButtonInfo");
                game.Do("click AccountInfoPanel/one/Select/ToggleCharm");
                // 5 from the first gift plus 5 from this one gives 10; a panel holding data from
                // before the relogin would still show 5.
                game.WaitFor(() => game.TextAt(Charm) == "10", "the charm after a new login");
            }
        }

        [Fact]
        public void PickedAvatarIsSavedByTheServer()
        {
            using (var game = new GameSession())
            {
                OpenProfile(game);
                game.Do("click " + Person + "/HeadContainer");
                // The picker must list tile #3 before it can be clicked.
                Assert.Contains("HeadContainer(Clone)#3", game.Do("show SelectHeadIconPanel"));
                game.Do("click SelectHeadIconPanel/Scroll View/Viewport/Content/HeadContainer(Clone)#3");
                game.Do("click SelectHeadIconPanel/ButtonOK");
                // The client's attribute changes only after the server answers, so waiting on it
                // also orders the server check below.
                game.WaitFor(() => AccountInfoMgr.Instance().m_attr.sIconID == 3, "the new icon");
                // The server keeps the chosen icon in the role's Num entry 2001.
                Assert.Equal(3, Me(game).Num[2001]);
                Assert.False(game.Shown("SelectHeadIconPanel"));
                game.Do("click " + Person + "/HeadContainer");
                // Reopening the picker marks the saved icon as on, so the selection is read back
                // from the stored value.
                Assert.Contains("HeadContainer(Clone)#3 [on]", game.Do("show SelectHeadIconPanel"));
            }
        }

        [Fact]
        public void NameSexAndAgeAreChangedAfterTheConfirm()
        {
            using (var game = new GameSession())
            {
                OpenProfile(game);
                game.Do("click " + Person + "/ButtonSet");
                game.Do("type SetPersonInfoPanel/Name Hero_1");
                game.Do("type SetPersonInfoPanel/Age 23");
                game.Do("click SetPersonInfoPanel/Sex1");
                game.Do("click SetPersonInfoPanel/ButtonOK");
                // OK does not apply the edit; it first shows a confirm panel whose text is notice
                // 7007, and the change is sent only after that panel's button.
                Assert.Equal(Notice(7007), game.TextAt("PersonChildInfoPanel/Text"));
                game.Do("click PersonChildInfoPanel/Button");
                game.WaitFor(() => game.TextAt(Person + "/Name") == "Hero_1", "the new name");
                Assert.Equal("23", game.TextAt(Person + "/Age"));
                Assert.True(game.Shown(Person + "/FlagSex1"));
                Assert.Equal("Hero_1", Me(game).Name);
                // Picking Sex1 stores 1 in the role's Num entry 2002.
                Assert.Equal(1, Me(game).Num[2002]);
                game.Do("click AccountInfoPanel/ButtonReturn");
                Assert.Equal("Hero_1", game.TextAt("MainPanel/ButtonInfo/Text"));
            }
        }

        [Fact]
        public void MoneyBarFollowsAPaidRename()
        {
            using (var game = new GameSession())
            {
                OpenProfile(game);
                // Gold is set directly on the server's role, so the 50 checked below can only
                // reach the money bar from the server.
                Me(game).Num[1007] = 50;
                game.Do("click " + Person + "/ButtonSet");
                game.Do("type SetPersonInfoPanel/Name Hero_2");
                game.Do("click SetPersonInfoPanel/ButtonOK");
                game.Do("click PersonChildInfoPanel/Button");
                game.WaitFor(() => game.TextAt(Person + "/Name") == "Hero_2", "the new name");
                Assert.Equal("50", game.TextAt("AccountInfoPanel/MoneyInfo/Gold/Text"));
            }
        }

        [Fact]
        public void MaskedOrEmptyNameIsRefusedWithItsNotice()
        {
            using (var game = new GameSession())
            {
                OpenProfile(game);
                string name = Me(game).Name;
                game.Do("click " + Person + "/ButtonSet");
                // This name is refused by the client with notice 6017 before any confirm panel
                // opens.
                game.Do("type SetPersonInfoPanel/Name the_admin");
                game.Do("click SetPersonInfoPanel/ButtonOK");
                Assert.True(ShowsNotice(6017));
                Assert.False(game.Shown("PersonChildInfoPanel"));

                // An empty name passes the client check and reaches the confirm panel; the server
                // then refuses it with notice 6020.
                game.Do("type SetPersonInfoPanel/Name ");
                game.Do("click SetPersonInfoPanel/ButtonOK");
                game.Do("click PersonChildInfoPanel/Button");
                game.WaitFor(() => ShowsNotice(6020), "the empty-name notice");
                // After both refusals the name is unchanged on the server and on the panel.
                Assert.Equal(name, Me(game).Name);
                Assert.Equal(name, game.TextAt(Person + "/Name"));
            }
        }

        [Fact]
        public void SignatureIsSavedWhenEditingEnds()
        {
            using (var game = new GameSession())
            {
                OpenProfile(game);
                game.Do("type " + Person + "/Sigture hello there");
                // Typing ends the edit, which sends the signature; the server stores it in the
                // role's Str entry 5003.
                game.WaitFor(() => AccountInfoMgr.Instance().m_attr.strSignature == "hello there", "the signature");
                Assert.Equal("hello there", Me(game).Str[5003]);
            }
        }

        [Fact]
        public void AlbumPhotoIsUploadedShownAndDeleted()
        {
            using (var game = new GameSession())
            {
                OpenProfile(game);
                game.Do("click AccountInfoPanel/one/Select/TogglePhoto");
                // Lets the photo tab's opening requests finish before the upload is simulated.
                game.WaitForAnswers();
                // The native photo plug-in's part: it puts the file on the photo host, then reports it done.
                string name = Me(game).Id + "_1.png";
                // A 4×3 image; its width is checked later to prove the shown texture came from
                // this upload.
                byte[] png = new Texture2D(4, 3, TextureFormat.ARGB32, false).EncodeToPNG();
                using (var http = new HttpClient())
                    Assert.True(http.PutAsync("http://127.0.0.1:" + game.Server.HttpPort + "/" + name, new ByteArrayContent(png)).Result.IsSuccessStatusCode);
                // Sends the completion message the client waits for after an upload, naming the
                // uploaded file.
                OSInterface.Instance().gameObject.SendMessage("UpLoadCompleteCallBack", name);

                game.WaitFor(() => Me(game).Pictures.Contains(name), "the server's album");
                // The large photo view is kept so its texture can be checked before and after the
                // deletion.
                RawImage big = Player.FindObject("PersonPhotoPanel(Clone)/ScrollImage/Viewport/Content/RawImage").GetComponent<RawImage>();
                game.WaitFor(() => big.texture != null, "the photo from the photo host");
                Assert.Equal(4, big.texture.width);
                Assert.Equal(name, AccountInfoMgr.Instance().ListPicture.Single().m_strPhotoName);

                game.Do("click PersonPhotoPanel(Clone)/ScrollImage/DeletePhoto");
                game.WaitFor(() => Me(game).Pictures.Count == 0, "the deletion");
                Assert.Empty(AccountInfoMgr.Instance().ListPicture);
                // Deleting the only photo also clears the large view's texture.
                Assert.Null(big.texture);
            }
        }

        [Fact]
        public void OwnStatisticsLogAndMatchDetail()
        {
            // A short room time lets the joined match end quickly.
            using (var game = new GameSession(s => s.RoomTime = 2))
            {
                game.GuestLogin();
                game.Do("click MainPanel/one/JoinRoom");
                // The larger timeout of 15 leaves room for a whole match to finish and be logged.
                game.WaitFor(() => Me(game).Logs.Count == 1, "the match end", 15);
                game.Boot();
                game.GuestLogin();
                // The second login's answers must arrive before the relation panel is used.
                game.WaitForAnswers();

                // The own role found by name opens the statistics page.
                game.Do("click MainPanel/ButtonRelation");
                game.Do("click RelationPanel/ButtonFindFriend");
                game.Do("type RelationFindFriendPanel/BackImage/InputField " + Me(game).Name);
                game.Do("click RelationFindFriendPanel/BackImage/InputField/BtnSearch");
                game.WaitFor(() => game.TextAt("RelationFindFriendPanel/BackImage/PlayerName") == Me(game).Name, "the search");
                game.Do("click RelationFindFriendPanel/BackImage/PlayerIcon");
                game.WaitFor(() => game.Shown("RankInfoPanel/one/Select/ToggleGame"), "the profile");
                game.Do("click RankInfoPanel/one/Select/ToggleGame");
                // One finished match gives a play count of 1.
                Assert.Equal("1", game.TextAt("GameTotalContainer(Clone)/SinglePlayCount"));
                // The best weight shown equals the weight of the only logged match.
                Assert.Equal(Me(game).Logs[0].weight.ToString(), game.TextAt("GameTotalContainer(Clone)/SingleMaxWeight"));

                game.Do("click RankGameInfoPanel(Clone)/Label/Toggle1");
                string row = "RankGameInfoPanel(Clone)/SV1/Viewport/Content/LogContainer(Clone)";
                // The log row's gold equals the money recorded for that match.
                Assert.Equal(Me(game).Logs[0].money.ToString(), game.TextAt(row + "/Gold"));
                game.Do("click " + row);
                game.WaitFor(() => game.Shown("AllLogResultPanel/Scroll View/Viewport/Content/LogContainer2(Clone)"), "the match detail");
                Assert.Equal(Me(game).Name, game.TextAt("AllLogResultPanel/Scroll View/Viewport/Content/LogContainer2(Clone)/Name"));
            }
        }

        [Fact]
        public void EmptyGameIdIsOnlyLogged()
        {
            using (var game = new GameSession())
            {
                game.GuestLogin();
                string logged = null;
                // Catches only an Error entry with this exact message, so other log output cannot
                // satisfy the test.
                System.Action<LogType, string> log = (t, m) => { if (t == LogType.Error && m == "no data for game id") logged = m; };
                Engine.LogMessage += log;
                try
                {
                    // Calls the panel directly with an empty id, bypassing any UI path that would
                    // supply a real one.
                    AllLogResultPanel.Instance().ShowGameData(string.Empty);
                    game.WaitForAnswers();
                }
                finally { Engine.LogMessage -= log; }
                Assert.NotNull(logged);
                // The panel still opens, but no match row is created.
                Assert.True(game.Shown("AllLogResultPanel"));
                Assert.False(game.Shown("AllLogResultPanel/Scroll View/Viewport/Content/LogContainer2(Clone)"));
            }
        }
    }
}
