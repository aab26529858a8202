/*
 * Player.Update is driven through GamePad.ReadKeyboard, which the tests replace with a delegate
 * returning the keys they set, and through the signed-in profile list. Each test puts both back in
 * finally, because every other test shares them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace RENRERA.Tests
{
    public class PlayerTests
    {
        [Fact]
        public void APadWithoutAProfileIsAGuestOrGamepadDisconnectedUntilTheLobbySignsPadOneIn()
        {
            Keys[] keys = new Keys[0];
            // The lambda reads keys on each call, so reassigning the array changes what the next
            // Update sees.
            GamePad.ReadKeyboard = () => new KeyboardState(keys);
            Gamer.SignedInGamers.SignOut();
            try
            {
                Player player = new Player();
                player.Update();
                Assert.Equal("Guest", player.name1);
                Assert.Equal("Guest", player.name4);

                // Holding F12 for one Update and then releasing it turns pad one's name into
                // Gamepad Disconnected and removes its online rights.
                keys = new[] { Keys.F12 };
                player.Update();
                keys = new Keys[0];
                player.Update();
                Assert.Equal("Gamepad Disconnected", player.name1);
                Assert.False(player.canPlayOnline1);

                // A lobby update with no gamer signs pad one in again, and the next Update picks
                // up its gamertag and online rights.
                new Networking().UpdateLobby(null, false);
                player.Update();
                Assert.Equal(Gamer.SignedInGamers[PlayerIndex.One].Gamertag, player.name1);
                Assert.True(player.canPlayOnline1);
            }
            finally
            {
                Gamer.SignedInGamers.SignIn();
                keys = new[] { Keys.F12 };
                GamePad.GetState(PlayerIndex.One);
                GamePad.ReadKeyboard = Keyboard.GetState;
            }
        }

        [Fact]
        public void TheFirstPadToPressStartIsThePlayersPad()
        {
            // Holding D8 on the first Update makes pad three the player's pad.
            Keys[] keys = { Keys.D8 };
            GamePad.ReadKeyboard = () => new KeyboardState(keys);
            try
            {
                Player player = new Player();
                player.Update();
                Assert.Equal(3, player.controllerNo);
                Assert.Equal(PlayerIndex.Three, player.playerIndex);
                Assert.Equal("Guest", player.name);

                // Enter on a later Update leaves the pad at three, so the first choice stays.
                keys = new[] { Keys.Enter };
                player.Update();
                Assert.Equal(3, player.controllerNo);
            }
            finally
            {
                GamePad.ReadKeyboard = Keyboard.GetState;
            }
        }
    }
}
