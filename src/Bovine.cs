/*
 * Moves and draws every zombie cow found on the level map. LoadBovines reads spawn pixels through
 * LoadData and builds per-cow lists that share one index, with leg entries at 4*i to 4*i+3; it
 * must run before Update or Draw. Each Update finds the nearest living player and sets a Wander,
 * Chasing or Caught state, with thresholds that depend on the current state. It then steers
 * through TurnToFace, moves the cow, undoes moves into hedges and swings the legs. Draw turns the
 * positions, orientations and leg angles into instance matrices for two instanced models.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace RENRERA
{
    public class Bovine
    {
        public InstancedModel bovineModel;
        /// <summary>
        /// Body position per cow; every other per-cow list uses the same index, so adding or
        /// removing a cow means changing all of them together.
        /// </summary>
        public List<Vector3> bovinePositions;
        /// <summary>
        /// Position at the end of the previous Update, used to undo a move that runs into a hedge.
        /// </summary>
        public List<Vector3> bovineLastPositions;
        public Matrix[] bovineModelTransforms;

        public InstancedModel bovineLegModel;
        public List<Vector3> bovineLegPositions;
        public Matrix[] bovineLegModelTransforms;

        /// <summary>
        /// Scratch box reused for each cow in turn during Update, so afterwards it holds only the
        /// last cow's box.
        /// </summary>
        public BoundingBox bovineBoundingBox;

        public List<BovineAiState> bovineStates;
        /// <summary>
        /// Copy of bovineStates taken at the start of each Update and compared with the new state
        /// to spot a cow that has just begun chasing.
        /// </summary>
        public List<BovineAiState> lastBovineStates;
        /// <summary>
        /// Heading in radians, measured from +X toward +Z, so the cow moves along (cos, sin) in the
        /// XZ plane.
        /// </summary>
        public List<float> bovineOrientations;
        /// <summary>
        /// Wander heading per cow, either a unit vector or zero; zero makes the next wobble start
        /// from a fresh random direction.
        /// </summary>
        public List<Vector2> bovineWanderDirections;

        /// <summary>
        /// Speeds are in world units per Update call and TurnSpeed in radians per call.
        /// </summary>
        const float MaxSpeed = 1.25f;
        const float TurnSpeed = .1f;
        const float ChaseDistance = 150;
        const float CaughtDistance = 20;
        /// <summary>
        /// Added to or taken from the thresholds according to the current state, so a cow near a
        /// boundary does not flip state on every call.
        /// </summary>
        const float Hysteresis = 10;

        /// <summary>
        /// Pitch per leg in radians, swinging between about -30 and 30 degrees; a true entry in
        /// bovineLegDirections means the angle is decreasing.
        /// </summary>
        public List<float> bovineLegRotations;
        public List<bool> bovineLegDirections;

        /// <summary>
        /// Cleared at the start of each Update and set when any cow enters Chasing from another
        /// state, so it must be read between calls.
        /// </summary>
        public bool bovineChasingEvent = false;

        //relative to the body position
        Vector3 frontLeftLegOffset = new Vector3(4, 12, 5);
        /// <summary>
        /// These offsets are rotated by the body's yaw before being added, so they follow the cow's
        /// turning; the two pairs differ only in Z.
        /// </summary>
        Vector3 frontRightLegOffset = new Vector3(-4, 12, 5);

        Vector3 rearLeftLegOffset = new Vector3(4, 12, -9);
        Vector3 rearRightLegOffset = new Vector3(-4, 12, -9);

        /// <summary>
        /// One generator shared by all cows for the wander wobble and the random turns after a
        /// bump.
        /// </summary>
        Random random = new Random();

        public enum BovineAiState
        {
            Chasing,
            Wander,
            Caught
        }

        public Bovine()
        {
        }

        /// <summary>
        /// Replaces all per-cow lists, so calling it again resets every cow to Wander, orientation
        /// 0 (facing +X) and a zero wander direction.
        /// </summary>
        public void LoadBovines(Texture2D levelMap, HeightMapInfo heightMapInfo)
        {
            LoadData(levelMap, heightMapInfo);

            bovineLastPositions = new List<Vector3>();
            bovineStates = new List<BovineAiState>();
            lastBovineStates = new List<BovineAiState>();
            bovineOrientations = new List<float>();

            bovineLegPositions = new List<Vector3>();
            bovineLegRotations = new List<float>();
            bovineLegDirections = new List<bool>();

            bovineWanderDirections = new List<Vector2>();

            for (int i = 0; i < bovinePositions.Count; i++)
            {
                bovineLastPositions.Add(bovinePositions[i]);

                bovineStates.Add(BovineAiState.Wander);
                lastBovineStates.Add(BovineAiState.Wander);
                bovineOrientations.Add(0.0f);

                // Starting angles alternate between 15 and -15 degrees, with direction flags set
                // so neighbouring entries swing in opposite directions.
                for (int j = 0; j < 4; j++)
                {
                    bovineLegPositions.Add(Vector3.Zero);
                    bovineLegRotations.Add(MathHelper.ToRadians(15));
                    bovineLegDirections.Add(false);

                    bovineLegRotations.Add(MathHelper.ToRadians(-15));
                    bovineLegDirections.Add(true);

                    bovineLegRotations.Add(MathHelper.ToRadians(15));
                    bovineLegDirections.Add(true);

                    bovineLegRotations.Add(MathHelper.ToRadians(-15));
                    bovineLegDirections.Add(false);
                }

                bovineWanderDirections.Add(new Vector2(0, 0));
            }
        }

        /// <summary>
        /// Scans every pixel; one with red above 10 and green exactly 0 becomes a spawn point, 20
        /// world units per pixel at height -250. Example: on a 64-pixel-high map, pixel (3, 10)
        /// spawns at X = 60, Z = 64 * -20 - 150 + 200 = -1230.
        /// </summary>
        public void LoadData(Texture2D levelMap, HeightMapInfo heightMapInfo)
        {
            int levelMapWidth = levelMap.Width;
            int levelMapHeight = levelMap.Height;
            Color[] levelMapData = new Color[levelMapWidth * levelMapHeight];
            // GetData fills the array row by row, hence the index x + y * width.
            levelMap.GetData(levelMapData);

            int distanceBetweenVertices = 20;
            //store bovine spawn locations
            bovinePositions = new List<Vector3>();
            // With x in the outer loop, cows are numbered column by column, and that order fixes
            // each cow's index in every list.
            for (int x = 0; x < levelMapWidth; x++)
            {
                for (int y = 0; y < levelMapHeight; y++)
                {
                    if (levelMapData[x + y * levelMapWidth].R > 10 &&
                                    levelMapData[x + y * levelMapWidth].G == 0)
                    {
                        bovinePositions.Add(new Vector3(distanceBetweenVertices * x, -250,
                        levelMapHeight * -distanceBetweenVertices - 150 + distanceBetweenVertices * y));
                    }
                }
            }
        }

        /// <summary>
        /// Every player slot is passed, but a slot counts only when its playing flag is true and
        /// its lives are above zero.
        /// </summary>
        public void Update(bool playing1, bool playing2, bool playing3, bool playing4, int playerLives1, int playerLives2, int playerLives3, int playerLives4,
            Vector3 avatarPosition1, Vector3 avatarPosition2, Vector3 avatarPosition3, Vector3 avatarPosition4, List<Vector3> hedgePositions, bool gateOpen, bool localGame)
        {
            bovineChasingEvent = false;
            for (int i = 0; i < bovineStates.Count; i++)
            {
                lastBovineStates[i] = bovineStates[i];
            }
            for (int i = 0; i < bovinePositions.Count; i++)
            {
                // Worked thresholds: a wandering cow starts chasing within 140 and is caught
                // within 20. A chasing cow keeps chasing out to 170 and is caught only within 10.
                // A caught cow stays caught out to 30 and otherwise chases up to 150.
                float chaseDist = ChaseDistance;
                float caughtDist = CaughtDistance;

                //if we're currently chasing the player, increase chase dist so we dont stop ASAP.
                if (bovineStates[i] == BovineAiState.Wander)
                {
                    chaseDist -= Hysteresis;
                }
                else if (bovineStates[i] == BovineAiState.Chasing)
                {
                    chaseDist += CaughtDistance;
                    caughtDist -= Hysteresis;
                }
                else if (bovineStates[i] == BovineAiState.Caught)
                {
                    caughtDist += Hysteresis;
                }

                Vector3 bestPlayerPosition = Vector3.Zero;
                // If no player qualifies, 100000 stays above every chase threshold, so the cow
                // wanders and bestPlayerPosition is not used.
                float distanceToPlayer = 100000;
                float bestPlayerDistance = 100000;

                float distanceToPlayer1 = Vector3.Distance(bovinePositions[i], avatarPosition1);
                float distanceToPlayer2 = Vector3.Distance(bovinePositions[i], avatarPosition2);
                float distanceToPlayer3 = Vector3.Distance(bovinePositions[i], avatarPosition3);
                float distanceToPlayer4 = Vector3.Distance(bovinePositions[i], avatarPosition4);

                // distanceToPlayer is a running minimum and bestPlayerDistance follows it, so a
                // later player becomes the target only when strictly closer. On a tie the
                // lower-numbered player stays the target, and distances are full 3D.
                if (playing1 && playerLives1 > 0)
                {
                    distanceToPlayer = Math.Min(distanceToPlayer, distanceToPlayer1);

                    if (distanceToPlayer < bestPlayerDistance)
                    {
                        bestPlayerPosition = avatarPosition1;
                        bestPlayerDistance = distanceToPlayer;
                    }
                }

                if (playing2 && playerLives2 > 0)
                {
                    distanceToPlayer = Math.Min(distanceToPlayer, distanceToPlayer2);

                    if (distanceToPlayer < bestPlayerDistance)
                    {
                        bestPlayerPosition = avatarPosition2;
                        bestPlayerDistance = distanceToPlayer;
                    }
                }

                if (playing3 && playerLives3 > 0)
                {
                    distanceToPlayer = Math.Min(distanceToPlayer, distanceToPlayer3);

                    if (distanceToPlayer < bestPlayerDistance)
                    {
                        bestPlayerPosition = avatarPosition3;
                        bestPlayerDistance = distanceToPlayer;
                    }
                }

                if (playing4 && playerLives4 > 0)
                {
                    distanceToPlayer = Math.Min(distanceToPlayer, distanceToPlayer4);

                    if (distanceToPlayer < bestPlayerDistance)
                    {
                        bestPlayerPosition = avatarPosition4;
                        bestPlayerDistance = distanceToPlayer;
                    }
                }

                // Checked from farthest to nearest, so a distance exactly equal to a threshold
                // falls into the nearer state.
                if (distanceToPlayer > chaseDist)
                {
                    bovineStates[i] = BovineAiState.Wander;
                }
                else if (distanceToPlayer > caughtDist)
                {
                    bovineStates[i] = BovineAiState.Chasing;
                }
                else
                {
                    bovineStates[i] = BovineAiState.Caught;
                }

                float movementSpeed;
                if (bovineStates[i] == BovineAiState.Chasing)
                {
                    // A chasing cow turns at most 0.1 rad per call toward the target and moves at
                    // full speed.
                    bovineOrientations[i] = TurnToFace(new Vector2(bovinePositions[i].X, bovinePositions[i].Z),
                        new Vector2(bestPlayerPosition.X, bestPlayerPosition.Z), bovineOrientations[i], TurnSpeed);
                    movementSpeed = MaxSpeed;
                }
                else if (bovineStates[i] == BovineAiState.Wander)
                {
                    //only the one with the cows moves them
                    if (localGame)
                    {
                        //bovine wander wobble
                        bovineWanderDirections[i] = new Vector2(bovineWanderDirections[i].X + MathHelper.Lerp(-.15f, .15f, (float)random.NextDouble()),
                            bovineWanderDirections[i].Y + MathHelper.Lerp(-.15f, .15f, (float)random.NextDouble()));
                        // Each component first shifts by a random amount in [-0.15, 0.15], and
                        // renormalizing keeps the heading drifting slowly; normalizing a zero
                        // vector would give NaN, hence the check.
                        if (bovineWanderDirections[i] != Vector2.Zero)
                        {
                            bovineWanderDirections[i] = Vector2.Normalize(bovineWanderDirections[i]);
                        }

                        // Turns at most 0.015 rad per call, so wandering cows curve gently; when
                        // localGame is false this block is skipped and the orientation is left
                        // unchanged here.
                        bovineOrientations[i] = TurnToFace(new Vector2(bovinePositions[i].X, bovinePositions[i].Z),
                            new Vector2(bovinePositions[i].X, bovinePositions[i].Z) + bovineWanderDirections[i],
                            bovineOrientations[i], .015f);
                    }

                    // Wander speed applies whether or not this block steered the cow.
                    movementSpeed = .5f;
                }
                else
                {
                    // A caught cow stops, and since leg swing scales with speed its legs freeze
                    // too.
                    movementSpeed = 0;
                }

                Vector3 facingDirection = new Vector3((float)Math.Cos(bovineOrientations[i]), 0, (float)Math.Sin(bovineOrientations[i]));
                bovinePositions[i] += facingDirection * movementSpeed;

                // Only the +X edge is limited here: a cow past X = 1150 is put back on that line,
                // turned by a random angle from -90 to 90 degrees, and its wobble is restarted.
                if (bovinePositions[i].X > 1150)
                {
                    bovinePositions[i] = new Vector3(1150, bovinePositions[i].Y, bovinePositions[i].Z);
                    bovineOrientations[i] += MathHelper.ToRadians(((float)random.NextDouble() * 180) - (180 / 2));
                    bovineWanderDirections[i] = Vector2.Zero;
                }

                // Box spans 20 by 50 by 20 from the cow's base.
                bovineBoundingBox.Min = -new Vector3(10, 0, 10) + bovinePositions[i];
                bovineBoundingBox.Max = new Vector3(10, 50, 10) + bovinePositions[i];

                // Each hedge box is 30 along X, 10 along Z and 10 high. On contact the cow returns
                // to where it ended the previous Update, cancelling this call's move and the edge
                // clamp. It also turns randomly, once for each hedge it touches.
                for (int j = 0; j < hedgePositions.Count; j++)
                {
                    BoundingBox hedgeBox;
                    hedgeBox.Min = -new Vector3(15, 0, 5) + hedgePositions[j];
                    hedgeBox.Max = new Vector3(15, 10, 5) + hedgePositions[j];
                    if (bovineBoundingBox.Intersects(hedgeBox))
                    {
                        bovinePositions[i] = bovineLastPositions[i];
                        bovineOrientations[i] += MathHelper.ToRadians(((float)random.NextDouble() * 180) - (180 / 2));
                        bovineWanderDirections[i] = Vector2.Zero;
                    }

                }

                // Uses the same yaw as the body transform in Draw, so the leg positions stay
                // attached to the drawn body.
                Matrix bodyRotMatrix = Matrix.CreateFromYawPitchRoll(-bovineOrientations[i] + MathHelper.ToRadians(90), 0, 0);

                bovineLegPositions[4 * i] = bovinePositions[i] + Vector3.Transform(frontLeftLegOffset, bodyRotMatrix);
                bovineLegPositions[4 * i + 1] = bovinePositions[i] + Vector3.Transform(frontRightLegOffset, bodyRotMatrix);
                bovineLegPositions[4 * i + 2] = bovinePositions[i] + Vector3.Transform(rearLeftLegOffset, bodyRotMatrix);
                bovineLegPositions[4 * i + 3] = bovinePositions[i] + Vector3.Transform(rearRightLegOffset, bodyRotMatrix);

                // Each leg moves 5 * movementSpeed degrees per call: 6.25 when chasing, 2.5 when
                // wandering, 0 when caught. It reverses once past ±30 degrees, so it can overshoot
                // by one step.
                for (int j = 0; j < 4; j++)
                {
                    if (bovineLegDirections[4 * i + j] == false)
                    {
                        bovineLegRotations[4 * i + j] += MathHelper.ToRadians(5 * movementSpeed);
                    }
                    else
                    {
                        bovineLegRotations[4 * i + j] -= MathHelper.ToRadians(5 * movementSpeed);
                    }

                    if (bovineLegRotations[4 * i + j] > MathHelper.ToRadians(30))
                    {
                        bovineLegDirections[4 * i + j] = true;
                    }

                    if (bovineLegRotations[4 * i + j] < MathHelper.ToRadians(-30))
                    {
                        bovineLegDirections[4 * i + j] = false;
                    }

                }

                for (int j = 0; j < bovineStates.Count; j++)
                {
                    // True only when cow i was not chasing before this call and is chasing now.
                    if (lastBovineStates[i] != BovineAiState.Chasing && bovineStates[i] == BovineAiState.Chasing)
                    {
                        bovineChasingEvent = true;
                    }
                }

                // Stored after the hedge check, so the next hedge contact falls back to this
                // accepted position.
                bovineLastPositions[i] = bovinePositions[i];
            }
        }

        /// <summary>
        /// Moves currentAngle toward the bearing from position to faceThis by at most turnSpeed,
        /// taking the shorter way round. Example: current 3, bearing -3; the difference -6 wraps to
        /// about 0.28, is clamped to 0.1 and gives 3.1.
        /// </summary>
        private static float TurnToFace(Vector2 position, Vector2 faceThis,
            float currentAngle, float turnSpeed)
        {
            // consider this diagram:
            //         C 
            //        /|
            //      /  |
            //    /   y|
            //  / o    |
            // S--------
            //     x 
            //
            // where S is the position of the spinning object, C is the position of the object
            // it should face, and o is the "orientation", or the amount that the spinning object
            // has already rotated. The distance x is C.X - S.X, and the distance y is C.Y - S.Y.
            // 
            // first, we'll use Atan to find the angle that we need to rotate to. Atan gives us the
            // angle between a line and the X axis, so the angle SC in the diagram. 
            float x = faceThis.X - position.X;
            float y = faceThis.Y - position.Y;
            float desiredAngle = (float)Math.Atan2(y, x);

            // now, we want to return currentAngle + however much we have to turn to get to
            // atan2Angle. If we think about it, that's just 
            // -(currentAngle - atan2Angle), which, if we want to be precise, should be 
            // -WrapAngle(currentAngle - atan2Angle).
            float difference = WrapAngle(desiredAngle - currentAngle);
            // The clamp limits turning per call, so a cow needs several calls to turn around.
            difference = MathHelper.Clamp(difference, -turnSpeed, turnSpeed);

            return WrapAngle(currentAngle + difference);
        }

        /// <summary>
        /// Adds or subtracts whole turns until the angle lies within [-π, π].
        /// </summary>
        private static float WrapAngle(float radians)
        {
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }

        /// <summary>
        /// Rebuilds every instance matrix from the state left by the last Update, then draws all
        /// bodies and all legs with one instanced call each.
        /// </summary>
        public void Draw(Matrix viewMatrix, Matrix projectionMatrix)
        {
            // Array.Resize allocates on first use and keeps both arrays sized to the current cow
            // count.
            Array.Resize(ref bovineModelTransforms, bovinePositions.Count);
            Array.Resize(ref bovineLegModelTransforms, bovinePositions.Count * 4);

            for (int i = 0; i < bovinePositions.Count; i++)
            {
                // XNA multiplies row vectors, so each body is scaled by 5, then yawed, then moved
                // to the cow's position.
                bovineModelTransforms[i] = Matrix.Identity *
                    Matrix.CreateScale(5.0f) *
                    Matrix.CreateFromYawPitchRoll(-bovineOrientations[i] + MathHelper.ToRadians(90), 0, 0) *
                    Matrix.CreateTranslation(bovinePositions[i]);

                // Legs get the body's yaw plus their swing angle as pitch, and sit at the rotated
                // offsets worked out in Update.
                bovineLegModelTransforms[4 * i] = Matrix.Identity *
                    Matrix.CreateScale(5.0f) *
                    Matrix.CreateFromYawPitchRoll(-bovineOrientations[i] + MathHelper.ToRadians(90), bovineLegRotations[4 * i], 0) *
                    Matrix.CreateTranslation(bovineLegPositions[4 * i]);

                bovineLegModelTransforms[4 * i + 1] = Matrix.Identity *
                    Matrix.CreateScale(5.0f) *
                    Matrix.CreateFromYawPitchRoll(-bovineOrientations[i] + MathHelper.ToRadians(90), bovineLegRotations[4 * i + 1], 0) *
                    Matrix.CreateTranslation(bovineLegPositions[4 * i + 1]);

                bovineLegModelTransforms[4 * i + 2] = Matrix.Identity *
                    Matrix.CreateScale(5.0f) *
                    Matrix.CreateFromYawPitchRoll(-bovineOrientations[i] + MathHelper.ToRadians(90), bovineLegRotations[4 * i + 2], 0) *
                    Matrix.CreateTranslation(bovineLegPositions[4 * i + 2]);

                bovineLegModelTransforms[4 * i + 3] = Matrix.Identity *
                    Matrix.CreateScale(5.0f) *
                    Matrix.CreateFromYawPitchRoll(-bovineOrientations[i] + MathHelper.ToRadians(90), bovineLegRotations[4 * i + 3], 0) *
                    Matrix.CreateTranslation(bovineLegPositions[4 * i + 3]);
            }

            bovineModel.DrawInstances(bovineModelTransforms, viewMatrix, projectionMatrix);
            bovineLegModel.DrawInstances(bovineLegModelTransforms, viewMatrix, projectionMatrix);
        }
    }
}
