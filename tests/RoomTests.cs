/*
 * Plays the room screen against a scripted room server. Each test joins a room through the hall,
 * then uses Post to send room messages by code and watches the screen react. What the client sent
 * back is read from XMPP.RoomServer's outbox, or from session.Server.Requests for HTTP services.
 * Member and Members write bodies with single quotes, and Post turns them into escaped double
 * quotes so each body sits inside the outer message as a string. Voice is checked through
 * gcloud_voice's engine, and timing through session.RunFor and RunUntil.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandIn;
using Xunit;
using static BoardGame.Tests.HallTests;
using static BoardGame.Tests.LoginTests;
using static BoardGame.Tests.RankTests;

namespace BoardGame.Tests
{
    // The room: from Splash with a saved account into the hall, a room joined, the room server's messages posted.
    public class RoomTests
    {
        // A room message of the game's server: body is a JSON object written with single quotes.
        static void Post(string roomid, int code, string body)
        {
            // Single quotes become escaped double quotes, so the body, itself JSON, can be
            // embedded as a JSON string value.
            string escaped = body.Replace("'", "\\\"");
            // Every posted message is marked fromserver, with timestamp 1.
            XMPP.RoomServer.Post(roomid, "{\"code\":" + code + ",\"fromserver\":true,\"timestamp\":1,\"body\":\"" + escaped + "\"}");
        }

        /// <summary>
        /// memberid, the id voice events are matched by, is added only when above 0; the default
        /// leaves it out.
        /// </summary>
        static string Member(int userid, string nickname, int seat, bool ready = false, int memberid = 0)
        {
            return "{'userid':" + userid + ",'nickname':'" + nickname + "','iconurl':'','seatnum':" + seat + ",'isready':"
                + (ready ? "true" : "false") + ",'isonline':true" + (memberid > 0 ? ",'memberid':" + memberid : "") + "}";
        }

        /// <summary>
        /// Body of a code 101 member-list message.
        /// </summary>
        static string Members(params string[] members)
        {
            return "{'playerlist':[" + string.Join(",", members) + "]}";
        }

        // In the hall, room 2001 joined; Alice (me, 1001) on seat 0, Bob (1002) on seat 1.
        static Session InRoom()
        {
            Session session = EnterHall();
            session.Answer("JoinRoomService", Room(2001));
            // Tapping the first room item sends the JoinRoomService primed just above;
            // AssertInRoom then checks that room 2001 was entered.
            Tap("/Canvas/Hall/ScrollView/Content/RoomItem 0");
            AssertInRoom(session, 2001);
            return session;
        }


        /// <summary>
        /// True once any message sent to room 2001 carries this code; no other room is checked.
        /// </summary>
        static bool Sent(int code)
        {
            return XMPP.RoomServer.Outbox("2001").Any(m => m.Contains("\"code\":" + code + ","));
        }

        // The seat button leaves the seat, the server's member list (101) empties it; not seated, ready is refused and a
        // 1v1 room's empty seat is not chosen; the button takes it again.
        [Fact]
        public void SeatButtonLeavesAndTakesTheSeat()
        {
            using var session = InRoom();
            session.Answer("SeatService", LaunchTests.Empty);
            // While seated the button shows the seat-down image; after leaving it shows the
            // seat-up image.
            Assert.Equal("Prefabs/UI/Image/btnSeatDown", session.Find("/Canvas/Room/ImageBottomBg/ButtonSeat").GetComponent<Image>().sprite.name);
            Tap("/Canvas/Room/ImageBottomBg/ButtonSeat");
            Assert.True(session.RunUntil(() => session.Services.Contains("SeatService")));
            // isseat false: the first tap asks to stand up.
            Assert.False((bool)session.Server.Requests.Last(r => r.Service == "SeatService").Body["isseat"]);

            // A member list without me empties seat 0 and keeps Bob on seat 1.
            Post("2001", 101, Members(Member(1002, "Bob", 1)));
            Assert.True(session.RunUntil(() => Text(session, "/Canvas/Room/PlayerInfoRoot/Seat0/TextName") == ""));
            Assert.Equal("Bob", Text(session, "/Canvas/Room/PlayerInfoRoot/Seat1/TextName"));
            Assert.Equal("Prefabs/UI/Image/btnSeatUp", session.Find("/Canvas/Room/ImageBottomBg/ButtonSeat").GetComponent<Image>().sprite.name);

            Tap("/Canvas/Room/ImageBottomBg/ButtonReady");
            Assert.True(session.Shows("未上座，无法准备"));
            Assert.DoesNotContain("ReadyService", session.Services);
            // In a 1v1 room a tap on the empty seat sends no seat choice.
            Tap("/Canvas/Room/PlayerInfoRoot/Seat0/ButtonAvatar");
            Assert.DoesNotContain("SeatChoiceService", session.Services);

            Tap("/Canvas/Room/ImageBottomBg/ButtonSeat");
            Assert.True(session.RunUntil(() => session.Services.Count(s => s == "SeatService") == 2));
            // The second tap sends isseat true to take the seat again.
            Assert.True((bool)session.Server.Requests.Last(r => r.Service == "SeatService").Body["isseat"]);
        }

        // 2v2: four seats; a click on an empty seat chooses it, on a taken one it does not.
        [Fact]
        public void TwoVsTwoRoomChoosesAnEmptySeat()
        {
            using var session = EnterHall();
            // The room reply is edited to four seats and team mode 1, which brings up the 2v2
            // layout with its own seat root.
            session.Answer("FastJoinRoomService", Room(2003).Replace("\"maxnum\":2", "\"maxnum\":4").Replace("\"teammode\":0", "\"teammode\":1"));
            session.Answer("SeatChoiceService", LaunchTests.Empty);
            Tap("/Canvas/Hall/ButtonFastJoin");
            Assert.True(session.RunUntil(() => XMPP.RoomServer.JoinedRooms.Contains("2003")));
            Post("2003", 101, Members(Member(1001, "Alice", 0), Member(1002, "Bob", 2)));
            // Waiting for Bob's name on screen means the member list has been drawn.
            Assert.True(session.Shows("TextName \"Bob\""));
            Assert.Equal("Bob", Text(session, "/Canvas/Room/Player2VS2Root/PlayerInfoRoot/Seat2/TextName"));
            Assert.NotNull(session.Find("/Canvas/Room/Player2VS2Root/PlayerInfoRoot/Seat3"));
            // The 1v1 seat root is absent in a 2v2 room.
            Assert.Null(session.Find("/Canvas/Room/PlayerInfoRoot"));

            // Seat 2 is Bob's and the tap on it is ignored; seat 1 is empty and chosen, so exactly
            // one SeatChoiceService is sent, for seat 1.
            Tap("/Canvas/Room/Player2VS2Root/PlayerInfoRoot/Seat2/ButtonAvatar");
            Tap("/Canvas/Room/Player2VS2Root/PlayerInfoRoot/Seat1/ButtonAvatar");
            Assert.True(session.RunUntil(() => session.Services.Contains("SeatChoiceService")));
            var choice = session.Server.Requests.Single(r => r.Service == "SeatChoiceService").Body;
            Assert.Equal(1, (int)choice["seatnum"]);
            Assert.Equal(2003, (int)choice["roomid"]);

            // The seats on screen change only when the server's next member list says so.
            Post("2003", 101, Members(Member(1001, "Alice", 1), Member(1002, "Bob", 2)));
            Assert.True(session.RunUntil(() => Text(session, "/Canvas/Room/Player2VS2Root/PlayerInfoRoot/Seat1/TextName") == "Alice"));
            Assert.Equal("", Text(session, "/Canvas/Room/Player2VS2Root/PlayerInfoRoot/Seat0/TextName"));

        }

        // In a 2v2 room: a member's voice shows his speaking mark on his 2v2 seat; his gift to me and mine to him fly.
        [Fact]
        public void TwoVsTwoRoomShowsWhoSpeaksAndGiftsFly()
        {
            using var session = EnterHall();
            session.Answer("FastJoinRoomService", Room(2003).Replace("\"maxnum\":2", "\"maxnum\":4").Replace("\"teammode\":0", "\"teammode\":1"));
            Tap("/Canvas/Hall/ButtonFastJoin");
            Assert.True(session.RunUntil(() => XMPP.RoomServer.JoinedRooms.Contains("2003")));
            // memberid 7 ties Bob to the voice id used by Speak below.
            Post("2003", 101, Members(Member(1001, "Alice", 0, memberid: 1), Member(1002, "Bob", 2, memberid: 7)));
            // A short run lets the member list be applied before the voice event arrives.
            session.RunFor(0.5f);
            gcloud_voice.GCloudVoice.Speak(7, true);
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Room/Player2VS2Root/PlayerInfoRoot/Seat2/ImageSpeak") != null));
            // Code 107 is a gift; each gift id creates its own clone under the canvas, whichever
            // way the gift goes.
            Post("2003", 107, "{'userid':1002,'targetuserid':1001,'giftid':1}");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/ImageGift1(Clone)") != null));
            Post("2003", 107, "{'userid':1001,'targetuserid':1002,'giftid':2}");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/ImageGift2(Clone)") != null));
        }

        // Ready is sent, the server's 102 marks me ready, its 105 switches via Switch to Stones, which tells the room it is in (110).
        [Fact]
        public void ReadyThenGameStartSwitchesToStones()
        {
            using var session = InRoom();
            session.Answer("ReadyService", LaunchTests.Empty);
            Assert.Null(session.Find("/Canvas/Room/PlayerInfoRoot/Seat0/ImageReady"));
            Tap("/Canvas/Room/ImageBottomBg/ButtonReady");
            Assert.True(session.RunUntil(() => session.Services.Contains("ReadyService")));
            var ready = session.Server.Requests.Single(r => r.Service == "ReadyService").Body;
            Assert.True((bool)ready["isready"]);
            Assert.Equal(2001, (int)ready["roomid"]);

            // Code 102 for my user id shows my ready mark and turns the ready toggle on.
            Post("2001", 102, "{'userid':1001,'isready':true}");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Room/PlayerInfoRoot/Seat0/ImageReady") != null));
            Assert.True(session.Find("/Canvas/Room/ImageBottomBg/ButtonReady").GetComponent<ToggleButtonController>().isOn);

            // Code 105 with an empty body starts the game: the Switch scene first, then Stones.
            Post("2001", 105, "");
            Assert.True(session.RunUntil(() => session.Scene == "Switch"));
            Assert.True(session.RunUntil(() => session.Scene == "Stones"));
            // Once in Stones, the client sends 110 to the room.
            Assert.True(session.RunUntil(() => Sent(110)));
            Assert.Equal(2001, Stones.GameRuleSetting.instance().room.roomid);
            // The game settings keep the room and run in Online mode, unlike a replay's History
            // mode.
            Assert.Equal(GameMode.Online, Stones.GameRuleSetting.instance().mode);
        }

        // The watch button asks for the room's lookers and shows at most five; close hides them; a refusal shows the server's message.
        [Fact]
        public void WatchListShowsAtMostFiveLookers()
        {
            using var session = InRoom();
            // Six lookers, 1011 to 1016; only five are drawn, so the sixth's name must not appear.
            string lookers = string.Join(",", Enumerable.Range(1, 6).Select(i => "{\"userid\":" + (1010 + i) + ",\"nickname\":\"看客" + i + "\",\"iconurl\":\"\"}"));
            session.Answer("GetLookerListService", "{\"status\":1,\"msg\":\"\",\"data\":[" + lookers + "]}");
            Tap("/Canvas/Room/ImageTop/ButtonWatch");
            // Looker4 is the fifth and last slot.
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Room/Watch/Looker4") != null));
            Assert.Equal("看客1", Text(session, "/Canvas/Room/Watch/Looker0/Text"));
            Assert.Equal("看客5", Text(session, "/Canvas/Room/Watch/Looker4/Text"));
            Assert.DoesNotContain("看客6", session.Screen());
            Assert.Equal(2001, (int)session.Server.Requests.Single(r => r.Service == "GetLookerListService").Body["roomid"]);

            Tap("/Canvas/Room/Watch/ButtonClose");
            Assert.Null(session.Find("/Canvas/Room/Watch"));
            // status 0 is a refusal; its msg is shown and no looker slot is drawn.
            session.Answer("GetLookerListService", "{\"status\":0,\"msg\":\"房间不存在\",\"data\":null}");
            Tap("/Canvas/Room/ImageTop/ButtonWatch");
            Assert.True(session.Shows("房间不存在"));
            Assert.Null(session.Find("/Canvas/Room/Watch/Looker0"));
        }

        // The return button leaves the room: the XMPP room and the voice room are left, the hall's list is asked for again.
        [Fact]
        public void ReturnLeavesTheRoomForTheHallList()
        {
            using var session = InRoom();
            // Waits until the voice room for room 2001 has been joined.
            Assert.True(session.RunUntil(() => gcloud_voice.GCloudVoice.GetEngine().RoomName == "3_2001"));
            Tap("/Canvas/Room/ImageTop/ButtonReturn");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall/ScrollView/Content/RoomItem 0") != null));
            Assert.Null(session.Find("/Canvas/Room"));
            Assert.NotNull(session.Find("/Canvas/HallBottom"));
            // Leaving clears both the XMPP room and the voice room name.
            Assert.Empty(XMPP.RoomServer.JoinedRooms);
            Assert.Null(gcloud_voice.GCloudVoice.GetEngine().RoomName);
            // roomid -1 marks that there is no current room.
            Assert.Equal(-1, NetManager.Instance().userData.curRoomData.roomid);
            // A second room-list request shows the hall list was asked for again after leaving.
            Assert.True(session.RunUntil(() => session.Services.Count(s => s == "GetRoomListService") == 2));
        }

        // Back key: it first closes the room's open pop-up (the chat), then leaves the room.
        [Fact]
        public void BackKeyClosesThePopUpThenLeavesTheRoom()
        {
            using var session = InRoom();
            Tap("/Canvas/Room/ButtonChat");
            Assert.NotNull(session.Find("/Canvas/Room/Chat"));
            // The first Escape only closes the chat; the room stays open.
            Device.PressKey(KeyCode.Escape);
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Room/Chat") == null));
            Assert.NotNull(session.Find("/Canvas/Room"));
            // With no pop-up open, Escape leaves the room and its XMPP room.
            Device.PressKey(KeyCode.Escape);
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall") != null));
            Assert.Empty(XMPP.RoomServer.JoinedRooms);
        }

        // Joining the voice room tells the room my member id (117); mic and speaker switch; a member's voice shows his speaking mark.
        [Fact]
        public void VoiceSwitchesAndShowsWhoSpeaks()
        {
            using var session = InRoom();
            // Code 117 is sent after the voice room is joined and holds my user id.
            Assert.True(session.RunUntil(() => Sent(117)));
            // The body is a JSON string inside the message, so its quotes appear escaped.
            Assert.Contains("\\\"userid\\\":1001", XMPP.RoomServer.Outbox("2001").First(m => m.Contains("\"code\":117,")));
            var engine = gcloud_voice.GCloudVoice.GetEngine();
            // The speaker starts on and the mic off; one tap on each flips both.
            Assert.True(engine.SpeakerOpen);
            Assert.False(engine.MicOpen);

            Tap("/Canvas/Room/ImageBottomBg/ButtonMic");
            Tap("/Canvas/Room/ImageBottomBg/ButtonSpeaker");
            Assert.True(engine.MicOpen);
            Assert.False(engine.SpeakerOpen);
            Assert.Equal("Prefabs/Stones/Image/btnMicOn", session.Find("/Canvas/Room/ImageBottomBg/ButtonMic").GetComponent<Image>().sprite.name);
            Assert.Equal("Prefabs/Stones/Image/btnSpeakerOff", session.Find("/Canvas/Room/ImageBottomBg/ButtonSpeaker").GetComponent<Image>().sprite.name);

            // Member ids tie voice ids to seats: 7 is Bob on seat 1.
            Post("2001", 101, Members(Member(1001, "Alice", 0, memberid: 1), Member(1002, "Bob", 1, memberid: 7)));
            session.RunFor(0.5f);
            // Speaking shows the mark on Bob's seat only, and stopping removes it.
            gcloud_voice.GCloudVoice.Speak(7, true);
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Room/PlayerInfoRoot/Seat1/ImageSpeak") != null));
            Assert.Null(session.Find("/Canvas/Room/PlayerInfoRoot/Seat0/ImageSpeak"));
            gcloud_voice.GCloudVoice.Speak(7, false);
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Room/PlayerInfoRoot/Seat1/ImageSpeak") == null));
        }

        // What I send goes to the room (120) and shows from its echo; loudspeaker messages land in their list (and in the
        // dialog the room's trumpet opens, which sends); a message while the chat is closed lights the alert; an empty one is dropped.
        [Fact]
        public void ChatShowsTheEchoTheLoudspeakerAndTheAlert()
        {
            using var session = InRoom();
            Tap("/Canvas/Room/ButtonChat");
            Write("/Canvas/Room/Chat/InputField", "你好");
            Tap("/Canvas/Room/Chat/ButtonSend");
            // My line appears with my nickname once the room echoes it.
            Assert.True(session.Shows("\"Alice：你好\""));
            // The sent message's body is itself a JSON string, so it is parsed twice to reach
            // content.
            string sent = (string)LitJson.JsonMapper.ToObject(XMPP.RoomServer.Outbox("2001").Single(m => m.Contains("\"code\":120,")))["body"];
            Assert.Equal("你好", (string)LitJson.JsonMapper.ToObject(sent)["content"]);
            // The input field is cleared after sending.
            Assert.Equal("", session.Find("/Canvas/Room/Chat/InputField").GetComponent<InputField>().text);

            // A loudspeaker broadcast: its data is a string holding the nickname and msg as JSON.
            XMPP.RoomServer.Broadcast("{\"data\":\"{\\\"nickname\\\":\\\"Bob\\\",\\\"msg\\\":\\\"卖宝石\\\"}\"}");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Room/Chat/LoudspeakerList/Content").transform.childCount == 1));
            Assert.Equal("Bob：卖宝石", session.Find("/Canvas/Room/Chat/LoudspeakerList/Content").transform.GetChild(0).GetComponent<Text>().text);
            // The room's trumpet opens the loudspeaker dialog, which lists the same message as
            // [name]text.
            Tap("/Canvas/Room/ImageTop/ImageTrump");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/NotificationDlg/ScrollView/Viewport/Content/NotificationItem") != null));
            Assert.Equal("[Bob]卖宝石", Text(session, "/Canvas/NotificationDlg/ScrollView/Viewport/Content/NotificationItem"));
            session.Answer("SendLouderService", LaunchTests.Empty);
            Write("/Canvas/NotificationDlg/InputField", "来一局");
            Tap("/Canvas/NotificationDlg/ButtonSend");
            Assert.True(session.RunUntil(() => session.Services.Contains("SendLouderService")));
            Tap("/Canvas/NotificationDlg/ButtonClose");

            Tap("/Canvas/Room/Chat/ButtonClose");
            // A message with empty content is dropped and lights no alert.
            Post("2001", 120, "{'username':'Bob','content':''}");
            session.RunFor(0.5f);
            Assert.Null(session.Find("/Canvas/Room/ButtonChat/ImageNotification"));
            // A non-empty message while the chat is closed lights the alert.
            Post("2001", 120, "{'username':'Bob','content':'准备吧'}");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Room/ButtonChat/ImageNotification") != null));

            // Opening the chat clears the alert; the list holds two lines, my message and Bob's,
            // with the empty one left out.
            Tap("/Canvas/Room/ButtonChat");
            Assert.Null(session.Find("/Canvas/Room/ButtonChat/ImageNotification"));
            var items = session.Find("/Canvas/Room/Chat/ChatList/Content").transform;
            Assert.Equal(2, items.childCount);
            Assert.Equal("Bob：准备吧", items.GetChild(1).GetComponent<Text>().text);
        }

        // Kicking Bob shows the config's price and asks the server; its refusal is shown. Kicked myself (103), I am back in the hall.
        [Fact]
        public void KickShowsThePriceAndBeingKickedReturnsToTheHall()
        {
            using var session = InRoom();
            session.Answer("KickUserService", "{\"status\":0,\"msg\":\"宝石不足\",\"data\":null}");
            // The kick button on my own seat opens no confirm dialog.
            Tap("/Canvas/Room/PlayerInfoRoot/Seat0/ButtonKick");
            Assert.Null(session.Find("/Canvas/ConfirmDlg"));
            Tap("/Canvas/Room/PlayerInfoRoot/Seat1/ButtonKick");
            // The confirm shows Bob's name and the price 1, and nothing is requested before
            // confirming.
            Assert.Contains("踢出Bob需消耗  <color=#ff0000ff>1</color> 宝石", Text(session, "/Canvas/ConfirmDlg/Text"));
            Assert.DoesNotContain("KickUserService", session.Services);
            Tap("/Canvas/ConfirmDlg/ButtonOK");
            Assert.True(session.Shows("宝石不足"));
            // kickuserid is Bob's id, 1002.
            Assert.Equal(1002, (int)session.Server.Requests.Single(r => r.Service == "KickUserService").Body["kickuserid"]);

            // A kick naming someone else leaves me in the room.
            Post("2001", 103, "{'userid':1002}");
            session.RunFor(0.5f);
            Assert.NotNull(session.Find("/Canvas/Room"));
            // A kick naming my own id shows the notice, returns me to the hall and leaves the XMPP
            // room.
            Post("2001", 103, "{'userid':1001}");
            Assert.True(session.Shows("您已经被踢出房间"));
            Assert.True(session.RunUntil(() => session.Find("/Canvas/Hall") != null));
            Assert.Null(session.Find("/Canvas/Room"));
            Assert.Empty(XMPP.RoomServer.JoinedRooms);
        }

        // In a game: 180 s without a message the idle warning shows; the server's 104 asks the app to quit (the process
        // goes on); its kick (103) says why and returns to the hall.
        [Fact]
        public void IdleInTheGameWarnsThenTheKickReturnsToTheHall()
        {
            using var session = InRoom();
            // Game start moves to Stones, where the idle check runs.
            Post("2001", 105, "");
            Assert.True(session.RunUntil(() => session.Scene == "Stones" && Sent(110)));
            // After 179 no warning shows yet; within 2 more it appears, so the limit lies between
            // 179 and 181.
            session.RunFor(179);
            Assert.Null(session.Find("/Canvas/CheckUserSuspend(Clone)"));
            Assert.True(session.RunUntil(() => session.Find("/Canvas/CheckUserSuspend(Clone)") != null, 2));
            Tap("/Canvas/CheckUserSuspend(Clone)/ButtonOK");
            Assert.True(session.RunUntil(() => session.Find("/Canvas/CheckUserSuspend(Clone)") == null));
            // Code 104 only asks the loop to quit; the session keeps running, so the later kick is
            // still handled.
            Post("2001", 104, "");
            Assert.True(session.RunUntil(() => Loop.QuitRequested));

            // A kick during a game shows the idle reason and returns to the Hall scene.
            Post("2001", 103, "{'userid':1001}");
            Assert.True(session.Shows("系统检测到你长时间未操作，将你踢出了房间"));
            Assert.True(session.RunUntil(() => session.Scene == "Hall"));
            Assert.Empty(XMPP.RoomServer.JoinedRooms);
        }
    }
}
