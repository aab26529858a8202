/*
 * Holds the state of one timed level: bottles to collect, a gate that opens once all are gone, a
 * countdown, and win and lose flags. LoadLevel must run first. It resets the flags, picks the map
 * texture and time limit for levelNumber, and calls LoadData, which turns coloured pixels of that
 * texture into bottle and gate positions and sets bottle heights from the height map. Update then
 * runs every frame: it marks bottles touched by avatar boxes, decides failure or completion, runs
 * the clock and gate animation, and raises one-frame events. Draw renders the bottles and gate
 * from that state, DrawOverlays writes the timer, bottle count and banners, and finish is raised 3
 * seconds after failure or completion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;



namespace RENRERA
{
    class Level
    {
        /// <summary>
        /// Counts from 1; it selects the map and time limit in LoadLevel and indexes levelCompleted
        /// at levelNumber - 1.
        /// </summary>
        public int levelNumber;
        public int lastLevelNumber;

        /// <summary>
        /// One entry per level, created by the constructor as lastLevelNumber false values; Update
        /// sets an entry to true on completion and never clears it.
        /// </summary>
        public List<bool> levelCompleted;
        public List<bool> lastLevelCompleted;

        public Texture2D levelMap;
        public Texture2D level1Map;
        public Texture2D level2Map;
        public Texture2D level3Map;
        public Texture2D level4Map;
        public Texture2D level5Map;
        public Texture2D level6Map;
        public Texture2D level7Map;
        public Texture2D level8Map;
        public Texture2D level9Map;
        public Texture2D level10Map;
        public Texture2D level11Map;
        public Texture2D level12Map;

        public Vector3 avatarStartPosition;
        public Vector3 avatarStartRotation;

        public float bottleRemaining;

        public bool started;
        public float startTime;
        public float timeRemaining;
        public bool completed;
        public bool failed;
        public float finishTime;
        public bool finish;

        /// <summary>
        /// One-frame flags: Update clears both at the start of every call and sets them only on the
        /// call where the change happens, so a reader must check them after each Update.
        /// </summary>
        public bool bottleCollectedEvent;
        public bool gateOpenEvent;

        public Texture2D topRightBox;

        public InstancedModel bottleModel;
        /// <summary>
        /// bottlePositions, bottleHit and lastBottleHit are parallel lists sharing one bottle
        /// index; LoadLevel rebuilds the two hit lists to match once LoadData has filled the
        /// positions.
        /// </summary>
        public List<Vector3> bottlePositions;
        public List<bool> bottleHit;
        public List<bool> lastBottleHit;
        /// <summary>
        /// Number (1 to 4) of the avatar that collected a bottle most recently; it keeps its value
        /// across frames until a later collection overwrites it.
        /// </summary>
        public int bottleAvatarNo;
        public Matrix[] bottleModelTransforms;
        public BoundingBox bottleBoundingBox;
        public float bottleRotation;

        public InstancedModel gateModel;
        public Vector3 gatePosition;
        public Matrix[] gateModelTransform;
        public BoundingBox gateBoundingBox;
        public bool gateOpen;
        public bool lastGateOpen;
        /// <summary>
        /// Gate yaw in radians, 90 degrees while closed; Update turns it toward 180 degrees once
        /// gateOpen is set.
        /// </summary>
        public float gateRotation;

        public Texture2D timer;
        public Texture2D bottlePicture;

        public Level()
        {
            levelNumber = 1;
            lastLevelNumber = 12;

            levelCompleted = new List<bool>();
            
            for (int level = 0; level < lastLevelNumber;  level += 1)
            {
                levelCompleted.Add(false);
            }

            gateOpen = false;

            bottleRotation = 0;
        }


        public void LoadLevel(HeightMapInfo heightMapInfo)
        {
            // Every level starts with all state flags cleared and the gate shut; the map fields
            // must already hold textures, because LoadData reads their size and pixels.
            started = false;
            completed = false;
            failed = false;
            finish = false;
            gateOpen = false;

            gateRotation = MathHelper.ToRadians(90);

            //  Level 1

            if (levelNumber == 1)
            {
                // The time allowed grows with the level: 120 for levels 1 to 3, 150 for 4 to 6,
                // 180 for 7 to 9, 210 for 10 and 11, and 240 for 12. Update counts it down by
                // elapsed seconds.
                timeRemaining = 120;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level1Map;

                LoadData(levelMap, heightMapInfo);
            }

            //  Level 2

            if (levelNumber == 2)
            {
                timeRemaining = 120;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level2Map;

                LoadData(levelMap, heightMapInfo);
            }

            //  Level 3

            if (levelNumber == 3)
            {
                timeRemaining = 120;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level3Map;

                LoadData(levelMap, heightMapInfo);
            }



            //  Level 4

            if (levelNumber == 4)
            {
                timeRemaining = 150;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level4Map;

                LoadData(levelMap, heightMapInfo);
            }

            //  Level 5

            if (levelNumber == 5)
            {
                timeRemaining = 150;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level5Map;

                LoadData(levelMap, heightMapInfo);
            }

            //  Level 6

            if (levelNumber == 6)
            {
                timeRemaining = 150;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level6Map;

                LoadData(levelMap, heightMapInfo);
            }



            //  Level 7

            if (levelNumber == 7)
            {
                timeRemaining = 180;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level7Map;

                LoadData(levelMap, heightMapInfo);
            }

            //  Level 8

            if (levelNumber == 8)
            {
                timeRemaining = 180;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level8Map;

                LoadData(levelMap, heightMapInfo);
            }

            //  Level 9

            if (levelNumber == 9)
            {
                timeRemaining = 180;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level9Map;

                LoadData(levelMap, heightMapInfo);
            }



            //  Level 10

            if (levelNumber == 10)
            {
                timeRemaining = 210;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level10Map;

                LoadData(levelMap, heightMapInfo);
            }

            //  Level 11

            if (levelNumber == 11)
            {
                timeRemaining = 210;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level11Map;

                LoadData(levelMap, heightMapInfo);
            }

            //  Level 12

            if (levelNumber == 12)
            {
                timeRemaining = 240;

                avatarStartPosition = new Vector3(50, -250, -350);
                avatarStartRotation = new Vector3(0, 0, 0);

                levelMap = level12Map;

                LoadData(levelMap, heightMapInfo);
            }

            //  General

            bottleRemaining = bottlePositions.Count;

            // A levelNumber outside 1 to 12 skips LoadData, so bottlePositions keeps the previous
            // level's list. Both hit lists are made fresh with one false per bottle, so their
            // indices line up with bottlePositions.
            bottleHit = new List<bool>();
            lastBottleHit = new List<bool>();

            for (int bottle = 0; bottle < bottlePositions.Count; bottle += 1) { bottleHit.Add(false); lastBottleHit.Add(false); }

        }




        /// Loads the bottle positions and the gate position from the colours of the level map
        public void LoadData(Texture2D levelMap, HeightMapInfo heightMapInfo )
        {

            //  declaration variables
            int mapWidth = levelMap.Width;
            int mapHeight = levelMap.Height;

            // GetData fills the array row by row, so pixel (x, y) sits at x + y * mapWidth.
            Color[] levelPixelColors = new Color[mapWidth * mapHeight];
            levelMap.GetData<Color>(levelPixelColors);


            // Each pixel step maps to 20 world units along X and Z.
            int distanceBetweenVertices = 20;

            // Add Bottles for levels
            // Work out the position for the bottle to be stored in
            bottlePositions = new List<Vector3>();

            // The scan runs column by column, with x outer and y inner. A pixel with red 0 and
            // green above 10 is a bottle, one with red 0 and blue above 10 is the gate, and a
            // single pixel can be both.
            for (int x = 0; x < mapWidth; x++)
                for (int y = 0; y < mapHeight; y++)
                {
                    if (levelPixelColors[x + (y * mapWidth)].G > 10 && levelPixelColors[x + (y * mapWidth)].R == 0)
                    {
                        // Example on a map 32 pixels high: pixel (3, 5) becomes X 60 and Z -640 -
                        // 150 + 100 = -690; the Y of -250 is replaced by the height pass below.
                        bottlePositions.Add(new Vector3(distanceBetweenVertices * x, -250, (mapHeight * -distanceBetweenVertices) - 150 + (distanceBetweenVertices * y)));

                    }

                    if (levelPixelColors[x + (y * mapWidth)].B > 10 && levelPixelColors[x + (y * mapWidth)].R == 0)
                    {
                            // The gate's X is fixed at 20 * 59 = 1180 whatever column the pixel is
                            // in, and only the row sets Z. If several gate pixels exist the last
                            // one scanned wins, and with none gatePosition keeps its previous
                            // value. Its Y stays at -250 because no height pass touches it.
                            gatePosition = new Vector3(distanceBetweenVertices * 59, -250, mapHeight * -distanceBetweenVertices + (distanceBetweenVertices * y) - 177 + 20);
                    }
                }

            // Set Y height data
            for (int i = 0; i < bottlePositions.Count; i += 1)
            {
                // Spawn it 5 units above the terrain below
                float y = heightMapInfo.GetHeight(bottlePositions[i]) + 5;

                // Update position
                bottlePositions[i] = new Vector3(bottlePositions[i].X, y, bottlePositions[i].Z);
            }


        }



        /// Updates the level as it beings and start time
        
        public void Update(GameTime gameTime, float totalTime, bool playing1, bool playing2, bool playing3, bool playing4, int playerLives1, int playerLives2, int playerLives3, int playerLives4, Vector3 avatarPosition1, Vector3 avatarPosition2, Vector3 avatarPosition3, Vector3 avatarPosition4, BoundingBox avatarBoundingBox1, BoundingBox avatarBoundingBox2, BoundingBox avatarBoundingBox3, BoundingBox avatarBoundingBox4, Boolean localGame)
        {
            // Cleared first, so the events are true only on the call that sees the change.
            bottleCollectedEvent = false;
            gateOpenEvent = false;

            // The first Update after LoadLevel stamps startTime; the 3-second countdown delay and
            // the "Level Started" banner are measured from it.
            if (!started)
            {
                startTime = totalTime;
                started = true;
            }

            for (int bottle = 0; bottle < bottlePositions.Count; bottle += 1)
            {

                //  Make the bounding box around the bottle
                bottleBoundingBox.Min = new Vector3(-12, 0, -12) + bottlePositions[bottle];		//  bottle is around this
                // The box is 24 units wide and deep, centred on the bottle, and rises 33 units
                // from its base; it is rebuilt for each bottle in turn in the shared field.
                bottleBoundingBox.Max = new Vector3(12, 33, 12) + bottlePositions[bottle];



                //  Check to see if a bottle is already hit
                if (!bottleHit[bottle])
                {

                    // In a local game each joined avatar is tested in order 1 to 4, and the last
                    // one intersecting is recorded as the collector; lives are not checked here.
                    if (localGame == true)
                    {
                        if (playing1 && avatarBoundingBox1.Intersects(bottleBoundingBox))
                        {
                            bottleHit[bottle] = true;
                            bottleAvatarNo = 1;
                        }
                         if (playing2 && avatarBoundingBox2.Intersects(bottleBoundingBox))
                        {
                            bottleHit[bottle] = true;
                            bottleAvatarNo = 2;
                        }
                         if (playing3 && avatarBoundingBox3.Intersects(bottleBoundingBox))
                        {
                            bottleHit[bottle] = true;
                            bottleAvatarNo = 3;
                        }
                         if (playing4 && avatarBoundingBox4.Intersects(bottleBoundingBox))
                        {
                            bottleHit[bottle] = true;
                            bottleAvatarNo = 4;
                        }
                    }
                    // Otherwise only avatar 1's box is tested, without a playing check.
                    if (localGame == false)
                    {
                        if (avatarBoundingBox1.Intersects(bottleBoundingBox))
                        {
                            bottleHit[bottle] = true;
                            bottleAvatarNo = 1;
                        }
                    }
                }
            }

            float bottleCount = 0;
            for (int bottle = 0; bottle < bottlePositions.Count; bottle += 1)
            {
                if (bottleHit[bottle] == true)
                {
                    bottleCount += 1;
                }
            }

            // Failure comes when time has run out, when failed is already set (a latch), or when
            // every slot is either not joined or joined with 0 lives, which also holds when nobody
            // has joined at all.
            if (timeRemaining <= 0 || failed == true || ((playing1 && playerLives1 == 0 || !playing1) &&
                (playing2 && playerLives2 == 0 || !playing2) &&
                (playing3 && playerLives3 == 0 || !playing3) &&
                (playing4 && playerLives4 == 0 || !playing4)))
            {
                // finishTime is stamped only on the first failing call, and finish is raised once
                // more than 3 seconds have passed since then.
                if (failed == false)
                { 
                    finishTime = totalTime;
                }
                failed = true;

                if (totalTime - finishTime > 3)
                {
                    finish = true;
                }
            }

            // A float count; with no bottles on the map it is 0 from the first call.
            bottleRemaining = bottlePositions.Count - bottleCount;

            // Collecting every bottle opens the gate, and a level with no bottles opens it at
            // once. Completion needs a joined avatar past X 1200, just beyond the gate's X of
            // 1180, and once completed is set it keeps this branch latched.
            if (bottleRemaining == 0 && failed == false)
            {
                gateOpen = true;

                if ( (playing1 && avatarPosition1.X > 1200) ||
                    (playing2 && avatarPosition2.X > 1200) ||
                    (playing3 && avatarPosition3.X > 1200) ||
                    (playing4 && avatarPosition4.X > 1200) ||
                     completed == true)
                {
                    if (completed == false)
                    {
                        finishTime = totalTime;
                    }
                    completed = true;
                    
                    // levelCompleted counts from 0, so level 12 writes entry 11.
                    levelCompleted[levelNumber - 1] = true;

                    if (totalTime - finishTime > 3)
                    {
                        finish = true;
                    } 
                }

                else
                {
                    // Between the gate opening and completion the clock keeps running with no
                    // start delay; after completion it stops.
                    timeRemaining -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                }
            }

            else if (totalTime - startTime > 3)
            {
                // Otherwise the clock starts 3 seconds after startTime and keeps falling below 0,
                // even after failure.
                timeRemaining -= (float)gameTime.ElapsedGameTime.TotalSeconds;
            }

            if (gateOpen == true)
            {
                // At 0.01 radians per call, about 157 calls take the gate from 90 to 180 degrees,
                // where the clamp below holds it.
                gateRotation += 0.01f;
            }

            gateRotation = MathHelper.Clamp(gateRotation, MathHelper.ToRadians(90), MathHelper.ToRadians(180));
            // Bottles spin 1.5 degrees per call, a full turn every 240 calls; the angle is never
            // wrapped.
            bottleRotation += MathHelper.ToRadians(1.5f);


            // A bottle counts as newly collected when its flag differs from the copy taken on the
            // last call. The copy is refreshed only after this comparison, so each change is seen
            // exactly once.
            for (int i = 0; i < bottleHit.Count; i += 1)
            {
                if (lastBottleHit[i] != bottleHit[i])
                {
                    bottleCollectedEvent = true;
                }
            }

            for (int i = 0; i < bottleHit.Count; i += 1)
            {
                lastBottleHit[i] = bottleHit[i];
            }

            // Rising edge only: the event fires on the one call where the gate goes from shut to
            // open.
            if (gateOpen == true && lastGateOpen == false)
            {
                gateOpenEvent = true;
            }

            lastGateOpen = gateOpen;
        }



        /// <summary>
        /// Reads bottleHit by the same index as bottlePositions, so it needs a LoadLevel that built
        /// both lists for the same level.
        /// </summary>
        public void Draw( Matrix viewMatrix, Matrix projectionMatrix )
        {
            // Create an array big enough to hold the transform of every bottle created


            Array.Resize(ref bottleModelTransforms, bottlePositions.Count);
            // Array.Resize creates the array when the field is null and keeps one transform per
            // bottle, so each instance index matches its bottle index.
            for (int i = 0; i < bottlePositions.Count; i++)
            {

                if (!bottleHit[i])
                {
                    // Applied left to right: a 25-degree tilt about X, a scale of 5, a spin of
                    // bottleRotation about Y, then a move to the bottle's position.
                    bottleModelTransforms[i] = Matrix.CreateFromYawPitchRoll(0.0f, MathHelper.ToRadians(25), 0) *
                                   Matrix.CreateScale(5) *
                                    Matrix.CreateFromYawPitchRoll(bottleRotation, 0, 0) *
                                    Matrix.CreateTranslation(bottlePositions[i]);




                }

                else
                {
                    // A collected bottle keeps its slot but is scaled to zero, so it collapses to
                    // a point and shows nothing.
                    bottleModelTransforms[i] = Matrix.CreateScale(0);
                }
            }

            // Draw the merged model, handing in an array of the transforms
            bottleModel.DrawInstances(bottleModelTransforms, viewMatrix, projectionMatrix);

            Array.Resize(ref gateModelTransform, 1);
            // The gate is scaled by 3.7, turned by gateRotation about Y, and placed at
            // gatePosition.
            gateModelTransform[0] = Matrix.CreateScale(3.7f) * Matrix.CreateFromYawPitchRoll(gateRotation, 0, 0) *
                                    Matrix.CreateTranslation(gatePosition);

            gateModel.DrawInstances(gateModelTransform, viewMatrix, projectionMatrix);

        }



        /// <summary>
        /// Needs a SpriteBatch on which Begin has already been called; every position comes from
        /// the viewport, so the layout follows the window size.
        /// </summary>
        public void DrawOverlays(GraphicsDeviceManager graphics, SpriteBatch spriteBatch, float totalTime, SpriteFont fontVeryLarge, SpriteFont fontRegular, SpriteFont fontSmall)
        {
            Vector2 timerPosition = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f,
                                                    graphics.GraphicsDevice.Viewport.Height * 0.1f);

            // The timer image sits left of the screen centre, shifted left by its full unscaled
            // width less 15 and down by 15, then drawn at 0.55 scale.
            Vector2 timerTopLeft = timerPosition + new Vector2(-timer.Width + (15), (15));
            spriteBatch.Draw(timer, timerTopLeft, null, new Color(255, 255, 255, 255), 0, Vector2.Zero,
                             0.55f, SpriteEffects.None, 0f);

            String remainingTimeString = " ";
            // Seconds are truncated, so 9.9 shows 9, and any value at or below 0 shows 0.
            if (timeRemaining > 0)
            {
                remainingTimeString = ((int)(timeRemaining)).ToString() + " ";
            }
            else
            {
                remainingTimeString = (0).ToString();
            }

            Vector2 remainingTimeTopLeft = timerTopLeft + new Vector2(25, 4);
            // Each label is drawn twice, dark first and then one pixel lower and to the right in a
            // bright colour, giving a drop shadow; at 10 seconds or less the pair switches to
            // black and red.
            if (timeRemaining > 10)
            {
                spriteBatch.DrawString(fontSmall, remainingTimeString, remainingTimeTopLeft, Color.DarkRed);
                remainingTimeTopLeft = new Vector2(remainingTimeTopLeft.X + 1, remainingTimeTopLeft.Y + 1);
                spriteBatch.DrawString(fontSmall, remainingTimeString, remainingTimeTopLeft, Color.Orange);
            }

            if (timeRemaining <= 10)
            {
                spriteBatch.DrawString(fontSmall, remainingTimeString, remainingTimeTopLeft, Color.Black);
                remainingTimeTopLeft = new Vector2(remainingTimeTopLeft.X + 1, remainingTimeTopLeft.Y + 1);
                spriteBatch.DrawString(fontSmall, remainingTimeString, remainingTimeTopLeft, Color.Red);
            }

            Vector2 bottlePosition = timerPosition + new Vector2(-19, 53);
            spriteBatch.Draw(bottlePicture, bottlePosition, null, new Color(255, 255, 255, 255), 0, Vector2.Zero,
                            1f, SpriteEffects.None, 0f);

            Vector2 remainingBottleTopLeft = bottlePosition + new Vector2(27, 4);
            // bottleRemaining only ever holds whole values, so ToString prints it as a plain
            // number such as 3.
            spriteBatch.DrawString(fontSmall, bottleRemaining.ToString(), remainingBottleTopLeft, Color.DarkRed);
            remainingBottleTopLeft = new Vector2(remainingBottleTopLeft.X + 1, remainingBottleTopLeft.Y + 1);
            spriteBatch.DrawString(fontSmall, bottleRemaining.ToString(), remainingBottleTopLeft, Color.Orange);

            //  Level Started

            if (totalTime - startTime > 1 && totalTime - startTime < 3.5 && failed == false)
            {
                // Shown only from 1 to 3.5 seconds after startTime, and not after failure.
                string message = "Level  Started";
                // Each banner is centred by subtracting half its measured size from the viewport
                // centre, and its bright copy is offset by 2 pixels.
                Vector2 messageSize = fontVeryLarge.MeasureString(message);
                Vector2 messageTopLeft = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f,
                                                     graphics.GraphicsDevice.Viewport.Height * 0.5f) - messageSize / 2;

                // Draw the text
                spriteBatch.DrawString(fontVeryLarge, message, messageTopLeft, Color.DarkRed);
                messageTopLeft = new Vector2(messageTopLeft.X + 2, messageTopLeft.Y + 2);
                spriteBatch.DrawString(fontVeryLarge, message, messageTopLeft, Color.Orange);

            }

            // Shown while the gate is still turning, so it goes away once gateRotation reaches 180
            // degrees, or on completion or failure.
            if (gateOpen == true && gateRotation < MathHelper.ToRadians(180)
                && completed == false && failed == false)
            {
                string message = "Gate  Opened";
                Vector2 messageSize = fontVeryLarge.MeasureString(message);
                Vector2 messageTopLeft = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f,
                                                     graphics.GraphicsDevice.Viewport.Height * 0.5f) - messageSize / 2;

                // Draw the text
                spriteBatch.DrawString(fontVeryLarge, message, messageTopLeft, Color.DarkRed);
                messageTopLeft = new Vector2(messageTopLeft.X + 2, messageTopLeft.Y + 2);
                spriteBatch.DrawString(fontVeryLarge, message, messageTopLeft, Color.Orange);

            }
            // Needs failed to be false, so "Level Complete" and "Game Over" never draw together.
            if (completed == true && failed == false)
            {
                string message = "Level  Complete";

                Vector2 messageSize = fontVeryLarge.MeasureString(message);
                Vector2 messageTopLeft = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f,
                                                     graphics.GraphicsDevice.Viewport.Height * 0.5f) - messageSize / 2;

                // Draw the text
                spriteBatch.DrawString(fontVeryLarge, message, messageTopLeft, Color.DarkRed);
                messageTopLeft = new Vector2(messageTopLeft.X + 2, messageTopLeft.Y + 2);
                spriteBatch.DrawString(fontVeryLarge, message, messageTopLeft, Color.Orange);
            }

            if (failed == true)
            {
                string message = "Game  Over";

                Vector2 messageSize = fontVeryLarge.MeasureString(message);
                Vector2 messageTopLeft = new Vector2(graphics.GraphicsDevice.Viewport.Width * 0.5f,
                                                     graphics.GraphicsDevice.Viewport.Height * 0.5f) - messageSize / 2;

                // Draw the text
                spriteBatch.DrawString(fontVeryLarge, message, messageTopLeft, Color.Black);
                messageTopLeft = new Vector2(messageTopLeft.X + 2, messageTopLeft.Y + 2);
                spriteBatch.DrawString(fontVeryLarge, message, messageTopLeft, Color.Red);
            }
        }
    }
}
