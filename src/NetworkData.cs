/*
 * Holds one player's values for network sync: whether gamer details were sent or received, profile
 * details, avatar position and movement, lives, score, level and bottle hits. It also keeps fields
 * for level, time and cow data that only the host fills.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace RENRERA
{
    public class NetworkData
    {
        public bool gamerDetailsReceived = false;
        public bool gamerDetailsRemoteReceived = false;
        public bool gamerDetailsSent = false;

        public string gamerName;
        public AvatarDescription gamerAvatarDescription;
        public Texture2D gamerPicture;

        public string gamerRegion;
        public bool gamerTalking;

        public Vector3 avatarPositionData;
        public float avatarDirectionData;
        public float avatarMovementChangeData;

        /// <summary>
        /// These short fields hold only values from -32768 to 32767.
        /// </summary>
        public short livesData;
        public short scoreData;
        public short levelNoData;

        public List<bool> bottleHitData;

        //host vars
        public bool hostUpdated = false;
        public short hostLevelNoData;
        public short hostTimeRemainingData;
        public bool bovinesUpdated = false;
        public List<Vector3> bovinePositionsData;
        public List<float> bovineOrientationsData;
    }
}
