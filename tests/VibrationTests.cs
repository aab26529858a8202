/*
 * SetVibration starts a timed rumble, and Update, given the current time, writes each pad's motor
 * strengths to GamePad.Rumble. A rumble from time 10 for 0.5 seconds on pad 2 shows at index 1
 * with both motors at 0.8 at 10.5 and has stopped by 10.6, while index 0 stays still.
 */
using Microsoft.Xna.Framework;
using Xunit;

namespace RENRERA.Tests
{
    public class VibrationTests
    {
        [Fact]
        public void APadRumblesAtItsPowerUntilItsTimeIsOverAndTheOthersStayStill()
        {
            Vibration vibration = new Vibration();
            vibration.SetVibration(10, 2, 0.5f, 0.8f);
            vibration.SetVibration(10, 5, 0.5f, 1);

            vibration.Update(10.5f);
            Assert.Equal(new Vector2(0.8f, 0.8f), GamePad.Rumble[1]);
            Assert.Equal(Vector2.Zero, GamePad.Rumble[0]);

            vibration.Update(10.6f);
            Assert.Equal(Vector2.Zero, GamePad.Rumble[1]);
        }
    }
}
