/*
 * The networked jobs: a host and a guest Networking, driven as Game1 drives them, meet over this
 * machine's loopback network through the Net stand-in; and a game joins on an accepted invite.
 */
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Xunit;

namespace RENRERA.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// The one signed-in profile plays both host and guest, and the privilege change further
        /// down applies to this same shared object.
        /// </summary>
        static readonly SignedInGamer gamer = Gamer.SignedInGamers[PlayerIndex.One];

        /// <summary>
        /// One lobby or players-screen frame of a game: the lobby until there is a session, then the game's update.
        /// </summary>
        static void Frame(Networking networking, bool live, short level, Vector3 position, short lives, short score,
            List<bool> bottles, short time, List<Vector3> cows)
        {
            // Until a session exists, a frame is only a lobby update. After that, the caller's
            // level, position, lives, score, bottles, time and cows go to UpdateGame, along with a
            // fixed direction of 1.5, movement change of 0.5 and one cow orientation of 0.25,
            // which the assertions check.
            if (networking.networkSession == null)
                networking.UpdateLobby(gamer, live);
            else
                networking.UpdateGame(0, gamer.Gamertag, gamer.Avatar, position, 1.5f, 0.5f, lives, score, level,
                    bottles, time, cows, new List<float> { 0.25f }, new List<Vector2> { Vector2.Zero });
            Thread.Sleep(1);
        }

        static Networking Host(bool live)
        {
            Networking host = new Networking();
            // One lobby update with createSessionRequest set is enough to have a session, and this
            // is checked before any guest searches.
            host.createSessionRequest = true;
            host.UpdateLobby(gamer, live);
            Assert.NotNull(host.networkSession);
            return host;
        }

        static Networking Search(bool live)
        {
            Networking guest = new Networking();
            guest.searchSessionRequest = true;
            // Two lobby updates are run before the guest's search results are read.
            guest.UpdateLobby(gamer, live);
            guest.UpdateLobby(gamer, live);
            return guest;
        }

        static NetworkData DataOf(Networking networking, bool local)
        {
            // In a two-gamer session, local false picks the other machine's gamer, whose Tag
            // carries the NetworkData it sent. Null comes back when no gamer matches.
            foreach (NetworkGamer member in networking.networkSession.AllGamers)
                if (member.IsLocal == local)
                    return (NetworkData)member.Tag;
            return null;
        }

        [Fact]
        public void SystemLinkHostAndGuestFindJoinAndPlayInStepUntilTheHostLeaves()
        {
            Networking host = Host(false);
            Networking guest = Search(false);
            // The guest lists one session, named after the host's gamertag, with the player count
            // given as the text 1.
            Assert.True(guest.showAvailableSessions);
            Assert.Equal(gamer.Gamertag, guest.availableSessionsName[0]);
            Assert.Equal("1", guest.availableSessionsNoPlayers[0]);
            // 0 selects the first listed session, and two more lobby updates complete the join.
            guest.joinSessionRequest = 0;
            guest.UpdateLobby(gamer, false);
            guest.UpdateLobby(gamer, false);
            Assert.NotNull(guest.networkSession);

            List<bool> hostBottles = new List<bool> { true, false, true };
            List<bool> guestBottles = new List<bool> { false, true };
            List<Vector3> cows = new List<Vector3> { new Vector3(300, -250, -700) };
            // 200 alternating frames give the session time to carry data both ways before anything
            // is checked.
            for (int frame = 0; frame < 200; frame++)
            {
                Frame(host, false, 1, new Vector3(100, -250, -300), 2, 300, hostBottles, 90, cows);
                Frame(guest, false, 1, new Vector3(60, -250, -400), 3, 200, guestBottles, 80, new List<Vector3>());
            }

            Assert.Equal(2, host.networkSession.AllGamers.Count);
            Assert.Equal(2, guest.networkSession.AllGamers.Count);
            Assert.All(guest.networkSession.AllGamers, member => Assert.IsType<NetworkData>(member.Tag));
            Assert.True(host.networkHostLocal);
            Assert.False(guest.networkHostLocal);

            NetworkData fromHost = DataOf(guest, false);
            Assert.Equal(gamer.Gamertag, fromHost.gamerName);
            Assert.True(fromHost.gamerAvatarDescription.IsValid);
            Assert.Equal(new Vector3(100, -250, -300), fromHost.avatarPositionData);
            Assert.Equal(1.5f, fromHost.avatarDirectionData);
            Assert.Equal(0.5f, fromHost.avatarMovementChangeData);
            Assert.Equal(2, fromHost.livesData);
            Assert.Equal(300, fromHost.scoreData);
            Assert.Equal(1, fromHost.levelNoData);
            // Bottle flags arrive padded to 32 entries: the host's three, then false for the rest.
            Assert.Equal(new[] { true, false, true, false }, fromHost.bottleHitData.GetRange(0, 4));
            Assert.Equal(32, fromHost.bottleHitData.Count);
            // The host also sends its own level number and time left, 1 and 90.
            Assert.Equal(1, fromHost.hostLevelNoData);
            Assert.Equal(90, fromHost.hostTimeRemainingData);
            Assert.Equal(new Vector3(300, -250, -700), fromHost.bovinePositionsData[0]);
            Assert.Equal(0.25f, fromHost.bovineOrientationsData[0]);

            NetworkData fromGuest = DataOf(host, false);
            Assert.Equal(new Vector3(60, -250, -400), fromGuest.avatarPositionData);
            Assert.Equal(3, fromGuest.livesData);
            Assert.Equal(200, fromGuest.scoreData);
            Assert.Equal(new[] { false, true, false }, fromGuest.bottleHitData.GetRange(0, 3));
            // The guest passed no cows, and its received cow positions are null.
            Assert.Null(fromGuest.bovinePositionsData);

            // Disposing the host's session and clearing the field stops Frame from using it. The
            // guest then gets up to 50 frames to notice the end.
            host.networkSession.Dispose();
            host.networkSession = null;
            for (int frame = 0; frame < 50 && guest.networkSession != null; frame++)
                Frame(guest, false, 1, Vector3.Zero, 3, 200, guestBottles, 80, new List<Vector3>());

            Assert.Null(guest.networkSession);
            // The guest's session is gone, and the messages say the game ended and the host ended
            // the session.
            Assert.Equal("Game  Ended", guest.statusMessage);
            Assert.Equal("HostEndedSession", guest.errorMessage);
        }

        [Fact]
        public void LiveSessionsAreFoundOnlyByALiveSearchAndTheMenuRefusesAPlayerWithoutOnlineRights()
        {
            Networking host = Host(true);
            try
            {
                // A system link search does not find a Live session and reports that none were
                // found.
                Networking linkGuest = Search(false);
                Assert.False(linkGuest.showAvailableSessions);
                Assert.Equal("No  Network  Sessions  Found", linkGuest.errorMessage);

                Networking liveGuest = Search(true);
                Assert.True(liveGuest.showAvailableSessions);
                liveGuest.joinSessionRequest = 0;
                // Ten interleaved frames let the live guest join the host's session.
                for (int frame = 0; frame < 10; frame++)
                {
                    Frame(liveGuest, true, 0, Vector3.Zero, 3, 0, new List<bool>(), 0, new List<Vector3>());
                    Frame(host, true, 0, Vector3.Zero, 3, 0, new List<bool>(), 0, new List<Vector3>());
                }
                Assert.Equal(2, liveGuest.networkSession.AllGamers.Count);
                liveGuest.networkSession.Dispose();
            }
            finally
            {
                // The host's session is disposed even if an assertion fails, so later tests do not
                // find it.
                host.networkSession.Dispose();
            }

            // Online rights are switched off on the shared profile and restored in finally.
            gamer.Privileges.AllowOnlineSessions = false;
            try
            {
                using (Driver game = new Driver(fullGame: true))
                {
                    game.ToMainMenu();
                    // A, Down, Down, A picks the third mode, and without online rights the menu
                    // refuses it and stays on the main menu.
                    game.Press(Driver.A);
                    game.Press(Driver.Down);
                    game.Press(Driver.Down);
                    game.Press(Driver.A);

                    Assert.Equal(Game1.GameState.MainMenu, game.State);
                }
            }
            finally
            {
                gamer.Privileges.AllowOnlineSessions = true;
            }
        }

        [Fact]
        public void AnAcceptedInviteJoinsTheSessionAndOpensThePlayersScreen()
        {
            Networking host = Host(true);
            try
            {
                using (Driver game = new Driver(fullGame: true))
                {
                    game.ToMainMenu();
                    // The invite is accepted for the first PlayerMatch session found, the one the
                    // host here created.
                    NetworkSession.AcceptInvite(gamer, NetworkSession.Find(NetworkSessionType.PlayerMatch, new[] { gamer }, null)[0]);
                    // Game and host frames alternate so both sides progress while the game handles
                    // the invite.
                    for (int frame = 0; frame < 10; frame++)
                    {
                        game.Frames(1);
                        Frame(host, true, 0, Vector3.Zero, 3, 0, new List<bool>(), 0, new List<Vector3>());
                    }

                    // The invite takes the game to the players screen in Live mode, and both sides
                    // count two gamers.
                    Assert.Equal(Game1.GameState.PlayersScreen, game.State);
                    Assert.Equal(Game1.GameMode.Live, game.Get<Game1.GameMode>("gameMode"));
                    Assert.Equal(2, game.Get<Networking>("networking").networkSession.AllGamers.Count);
                    Assert.Equal(2, host.networkSession.AllGamers.Count);
                }
            }
            finally
            {
                host.networkSession.Dispose();
            }
        }
    }
}
