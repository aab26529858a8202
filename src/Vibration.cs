/*
 * Holds a rumble strength and stop time for each of four gamepads. SetVibration arms one pad, and
 * Update, called every frame, sends that strength to both motors until the stop time passes, then
 * zero.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace RENRERA
{
    class Vibration
    {
        public float VibrationPower1;
        public float VibrationStopTime1;

        public float VibrationPower2;
        public float VibrationStopTime2;

        public float VibrationPower3;
        public float VibrationStopTime3;

        public float VibrationPower4;
        public float VibrationStopTime4;

        public Vibration()
        {
            VibrationPower1 = 0;
            VibrationStopTime1 = 0;

            VibrationPower2 = 0;
            VibrationStopTime2 = 0;

            VibrationPower3 = 0;
            VibrationStopTime3 = 0;

            VibrationPower4 = 0;
            VibrationStopTime4 = 0;
        }

        /// <summary>
        /// Every pad is set on every call, so rumble ends on the first Update where totalTime is
        /// strictly past the stop time.
        /// </summary>
        public void Update(float totalTime)
        {
            // clear controller 1
            if (totalTime > VibrationStopTime1)
                GamePad.SetVibration(PlayerIndex.One, 0, 0);
            else
                GamePad.SetVibration(PlayerIndex.One, VibrationPower1, VibrationPower1);


            // clear controller 2
            if (totalTime > VibrationStopTime2)
                GamePad.SetVibration(PlayerIndex.Two, 0, 0);
            else
                GamePad.SetVibration(PlayerIndex.Two, VibrationPower2, VibrationPower2);
        
            // clear controller 3
            if (totalTime > VibrationStopTime3)
                GamePad.SetVibration(PlayerIndex.Three, 0, 0);
            else
                GamePad.SetVibration(PlayerIndex.Three, VibrationPower3, VibrationPower3);
        
            // clear controller 4
            if (totalTime > VibrationStopTime4)
                GamePad.SetVibration(PlayerIndex.Four, 0, 0);
            else
                GamePad.SetVibration(PlayerIndex.Four, VibrationPower4, VibrationPower4);
       
        }

        /// <summary>
        /// controllerNo values other than 1 to 4 are ignored, and a new request replaces any
        /// running one on that pad. At totalTime 10, pad 2 with time 0.5 and power 0.8 rumbles both
        /// motors at 0.8 until totalTime passes 10.5.
        /// </summary>
        public void SetVibration(float totalTime, float controllerNo, float vibrationTimeRequest, float vibrationPowerRequest)
        {
            if (controllerNo == 1)
            {
                VibrationPower1 = vibrationPowerRequest;
                VibrationStopTime1 = totalTime + vibrationTimeRequest;
            }

            if (controllerNo == 2)
            {
                VibrationPower2 = vibrationPowerRequest;
                VibrationStopTime2 = totalTime + vibrationTimeRequest;
            }

            if (controllerNo == 3)
            {
                VibrationPower3 = vibrationPowerRequest;
                VibrationStopTime3 = totalTime + vibrationTimeRequest;
            }

            if (controllerNo == 4)
            {
                VibrationPower4 = vibrationPowerRequest;
                VibrationStopTime4 = totalTime + vibrationTimeRequest;
            }
            
        }

    }
}
