/*
 * Moves a 3D camera's Position and Target each frame so the view keeps every joined player that
 * still has lives in frame. Update works out a goal from the players' spread. Its X is the
 * midpoint of the outermost players, the target's Y and Z are their mean, and height and depth
 * grow with the largest distance between any two of them. It then eases both vectors toward that
 * goal, eases toward a view of the gate once the level is completed, and freezes once it has
 * failed. MoveCameraTarget is a separate path that blends Target between two positions the caller
 * supplies when cameraMode changes, keeping its state across calls in the lastCamera fields. If
 * both methods run in the same frame, whichever runs last decides Target.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    class Camera
    {
        /// <summary>
        /// The mode currently shown; MoveCameraTarget compares it with lastCameraMode to tell
        /// whether a transition is still running, and only modes 1 and 2 pick a target.
        /// </summary>
        public float cameraMode;
        public float cameraModeRequest;

        public Vector3 Position;
        public Vector3 Target;

        public Vector3 PositionOffset;
        public Vector3 TargetOffset;

        public float lastCameraChangeTime;
        public float lastCameraMode;
        public Vector3 lastCameraTarget;
        public Vector3 newCameraTarget;
        public float cameraChangeSpeed;


        public Camera()
        {
            Position = new Vector3(0, 0, 0);
            Target = new Vector3(0, 0, 0);

            PositionOffset = new Vector3(0, 50, 0);
            TargetOffset = new Vector3(0, 20, 0);



            cameraMode = 1;
            cameraModeRequest = 1;

            lastCameraChangeTime = 0;
            lastCameraMode = 0;
            // lastCameraMode (0) differs from cameraMode (1), so the first MoveCameraTarget call
            // runs a transition that starts from this point and heads toward the mode-1 position.
            lastCameraTarget = new Vector3(0, -230, 0);
            newCameraTarget = new Vector3(0, -230, 0);
            // Length of a mode transition, in the same units as totalTime: a change recorded at
            // 10.0 is halfway at 10.25 and finishes at 10.5.
            cameraChangeSpeed = 0.5f;
        }

        public void Update(float totalTime, bool playing1, bool playing2, bool playing3, bool playing4, float camDistanceReq, int playerLives1, int playerLives2, int playerLives3, int playerLives4, Vector3 avatarPosition1, Vector3 avatarPosition2, Vector3 avatarPosition3, Vector3 avatarPosition4, HeightMapInfo heightMapInfo, bool completed, bool failed, Vector3 gatePosition)
        {

            // A player counts toward framing only while joined and alive; each flag is 1 or 0 so
            // it can weight the sums below.
            float pl1 = 0;
            if (playing1 && playerLives1 > 0) { pl1 = 1; }
            float pl2 = 0;
            if (playing2 && playerLives2 > 0) { pl2 = 1; }
            float pl3 = 0;
            if (playing3 && playerLives3 > 0) { pl3 = 1; }
            float pl4 = 0;
            if (playing4 && playerLives4 > 0) { pl4 = 1; }





            // min starts at 1500 and max at 0, so any live player's X replaces them; with no live
            // player both stay put and camPos becomes 750.
            float min = 1500;
            if (pl1 == 1) { min = Math.Min(avatarPosition1.X, min); }
            if (pl2 == 1) { min = Math.Min(avatarPosition2.X, min); }
            if (pl3 == 1) { min = Math.Min(avatarPosition3.X, min); }
            if (pl4 == 1) { min = Math.Min(avatarPosition4.X, min); }
            float max = 0;
            if (pl1 == 1) { max = Math.Max(avatarPosition1.X, max); }
            if (pl2 == 1) { max = Math.Max(avatarPosition2.X, max); }
            if (pl3 == 1) { max = Math.Max(avatarPosition3.X, max); }
            if (pl4 == 1) { max = Math.Max(avatarPosition4.X, max); }


            float camPos = (min + max) / 2; //   will be halfway between the outermost players[ only accounts in x]

            // The target's Y and Z are the mean of the live players' coordinates, so two players
            // at Y -250 and -210 give -230.
            float camTargetY = (avatarPosition1.Y * pl1 + avatarPosition2.Y * pl2 + avatarPosition3.Y * pl3 + avatarPosition4.Y * pl4) / (pl1 + pl2 + pl3 + pl4);
            float camTargetZ = (avatarPosition1.Z * pl1 + avatarPosition2.Z * pl2 + avatarPosition3.Z * pl3 + avatarPosition4.Z * pl4) / (pl1 + pl2 + pl3 + pl4);

            float dist12 = 0;
            float dist13 = 0;
            float dist14 = 0;

            float dist23 = 0;
            float dist24 = 0;

            float dist34 = 0;

            //  12
            if (pl1 == 1)
            {
                if (pl2 == 1)
                {
                    dist12 = Vector3.Distance(avatarPosition1, avatarPosition2);
                }
                else { dist12 = 0; }
                //  13
                if (pl3 == 1)
                {
                    dist13 = Vector3.Distance(avatarPosition1, avatarPosition3);
                }
                else { dist13 = 0; }
                //  14
                if (pl4 == 1)
                {
                    dist14 = Vector3.Distance(avatarPosition1, avatarPosition4);
                }
                else { dist14 = 0; }
            }
            else
            {
                dist12 = 0;
                dist13 = 0;
                dist14 = 0;
            }


            //  23
            if (pl2 == 1)
            {
                if (pl3 == 1)
                {
                    dist23 = Vector3.Distance(avatarPosition2, avatarPosition3);
                }
                else { dist23 = 0; }
                //  24
                if (pl4 == 1)
                {
                    dist24 = Vector3.Distance(avatarPosition2, avatarPosition4);
                }
                else { dist24 = 0; }
            }
            else
            {
                dist23 = 0;
                dist24 = 0;
            }
            //  34
            if (pl3 == 1)
            {
                if (pl4 == 1)
                {
                    dist34 = Vector3.Distance(avatarPosition3, avatarPosition4);
                }
                else { dist34 = 0; }
            }
            else { dist34 = 0; }


            // The largest distance between any two live players; a pair with a missing member
            // stays 0, so a lone player gives 0.
            float dist = Math.Max(dist12, Math.Max(dist13, Math.Max(dist14, Math.Max(dist23, Math.Max(dist24, dist34)))));

            if (dist < 0)
            {
                dist *= -1;
            }


            float camPosY = 0;
            float camPosZ = 0;


            // With two or more live players the spread sets height and depth: dist 600 is half of
            // 1200, giving Y = 800 + 40 = 840 and Z = -75 + 150 = 75, while dist 1200 gives 1640
            // and 0, and larger spreads keep climbing.
            if (pl1 + pl2 + pl3 + pl4 > 1)
            {
                camPosY = ((dist / 1200) * 1600) + 40;
                camPosZ = ((dist / 1200) * -150) + 150;
            }

            else
            {
                // With one live player or none, camDistanceReq is used directly as that fraction,
                // so 0.5 gives the same 840 and 75.
                camPosY = (camDistanceReq * 1600) + 40;
                camPosZ = (camDistanceReq * -150) + 150;
            }


            // When failed is set, neither branch runs and the camera holds its last Position and
            // Target.
            if (!failed)
            {
                if (!completed)
                {
                    // Each call closes 1.5 percent of the remaining gap, an exponential ease whose
                    // speed depends on how often Update is called; Position and Target share the
                    // same X, so the look direction stays in the Y-Z plane.
                    Position = new Vector3(MathHelper.Lerp(Position.X, camPos, 0.015f),
                                           MathHelper.Lerp(Position.Y, camPosY, 0.015f),
                                           MathHelper.Lerp(Position.Z, camPosZ, 0.015f));

                    Target = new Vector3(MathHelper.Lerp(Target.X, camPos, 0.015f),
                                         MathHelper.Lerp(Target.Y, camTargetY, 0.015f),
                                         MathHelper.Lerp(Target.Z, camTargetZ, 0.015f));
                }

                else
                {
                    // After completion the camera eases at 5 percent per call toward a point
                    // offset by (200, 40, 50) from the gate, while looking at the gate shifted 50
                    // along Z.
                    Position = new Vector3(MathHelper.Lerp(Position.X, (gatePosition.X + 200), 0.05f),
                                           MathHelper.Lerp(Position.Y, (gatePosition.Y + 40), 0.05f),
                                           MathHelper.Lerp(Position.Z, (gatePosition.Z + 50), 0.05f));

                    Target = new Vector3(MathHelper.Lerp(Target.X, (gatePosition.X), 0.05f),
                                         MathHelper.Lerp(Target.Y, (gatePosition.Y), 0.05f),
                                         MathHelper.Lerp(Target.Z, (gatePosition.Z + 50), 0.05f));
                }
            }
        }

        /// <summary>
        /// The cameraModeRequest parameter, not the field of the same name, is what gets copied
        /// into cameraMode at the end of a settled call.
        /// </summary>
        public void MoveCameraTarget(float cameraModeRequest, float totalTime, Vector3 mode1Position, Vector3 mode2Position)
        {
            if (cameraMode != lastCameraMode)
            {
                if (cameraMode == 1)
                {
                    newCameraTarget = mode1Position;
                }
                if (cameraMode == 2)
                {
                    newCameraTarget = mode2Position;
                }

                // Linear blend from the target captured when the change began: the fraction is 0
                // at lastCameraChangeTime and 1 after cameraChangeSpeed. It is not clamped, so the
                // check below overwrites any overshoot in the same call.
                Target = lastCameraTarget + (newCameraTarget - lastCameraTarget) *
                         ((totalTime - lastCameraChangeTime) / cameraChangeSpeed);

                // Once the time is up the mode is marked settled and Target snaps to the exact
                // destination, so the next call takes the settled branch.
                if (totalTime >= lastCameraChangeTime + cameraChangeSpeed)
                {
                    lastCameraMode = cameraMode;
                    if (cameraMode == 1)
                    {
                        Target = mode1Position;
                    }
                    if (cameraMode == 2)
                    {
                        Target = mode2Position;
                    }
                }
            }
            else
            {
                // While settled, the target follows the current mode's position, and any other
                // mode leaves Target unchanged. Time and target are recorded on every call, so a
                // new request copied into cameraMode starts its blend from this frame's values on
                // the next call.
                if (cameraMode == 1)
                {
                    Target = mode1Position;
                }
                if (cameraMode == 2)
                {
                    Target = mode2Position;
                }

                lastCameraChangeTime = totalTime;
                lastCameraTarget = Target;
                cameraMode = cameraModeRequest;
            }

        }
    }
}
