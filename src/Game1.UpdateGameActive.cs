/*
 * Advances one frame of a running level in every game mode. It feeds controller and keyboard state
 * into the input and avatar objects, then updates the bovines, the level, scoring, sounds and
 * camera, in that order. Solo and local multiplayer drive up to four local avatars from four pads,
 * each player with their own lives and score. SystemLink and Live drive only avatar1 locally and
 * fill avatars 2 to 4 from the NetworkData tag of each remote gamer in the session. The remote
 * slot fields are cleared at the start of each networked frame and rebuilt from the session, and
 * the host's packets decide level changes, time remaining, bovine positions and when everyone
 * returns to the menus. Level flags such as bottle collection, gate opening and finishing are read
 * after level.Update runs and turned into points, sound cues and gameState changes.
 */
#region Using Statements
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using CustomAvatarAnimation;
#endregion

namespace RENRERA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Game update

        /// <summary>
        /// Updates the game during the active game state.
        /// </summary>
        /// <param name="gameTime">Game time.</param>
        protected void UpdateGameActive(GameTime gameTime)
        {
            // controlAvatar is set to true at the top of every active frame, and that same value
            // goes to every input and avatar update below, so this method never passes false.
            controlAvatar = true;

            // update avatars
            if (!level.completed)
            {
                // In the local modes each of the four pad slots drives its own input object and
                // avatar, but only while that player has joined and still has lives. A player at
                // zero lives is no longer updated at all.
                if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
                {
                    // player1
                    if (player.playing1 && player.lives1 > 0)
                    {
                        // Input is read before the avatar moves, so AvatarDirection and
                        // AvatarMovementChange hold this frame's pad and keyboard state when
                        // avatar1 uses them. All four players share the single keyboard state.
                        input1.Update(player.gamePadState1, player.lastGamePadState1,
                            keyboardState, lastKeyboardState, controlAvatar);
                        // Local avatars get false in the argument that the networked branch sets
                        // to true for remote avatars. They get blankAvatarDescription where remote
                        // avatars get the description sent in their packet.
                        avatar1.Update(gameTime, totalTime, player.gamer1, player.name1, controlAvatar,
                            heightMapInfo, input1.AvatarDirection, input1.AvatarMovementChange,
                            hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, false,
                            blankAvatarDescription);
                    }

                    // player2
                    if (player.playing2 && player.lives2 > 0)
                    {
                        // Player 2 follows the same order, reading input and then moving the
                        // avatar, with its own pad states, gamer and name.
                        input2.Update(player.gamePadState2, player.lastGamePadState2,
                            keyboardState, lastKeyboardState, controlAvatar);
                        avatar2.Update(gameTime, totalTime, player.gamer2, player.name2, controlAvatar,
                            heightMapInfo, input2.AvatarDirection, input2.AvatarMovementChange,
                            hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, false,
                            blankAvatarDescription);
                    }

                    // player3
                    if (player.playing3 && player.lives3 > 0)
                    {
                        input3.Update(player.gamePadState3, player.lastGamePadState3,
                            keyboardState, lastKeyboardState, controlAvatar);
                        avatar3.Update(gameTime, totalTime, player.gamer3, player.name3, controlAvatar,
                            heightMapInfo, input3.AvatarDirection, input3.AvatarMovementChange,
                            hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, false,
                            blankAvatarDescription);
                    }

                    // player4
                    if (player.playing4 && player.lives4 > 0)
                    {
                        input4.Update(player.gamePadState4, player.lastGamePadState4,
                            keyboardState, lastKeyboardState, controlAvatar);
                        avatar4.Update(gameTime, totalTime, player.gamer4, player.name4, controlAvatar,
                            heightMapInfo, input4.AvatarDirection, input4.AvatarMovementChange,
                            hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, false,
                            blankAvatarDescription);
                    }
                }

                // In networked modes only avatar1 is controlled on this machine, and avatars 2 to
                // 4 mirror the remote gamers found in the session.
                if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
                {
                    // The remote slot fields are reset every frame and then refilled while walking
                    // the session's gamers. A gamer who has left simply stops being assigned:
                    // their slot keeps these defaults (a one-space name, no picture, three lives,
                    // score zero), and its Assigned flag stays false for the later bovine, level
                    // and camera calls.
                    networkPlayer2Assigned = false;
                    networkPlayer3Assigned = false;
                    networkPlayer4Assigned = false;
                    networkPlayer2Name = " ";
                    networkPlayer3Name = " ";
                    networkPlayer4Name = " ";
                    networkPlayer2Picture = null;
                    networkPlayer3Picture = null;
                    networkPlayer4Picture = null;
                    // The local talking flag is cleared as well, and it is set again only when a
                    // local gamer is found in the session below.
                    networkPlayer1Talking = false;
                    networkPlayer2Talking = false;
                    networkPlayer3Talking = false;
                    networkPlayer4Talking = false;
                    networkPlayer2Lives = 3;
                    networkPlayer3Lives = 3;
                    networkPlayer4Lives = 3;
                    networkPlayer2Score = 0;
                    networkPlayer3Score = 0;
                    networkPlayer4Score = 0;

                    // In networked play the one local player can hold any of the four pads, so
                    // controllerNo picks which pad state feeds input1 and avatar1. The four checks
                    // exclude each other, and if controllerNo is outside 1 to 4, no local input is
                    // read this frame.
                    if (player.controllerNo == 1 && player.lives > 0)
                    {
                        input1.Update(player.gamePadState1, player.lastGamePadState1,
                            keyboardState, lastKeyboardState, controlAvatar);
                        avatar1.Update(gameTime, totalTime, player.gamer, player.name, controlAvatar,
                            heightMapInfo, input1.AvatarDirection, input1.AvatarMovementChange,
                            hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, false,
                            blankAvatarDescription);
                    }

                    // Pads 2 to 4 still drive input1 and avatar1, with the unnumbered player.gamer
                    // and player.name, because the local player always fills slot 1 in networked
                    // play.
                    if (player.controllerNo == 2 && player.lives > 0)
                    {
                        input1.Update(player.gamePadState2, player.lastGamePadState2,
                            keyboardState, lastKeyboardState, controlAvatar);
                        avatar1.Update(gameTime, totalTime, player.gamer, player.name, controlAvatar,
                            heightMapInfo, input1.AvatarDirection, input1.AvatarMovementChange,
                            hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, false,
                            blankAvatarDescription);
                    }

                    if (player.controllerNo == 3 && player.lives > 0)
                    {
                        input1.Update(player.gamePadState3, player.lastGamePadState3,
                            keyboardState, lastKeyboardState, controlAvatar);
                        avatar1.Update(gameTime, totalTime, player.gamer, player.name, controlAvatar,
                            heightMapInfo, input1.AvatarDirection, input1.AvatarMovementChange,
                            hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, false,
                            blankAvatarDescription);
                    }

                    if (player.controllerNo == 4 && player.lives > 0)
                    {
                        input1.Update(player.gamePadState4, player.lastGamePadState4,
                            keyboardState, lastKeyboardState, controlAvatar);
                        avatar1.Update(gameTime, totalTime, player.gamer, player.name, controlAvatar,
                            heightMapInfo, input1.AvatarDirection, input1.AvatarMovementChange,
                            hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, false,
                            blankAvatarDescription);
                    }

                    // send player data
                    networking.UpdateGame(totalTime, player.name, avatar1.Description, avatar1.Position,
                        input1.AvatarDirection, input1.AvatarMovementChange, (short)player.lives,
                        (short)player.score, (short)level.levelNumber, level.bottleHit,
                        (short)level.timeRemaining, bovines.bovinePositions, bovines.bovineOrientations,
                        bovines.bovineWanderDirections);

                    // Local state has already been passed to networking.UpdateGame above. So what
                    // goes out this frame reflects avatar1 after its own update but before any
                    // host correction below. All the session reading is skipped while there is no
                    // session.
                    if (networking.networkSession != null)
                    {
                        // Slots are handed out in the order AllGamers lists the gamers. The first
                        // non-local gamer takes slot 2, the next takes slot 3 and the next slot 4,
                        // and any further remote gamer gets no avatar this frame.
                        foreach (NetworkGamer gamer in networking.networkSession.AllGamers)
                        {
                            // The cast uses as, so the code relies on every gamer's Tag already
                            // holding a NetworkData. gamerData is used below without a null check.
                            NetworkData gamerData = gamer.Tag as NetworkData;
                            if (gamer.IsLocal)
                            {
                                // Only the local gamer's voice state goes into
                                // networkPlayer1Talking. Remote talking comes from
                                // gamerData.gamerTalking instead.
                                networkPlayer1Talking = gamer.IsTalking;
                            }

                            // get second networked avatar
                            if (networkPlayer2Assigned == false && !gamer.IsLocal)
                            {
                                // A remote gamer still reporting exactly the level start position
                                // is moved 25 units along X, and the offset is written back into
                                // its NetworkData. This keeps slot 2 off the spot the local avatar
                                // is reset to. Slots 3 and 4 use Z and X plus Z offsets, so the
                                // four start points form a square.
                                if (gamerData.avatarPositionData == level.avatarStartPosition)
                                {
                                    gamerData.avatarPositionData = level.avatarStartPosition + new Vector3(25, 0, 0);
                                }
                                // Small corrections are smoothed and large ones snapped. Within
                                // 100 units the avatar covers 10% of the gap each frame: at X 0
                                // with a reported X of 50 it goes to 5, then 9.5, then 13.55. At
                                // 100 units or more it jumps straight to the reported position.
                                if (Vector3.Distance(avatar2.Position, gamerData.avatarPositionData) < 100)
                                {
                                    float x = MathHelper.Lerp(avatar2.Position.X, gamerData.avatarPositionData.X, 0.1f);
                                    float y = MathHelper.Lerp(avatar2.Position.Y, gamerData.avatarPositionData.Y, 0.1f);
                                    float z = MathHelper.Lerp(avatar2.Position.Z, gamerData.avatarPositionData.Z, 0.1f);
                                    avatar2.Position = new Vector3(x, y, z);
                                }
                                else
                                {
                                    avatar2.Position = gamerData.avatarPositionData;
                                }
                                // Name, picture, region, talking, lives and score are copied from
                                // the packet for the later bovine, level, camera and high-score
                                // code. Setting Assigned sends the next remote gamer in the loop
                                // on to slot 3.
                                networkPlayer2Name = gamerData.gamerName;
                                networkPlayer2Picture = gamerData.gamerPicture;
                                networkPlayer2Region = gamerData.gamerRegion;
                                networkPlayer2Talking = gamerData.gamerTalking;
                                networkPlayer2Lives = gamerData.livesData;
                                networkPlayer2Score = gamerData.scoreData;
                                networkPlayer2Assigned = true;
                                // The remote avatar is driven by the direction and movement change
                                // from its packet, with true in the flag that local avatars get
                                // false for, and with the sender's own avatar description. The
                                // name is the remote one, but the gamer argument is still the
                                // local player.gamer.
                                avatar2.Update(gameTime, totalTime, player.gamer, networkPlayer2Name, controlAvatar,
                                    heightMapInfo, gamerData.avatarDirectionData, gamerData.avatarMovementChangeData,
                                    hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, true,
                                    gamerData.gamerAvatarDescription);
                            }

                            // third
                            else if ((networkPlayer3Assigned == false) && (!gamer.IsLocal))
                            {
                                // Slot 3 repeats the slot 2 steps with its own fields and avatar3,
                                // and offsets a start-position report by 25 units along Z.
                                if (gamerData.avatarPositionData == level.avatarStartPosition)
                                {
                                    gamerData.avatarPositionData = level.avatarStartPosition + new Vector3(0, 0, 25);
                                }
                                if (Vector3.Distance(avatar3.Position, gamerData.avatarPositionData) < 100)
                                {
                                    float x = MathHelper.Lerp(avatar3.Position.X, gamerData.avatarPositionData.X, 0.1f);
                                    float y = MathHelper.Lerp(avatar3.Position.Y, gamerData.avatarPositionData.Y, 0.1f);
                                    float z = MathHelper.Lerp(avatar3.Position.Z, gamerData.avatarPositionData.Z, 0.1f);
                                    avatar3.Position = new Vector3(x, y, z);
                                }
                                else
                                {
                                    avatar3.Position = gamerData.avatarPositionData;
                                }
                                networkPlayer3Name = gamerData.gamerName;
                                networkPlayer3Picture = gamerData.gamerPicture;
                                networkPlayer3Region = gamerData.gamerRegion;
                                networkPlayer3Talking = gamerData.gamerTalking;
                                networkPlayer3Lives = gamerData.livesData;
                                networkPlayer3Score = gamerData.scoreData;
                                networkPlayer3Assigned = true;
                                avatar3.Update(gameTime, totalTime, player.gamer, networkPlayer3Name, controlAvatar,
                                    heightMapInfo, gamerData.avatarDirectionData, gamerData.avatarMovementChangeData,
                                    hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, true,
                                    gamerData.gamerAvatarDescription);
                            }

                            // fourth
                            else if ((networkPlayer4Assigned == false) && (!gamer.IsLocal))
                            {
                                // Slot 4 offsets a start-position report by 25 units on both X and
                                // Z, then blends or snaps avatar4 by the same 100-unit rule.
                                if (gamerData.avatarPositionData == level.avatarStartPosition)
                                {
                                    gamerData.avatarPositionData = level.avatarStartPosition + new Vector3(25, 0, 25);
                                }
                                if (Vector3.Distance(avatar4.Position, gamerData.avatarPositionData) < 100)
                                {
                                    float x = MathHelper.Lerp(avatar4.Position.X, gamerData.avatarPositionData.X, 0.1f);
                                    float y = MathHelper.Lerp(avatar4.Position.Y, gamerData.avatarPositionData.Y, 0.1f);
                                    float z = MathHelper.Lerp(avatar4.Position.Z, gamerData.avatarPositionData.Z, 0.1f);
                                    avatar4.Position = new Vector3(x, y, z);
                                }
                                else
                                {
                                    avatar4.Position = gamerData.avatarPositionData;
                                }
                                networkPlayer4Name = gamerData.gamerName;
                                networkPlayer4Picture = gamerData.gamerPicture;
                                networkPlayer4Region = gamerData.gamerRegion;
                                networkPlayer4Talking = gamerData.gamerTalking;
                                networkPlayer4Lives = gamerData.livesData;
                                networkPlayer4Score = gamerData.scoreData;
                                networkPlayer4Assigned = true;
                                avatar4.Update(gameTime, totalTime, player.gamer, networkPlayer4Name, controlAvatar,
                                    heightMapInfo, gamerData.avatarDirectionData, gamerData.avatarMovementChangeData,
                                    hedges.hedgePositions, level.gateOpen, bovines.bovinePositions, true,
                                    gamerData.gamerAvatarDescription);
                            }

                            // get networked bottleHit data
                            if (!gamer.IsLocal && gamerData.bottleHitData != null)
                            {
                                // Remote bottle hits are merged only when the packet names the
                                // level this machine is on. The check on level.startTime also
                                // makes them wait until more than 3 seconds into that level.
                                if (level.levelNumber == gamerData.levelNoData &&
                                    totalTime > level.startTime + 3.0f)
                                {
                                    for (int bh = 0; bh < level.bottleHit.Count; bh++)
                                    {
                                        // The merge only ever sets flags: a bottle that any gamer
                                        // reports as hit becomes hit here, and this loop never
                                        // clears one. The count check lets a shorter remote list
                                        // cover just its first bottles; for example, 4 remote
                                        // flags against 6 local bottles leaves indices 4 and 5
                                        // untouched.
                                        if (gamerData.bottleHitData.Count > bh &&
                                            gamerData.bottleHitData[bh] == true)
                                        {
                                            level.bottleHit[bh] = true;
                                        }
                                    }
                                }
                            }

                            // get host game data
                            if (gamer.IsHost && !gamer.IsLocal)
                            {
                                // player quit game, go back to main menu
                                if (gamerData.hostLevelNoData == 0)
                                {
                                    // A host level number of 0 is treated as the host having left.
                                    // This machine records its own score and the three remote
                                    // slots in the table for its mode, saves, and returns to the
                                    // players screen. A slot not assigned this frame still holds
                                    // the one-space name and zero score set at the top.
                                    if (gameMode == GameMode.SystemLink)
                                    {
                                        linkHighScores.AddNewScore(player.name, (int)player.score);
                                        linkHighScores.AddNewScore(networkPlayer2Name, networkPlayer2Score);
                                        linkHighScores.AddNewScore(networkPlayer3Name, networkPlayer3Score);
                                        linkHighScores.AddNewScore(networkPlayer4Name, networkPlayer4Score);
                                        SaveGame();
                                    }
                                    if (gameMode == GameMode.Live)
                                    {
                                        liveHighScores.AddNewScore(player.name, (int)player.score);
                                        liveHighScores.AddNewScore(networkPlayer2Name, networkPlayer2Score);
                                        liveHighScores.AddNewScore(networkPlayer3Name, networkPlayer3Score);
                                        liveHighScores.AddNewScore(networkPlayer4Name, networkPlayer4Score);
                                        SaveGame();
                                    }
                                    level.levelNumber = 0; // resets avatar
                                    gameState = GameState.PlayersScreen;
                                }

                                // load next level
                                if (gamerData.hostLevelNoData > 0)
                                {
                                    // loads level if not completed yet and more than 6 seconds since finished earlier level
                                    if (gamerData.hostLevelNoData != level.levelNumber && totalTime > level.finishTime + 6.0f)
                                    {
                                        level.levelNumber = gamerData.hostLevelNoData;
                                        // A host level number past lastLevelNumber wraps to 1; for
                                        // example, 11 with lastLevelNumber 10 loads level 1. This
                                        // matches the local wrap after a completed level further
                                        // down.
                                        if (level.levelNumber > level.lastLevelNumber)
                                        {
                                            level.levelNumber = 1;
                                        }
                                        // Once the local number matches the host's, the inequality
                                        // above stops this branch from firing again.
                                        gameState = GameState.LoadLevel;
                                    }

                                    // timeRemaining
                                    if (gamerData.hostUpdated)
                                    {
                                        // Remaining time is taken from the host only while
                                        // hostUpdated is set. That flag is cleared at the end of
                                        // this host block, so each setting of it is applied once,
                                        // and frames without it leave level.timeRemaining to the
                                        // local code.
                                        level.timeRemaining = gamerData.hostTimeRemainingData;
                                    }
                                }

                                // bovine data
                                if (gamerData.bovinePositionsData != null &&
                                    gamerData.bovineOrientationsData != null &&
                                    level.levelNumber == gamerData.hostLevelNoData)
                                {
                                    // Bovines follow the host only when both lists have arrived
                                    // and the host is on the same level. The index stays below
                                    // both position counts. bovineOrientationsData and the local
                                    // bovineOrientations are read at the same index, so both must
                                    // be at least as long as the position lists whenever
                                    // bovinesUpdated is set.
                                    for (int b = 0; b < bovines.bovinePositions.Count; b++)
                                    {
                                        if (gamerData.bovinePositionsData.Count > b &&
                                            bovines.bovinePositions.Count > b)
                                        {
                                            // Bovines blend more slowly than avatars. Within 100
                                            // units each frame covers 3% of the gap on X and Z and
                                            // 3.1% on Y, so a 40-unit gap on X shrinks to 38.8. At
                                            // 100 units or more the bovine snaps to the host's
                                            // position.
                                            if (Vector3.Distance(bovines.bovinePositions[b], gamerData.bovinePositionsData[b]) < 100)
                                            {
                                                float x = MathHelper.Lerp(bovines.bovinePositions[b].X, gamerData.bovinePositionsData[b].X, 0.03f);
                                                float y = MathHelper.Lerp(bovines.bovinePositions[b].Y, gamerData.bovinePositionsData[b].Y, 0.031f);
                                                float z = MathHelper.Lerp(bovines.bovinePositions[b].Z, gamerData.bovinePositionsData[b].Z, 0.03f);
                                                bovines.bovinePositions[b] = new Vector3(x, y, z);
                                            }
                                            else
                                            {
                                                bovines.bovinePositions[b] = gamerData.bovinePositionsData[b];
                                            }

                                            // Orientations are never blended, only replaced, and
                                            // only on frames where bovinesUpdated is set.
                                            if (gamerData.bovinesUpdated)
                                            {
                                                bovines.bovineOrientations[b] = gamerData.bovineOrientationsData[b];
                                            }
                                        }
                                    }
                                }

                                // Both flags are cleared on the shared NetworkData after each host
                                // packet is read. This is what makes the hostUpdated and
                                // bovinesUpdated checks above act once each time a flag is set.
                                gamerData.hostUpdated = false;
                                gamerData.bovinesUpdated = false;
                            } // host
                        }
                    } // session
                } // sysLink or live

                // update bovines
                if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
                {
                    // The local modes pass each player's joined flag, lives and avatar position,
                    // and true in the last argument where networked play passes false.
                    // bovineChasingEvent is read right after this call.
                    bovines.Update(player.playing1, player.playing2, player.playing3, player.playing4,
                        player.lives1, player.lives2, player.lives3, player.lives4,
                        avatar1.Position, avatar2.Position, avatar3.Position, avatar4.Position, hedges.hedgePositions,
                        level.gateOpen, true);

                    // moo
                    if (bovines.bovineChasingEvent)
                    {
                        // The moo cue plays on each frame where bovineChasingEvent is set after
                        // the update.
                        soundBank.PlayCue("moo");
                    }

                    // avatar lives lost
                    if (avatar1.liveLost && player.lives1 > 0)
                    {
                        // A lost life is handled only while lives remain. The avatar returns to
                        // the level's start position and rotation, and its facing matrix is
                        // rebuilt from the new Y rotation so its heading matches. Then one life is
                        // taken and liveLost is cleared, so the same hit is not counted twice.
                        // With lives1 at 1 this leaves 0, and the player is then skipped at the
                        // top of this method.
                        soundBank.PlayCue("hit");
                        avatar1.Position = level.avatarStartPosition;
                        avatar1.Rotation = level.avatarStartRotation;
                        avatar1.FacingMatrix = Matrix.CreateRotationY(avatar1.Rotation.Y);
                        player.lives1--;
                        avatar1.liveLost = false;
                        // The second SetVibration argument carries the player number, 1 to 4 in
                        // these four blocks and controllerNo in the networked one.
                        vibration.SetVibration(totalTime, 1.0f, 0.5f, 1.0f);
                    }
                    if (avatar2.liveLost && player.lives2 > 0)
                    {
                        soundBank.PlayCue("hit");
                        avatar2.Position = level.avatarStartPosition;
                        avatar2.Rotation = level.avatarStartRotation;
                        avatar2.FacingMatrix = Matrix.CreateRotationY(avatar2.Rotation.Y);
                        player.lives2--;
                        avatar2.liveLost = false;
                        vibration.SetVibration(totalTime, 2.0f, 0.5f, 1.0f);
                    }
                    if (avatar3.liveLost && player.lives3 > 0)
                    {
                        soundBank.PlayCue("hit");
                        avatar3.Position = level.avatarStartPosition;
                        avatar3.Rotation = level.avatarStartRotation;
                        avatar3.FacingMatrix = Matrix.CreateRotationY(avatar3.Rotation.Y);
                        player.lives3--;
                        avatar3.liveLost = false;
                        vibration.SetVibration(totalTime, 3.0f, 0.5f, 1.0f);
                    }
                    if (avatar4.liveLost && player.lives4 > 0)
                    {
                        soundBank.PlayCue("hit");
                        avatar4.Position = level.avatarStartPosition;
                        avatar4.Rotation = level.avatarStartRotation;
                        avatar4.FacingMatrix = Matrix.CreateRotationY(avatar4.Rotation.Y);
                        player.lives4--;
                        avatar4.liveLost = false;
                        vibration.SetVibration(totalTime, 4.0f, 0.5f, 1.0f);
                    }
                }
                if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
                {
                    // Networked play always marks slot 1 as present with player.lives. It uses
                    // this frame's Assigned flags and the packet lives for slots 2 to 4, and
                    // passes false in the last argument.
                    bovines.Update(true, networkPlayer2Assigned, networkPlayer3Assigned, networkPlayer4Assigned,
                        player.lives, networkPlayer2Lives, networkPlayer3Lives, networkPlayer4Lives,
                        avatar1.Position, avatar2.Position, avatar3.Position, avatar4.Position,
                        hedges.hedgePositions, level.gateOpen, false);

                    // moo
                    if (bovines.bovineChasingEvent)
                    {
                        soundBank.PlayCue("moo");
                    }

                    // avatar lives
                    if (avatar1.liveLost && player.lives > 0)
                    {
                        // Only the local avatar1 can lose a life on this machine; remote slots'
                        // lives are only read from their packets.
                        soundBank.PlayCue("hit");
                        avatar1.Position = level.avatarStartPosition;
                        avatar1.Rotation = level.avatarStartRotation;
                        avatar1.FacingMatrix = Matrix.CreateRotationY(avatar1.Rotation.Y);
                        player.lives--;
                        avatar1.liveLost = false;
                        // Rumble goes to the pad index the local player is actually holding.
                        vibration.SetVibration(totalTime, player.controllerNo, 0.5f, 1.0f);
                    }
                }
            } // level not completed
            else if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
            {
                // send player data
                networking.UpdateGame(totalTime, player.name, avatar1.Description, avatar1.Position,
                    input1.AvatarDirection, input1.AvatarMovementChange, (short)player.lives,
                    (short)player.score, (short)level.levelNumber, level.bottleHit,
                    (short)level.timeRemaining, bovines.bovinePositions, bovines.bovineOrientations,
                    bovines.bovineWanderDirections);
            }

            // update level
            if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
            {
                // The level is updated after avatars and bovines have moved, so it gets this
                // frame's positions and bounding boxes. The level flags it leaves (bottleAvatarNo,
                // bottleCollectedEvent, gateOpenEvent, finish, completed, failed) are acted on
                // further down.
                level.Update(gameTime, totalTime, player.playing1, player.playing2, player.playing3, player.playing4,
                        player.lives1, player.lives2, player.lives3, player.lives4,
                        avatar1.Position, avatar2.Position, avatar3.Position, avatar4.Position,
                        avatar1.BoundingBox, avatar2.BoundingBox, avatar3.BoundingBox, avatar4.BoundingBox,
                        true);

                // check for 500 point increment to increase lives
                if (player.playing1 && player.score1 > player.liveScore1 + 500)
                {
                    // An extra life comes each time a score passes the next 500 mark above
                    // liveScore1. With liveScore1 at 0, a score1 of 501 grants a life and moves
                    // liveScore1 to 500, and the next life comes above 1000; a score of exactly
                    // 500 does not count. At three lives no life is added but liveScore1 still
                    // advances, and a jump of several hundred points is worked off one 500 step
                    // per frame.
                    if (player.lives1 < 3)
                    {
                        player.lives1++;
                        soundBank.PlayCue("lifeUp");
                    }
                    player.liveScore1 += 500;
                }
                if (player.playing2 && player.score2 > player.liveScore2 + 500)
                {
                    if (player.lives2 < 3)
                    {
                        player.lives2++;
                        soundBank.PlayCue("lifeUp");
                    }
                    player.liveScore2 += 500;
                }
                if (player.playing3 && player.score3 > player.liveScore3 + 500)
                {
                    if (player.lives3 < 3)
                    {
                        player.lives3++;
                        soundBank.PlayCue("lifeUp");
                    }
                    player.liveScore3 += 500;
                }
                if (player.playing4 && player.score4 > player.liveScore4 + 500)
                {
                    if (player.lives4 < 3)
                    {
                        player.lives4++;
                        soundBank.PlayCue("lifeUp");
                    }
                    player.liveScore4 += 500;
                }
            }

            if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
            {
                // The networked level update mirrors the bovine call. Slot 1 is present with the
                // local lives, slots 2 to 4 come from this frame's assignments, and the last
                // argument is false.
                level.Update(gameTime, totalTime, true, networkPlayer2Assigned, networkPlayer3Assigned, networkPlayer4Assigned,
                        player.lives, networkPlayer2Lives, networkPlayer3Lives, networkPlayer4Lives,
                        avatar1.Position, avatar2.Position, avatar3.Position, avatar4.Position,
                        avatar1.BoundingBox, avatar2.BoundingBox, avatar3.BoundingBox, avatar4.BoundingBox,
                        false);

                // check for 500 point increment to increase lives
                if (player.score > player.liveScore + 500)
                {
                    // The networked bonus life uses the same 500 step and the same cap of three,
                    // tracked by the single player.liveScore.
                    if (player.lives < 3)
                    {
                        player.lives++;
                        soundBank.PlayCue("lifeUp");
                    }
                    player.liveScore += 500;
                }
            }

            // play bottle collected sound
            if (level.bottleCollectedEvent)
            {
                // The collected and unlock cues only read level flags, so each one plays on
                // whatever frames the level leaves its flag set.
                soundBank.PlayCue("collected");
            }

            // play gate open sound
            if (level.gateOpenEvent)
            {
                soundBank.PlayCue("unlock");
            }

            // play victory sound
            if (level.completed && totalTime < level.finishTime + 1.0f)
            {
                // Victory and fail cues play on frames less than one second after
                // level.finishTime, once the level is marked completed or failed.
                soundBank.PlayCue("victory");
            }

            // play fail sound
            if (level.failed && totalTime < level.finishTime + 1.0f)
            {
                soundBank.PlayCue("fail");
            }

            // tick tock tick tock
            if (level.timeRemaining < 10.8 && level.timeRemaining > 10.7) { soundBank.PlayCue("tick"); }
            // Together with the 10.8 check above, these ten checks give a tick in each of the last
            // ten seconds. A tick plays on any frame where timeRemaining lies strictly between n.7
            // and n.8, for n from 10 down to 1, and none plays below 1.7.
            if (level.timeRemaining < 9.8 && level.timeRemaining > 9.7) { soundBank.PlayCue("tick"); }
            if (level.timeRemaining < 8.8 && level.timeRemaining > 8.7) { soundBank.PlayCue("tick"); }
            if (level.timeRemaining < 7.8 && level.timeRemaining > 7.7) { soundBank.PlayCue("tick"); }
            if (level.timeRemaining < 6.8 && level.timeRemaining > 6.7) { soundBank.PlayCue("tick"); }
            if (level.timeRemaining < 5.8 && level.timeRemaining > 5.7) { soundBank.PlayCue("tick"); }
            if (level.timeRemaining < 4.8 && level.timeRemaining > 4.7) { soundBank.PlayCue("tick"); }
            if (level.timeRemaining < 3.8 && level.timeRemaining > 3.7) { soundBank.PlayCue("tick"); }
            if (level.timeRemaining < 2.8 && level.timeRemaining > 2.7) { soundBank.PlayCue("tick"); }
            if (level.timeRemaining < 1.8 && level.timeRemaining > 1.7) { soundBank.PlayCue("tick"); }

            // add remaining time to score
            if (level.finish)
            {
                // level.finish turns the remaining whole seconds, doubled, into score for each
                // living player. The int cast happens before the multiply, so 12.9 seconds left
                // gives 12 * 2 = 24 points.
                if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
                {
                    if (player.playing1 && player.lives1 > 0)
                    {
                        player.score1 += (int)level.timeRemaining * 2;
                    }
                    if (player.playing2 && player.lives2 > 0)
                    {
                        player.score2 += (int)level.timeRemaining * 2;
                    }
                    if (player.playing3 && player.lives3 > 0)
                    {
                        player.score3 += (int)level.timeRemaining * 2;
                    }
                    if (player.playing4 && player.lives4 > 0)
                    {
                        player.score4 += (int)level.timeRemaining * 2;
                    }
                }
                if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
                {
                    // Networked play awards the time bonus only to the local player; remote scores
                    // come from their packets.
                    if (player.lives > 0)
                    {
                        player.score += (int)level.timeRemaining * 2;
                    }
                }

                // Clearing started and finish makes this block run once per finish instead of
                // adding the bonus again on the next frame.
                level.started = false;
                level.finish = false;

                // In trial mode a completed level leads to the Purchase state instead of the next
                // level. A failed one ends the run at the main menu after recording each joined
                // player's numbered score in soloHighScores.
                if (trialMode)
                {
                    menuSelection = 1;
                    if (level.completed)
                    {
                        gameState = GameState.Purchase;
                    }
                    else
                    {
                        gameState = GameState.MainMenu;
                        if (player.playing1) { soloHighScores.AddNewScore(player.name1, (int)player.score1); }
                        if (player.playing2) { soloHighScores.AddNewScore(player.name2, (int)player.score2); }
                        if (player.playing3) { soloHighScores.AddNewScore(player.name3, (int)player.score3); }
                        if (player.playing4) { soloHighScores.AddNewScore(player.name4, (int)player.score4); }
                        SaveGame();
                    }
                }
                else
                {
                    // level completed
                    if (level.completed)
                    {
                        // A completed level moves to the next number and wraps past
                        // lastLevelNumber back to 1, the same rule used when following the host.
                        level.levelNumber++;
                        if (level.levelNumber > level.lastLevelNumber)
                        {
                            level.levelNumber = 1;
                        }
                        gameState = GameState.LoadLevel;
                    }
                    else
                    {
                        // A failed level ends the run in the local modes. Solo returns to the main
                        // menu and records in soloHighScores, while LocalMulti returns to the
                        // players screen and records in multiHighScores.
                        if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
                        {
                            if (gameMode == GameMode.Solo)
                            {
                                // no players left
                                gameState = GameState.MainMenu;
                                if (player.playing1) { soloHighScores.AddNewScore(player.name1, (int)player.score1); }
                                if (player.playing2) { soloHighScores.AddNewScore(player.name2, (int)player.score2); }
                                if (player.playing3) { soloHighScores.AddNewScore(player.name3, (int)player.score3); }
                                if (player.playing4) { soloHighScores.AddNewScore(player.name4, (int)player.score4); }
                                SaveGame();
                            }
                            if (gameMode == GameMode.LocalMulti)
                            {
                                // no players left
                                gameState = GameState.PlayersScreen;
                                if (player.playing1) { multiHighScores.AddNewScore(player.name1, (int)player.score1); }
                                if (player.playing2) { multiHighScores.AddNewScore(player.name2, (int)player.score2); }
                                if (player.playing3) { multiHighScores.AddNewScore(player.name3, (int)player.score3); }
                                if (player.playing4) { multiHighScores.AddNewScore(player.name4, (int)player.score4); }
                                SaveGame();
                            }
                        }
                        if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
                        {
                            // On failure in networked play, only the machine hosting the session
                            // records the four scores and goes to the players screen. Other
                            // machines take no step here; they leave through the host level 0
                            // check above once a host packet carries that value.
                            if (networking.networkHostLocal)
                            {
                                if (gameMode == GameMode.SystemLink)
                                {
                                    linkHighScores.AddNewScore(player.name, (int)player.score);
                                    linkHighScores.AddNewScore(networkPlayer2Name, networkPlayer2Score);
                                    linkHighScores.AddNewScore(networkPlayer3Name, networkPlayer3Score);
                                    linkHighScores.AddNewScore(networkPlayer4Name, networkPlayer4Score);
                                    SaveGame();
                                }
                                if (gameMode == GameMode.Live)
                                {
                                    liveHighScores.AddNewScore(player.name, (int)player.score);
                                    liveHighScores.AddNewScore(networkPlayer2Name, networkPlayer2Score);
                                    liveHighScores.AddNewScore(networkPlayer3Name, networkPlayer3Score);
                                    liveHighScores.AddNewScore(networkPlayer4Name, networkPlayer4Score);
                                    SaveGame();
                                }
                                level.levelNumber = 0; // resets avatar
                                gameState = GameState.PlayersScreen;
                            }
                        }
                    }
                }

                // fade in
                fadeIn = 250;
                // fadeIn and fadeInDelay restart the fade after every finish, whichever branch was
                // taken; the cancel and no-session paths below set the same pair.
                fadeInDelay = 0.5f;
            }

            // bottle collected, add 100 points
            if (level.bottleAvatarNo > 0)
            {
                // bottleAvatarNo holds the number, 1 to 4, of the avatar that collected a bottle.
                // It is reset to 0 after scoring, so each collection pays 100 points once.
                if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
                {
                    if (level.bottleAvatarNo == 1) { player.score1 += 100; }
                    if (level.bottleAvatarNo == 2) { player.score2 += 100; }
                    if (level.bottleAvatarNo == 3) { player.score3 += 100; }
                    if (level.bottleAvatarNo == 4) { player.score4 += 100; }
                    level.bottleAvatarNo = 0;
                }
                if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
                {
                    // In networked play only avatar1 is local, so only a value of 1 scores here;
                    // other values are reset without points.
                    if (level.bottleAvatarNo == 1) { player.score += 100; }
                    level.bottleAvatarNo = 0;
                }
            }

            // camera
            if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
            {
                // In the local modes the camera distance comes from the input object for the pad
                // in player.controllerNo. It stays 0 if controllerNo is outside 1 to 4, the same
                // value networked play always passes.
                float cameraDistance = 0.0f;
                if (player.controllerNo == 1)
                {
                    cameraDistance = input1.CameraDistance;
                }
                if (player.controllerNo == 2)
                {
                    cameraDistance = input2.CameraDistance;
                }
                if (player.controllerNo == 3)
                {
                    cameraDistance = input3.CameraDistance;
                }
                if (player.controllerNo == 4)
                {
                    cameraDistance = input4.CameraDistance;
                }

                // The camera is updated after everything above, so it works from this frame's
                // avatar positions and completed and failed state, along with the height map and
                // gate position.
                camera.Update(totalTime,
                    player.playing1, player.playing2, player.playing3, player.playing4, cameraDistance,
                    player.lives1, player.lives2, player.lives3, player.lives4,
                    avatar1.Position, avatar2.Position, avatar3.Position, avatar4.Position,
                    heightMapInfo,
                    level.completed, level.failed, level.gatePosition);
            }
            if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
            {
                camera.Update(totalTime,
                    true, networkPlayer2Assigned, networkPlayer3Assigned, networkPlayer4Assigned, 0.0f,
                    player.lives, networkPlayer2Lives, networkPlayer3Lives, networkPlayer4Lives,
                    avatar1.Position, avatar2.Position, avatar3.Position, avatar4.Position,
                    heightMapInfo,
                    level.completed, level.failed, level.gatePosition);
            }

            // offer purchase in trial mode
            if (player.gamePadState.Buttons.X == ButtonState.Pressed &&
                player.lastGamePadState.Buttons.X == ButtonState.Released ||
                (keyboardState.IsKeyDown(Keys.Escape) && lastKeyboardState.IsKeyUp(Keys.Escape)))
            {
                // Buttons are edge-detected against last frame's state, so a held X or Escape
                // fires only once. && binds tighter than ||, so either a fresh pad X or a fresh
                // Escape qualifies, and outside trial mode the press does nothing here. These
                // checks read the unnumbered player.gamePadState, not the per-slot pad states.
                if (trialMode)
                {
                    soundBank.PlayCue("select");
                    showBuyGame = true;
                }
            }

            // cancel level
            if (player.gamePadState.Buttons.Start == ButtonState.Pressed &&
                player.lastGamePadState.Buttons.Start == ButtonState.Released ||
                player.gamePadState.Buttons.Back == ButtonState.Pressed &&
                player.lastGamePadState.Buttons.Back == ButtonState.Released ||
                (keyboardState.IsKeyDown(Keys.Escape) && lastKeyboardState.IsKeyUp(Keys.Escape)))
            {
                // Local modes switch to LevelCancel with a fresh fade. Networked modes only raise
                // networkGameLeaveScreen and keep running the session this frame.
                soundBank.PlayCue("select");
                menuSelection = 1;
                if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
                {
                    gameState = GameState.LevelCancel;
                    fadeIn = 250;
                    fadeInDelay = 0.5f;
                }
                if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
                {
                    networkGameLeaveScreen = true;
                }
            }

            // exit if no session
            if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
            {
                // When the session is gone, the game waits until 5 seconds past
                // networking.endTime, then returns to the main menu, clears networkGameLeaveScreen
                // and restarts the fade.
                if (networking.networkSession == null && totalTime > networking.endTime + 5.0f)
                {
                    soundBank.PlayCue("select");
                    menuSelection = 1;
                    gameState = GameState.MainMenu;
                    networkGameLeaveScreen = false;
                    // start fade in
                    fadeIn = 250;
                    fadeInDelay = 0.5f;
                }
            }

            // return to main menu if local player not signed in
            if (gameMode == GameMode.Live && !player.canPlayOnline)
            {
                // This check runs every frame in Live mode after the rest of the update has
                // already run. A player who cannot play online is passed on to UpdateNoOnlinePlay.
                UpdateNoOnlinePlay();
            }

            // player gamer null
            if (gameMode == GameMode.SystemLink && player.gamer == null)
            {
                // In SystemLink a null player.gamer hands the end of the frame to
                // UpdateNoSystemLinkPlay, again after everything above has run.
                UpdateNoSystemLinkPlay();
            }
        }

        #endregion
    }
}
