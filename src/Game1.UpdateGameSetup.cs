/*
 * Drives the setup screens that come before play: the mode menu, the network lobby, the players
 * screen and the level load. Each method reads edge-detected pad and keyboard input and moves the
 * flow on by assigning gameState. The methods share menuSelection, gameMode, the player's playing
 * flags, the networking request flags and the fadeIn/fadeInDelay pair. The usual order is
 * ModeSelect, then Lobby (network modes only), then PlayersScreen (not for Solo), then LoadLevel,
 * which ends in GameActive. Input is handled only while fadeIn is below 150, and each screen
 * change sets it to 250, so a new screen ignores input until fadeIn has dropped back under 150.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using EasyStorage;
using CustomAvatarAnimation;

namespace RENRERA
{
    public partial class Game1 : Microsoft.Xna.Framework.Game
    {
        #region Declarations

        // Game information
        #endregion

        #region Update Methods

        protected void UpdateModeSelect(GameTime gameTime)
        {
            // Move the background
            menuBackgroundCtrl.SetMoveLeftRight();
            menuBackgroundCtrl.Update(gameTime);
            menuBackgroundCtrl.StartMoving();

            // Update our menu screen
            if (fadeIn < 150)
            {
                // Each check needs the control pressed now and released in the previous frame's
                // state, so holding Up moves the cursor one step, not once per frame. The stick
                // counts only when Y crosses above 0.5 from below. Down below mirrors this at
                // -0.5.
                if ((player.gamePadState.DPad.Up == ButtonState.Pressed && player.lastGamePadState.DPad.Up == ButtonState.Released) ||
                (player.gamePadState.ThumbSticks.Left.Y > 0.5f && player.lastGamePadState.ThumbSticks.Left.Y < 0.5f) ||
                (keyboardState.IsKeyDown(Keys.Up) && lastKeyboardState.IsKeyUp(Keys.Up)))
                {
                    soundBank.PlayCue("move");
                    menuSelection--;
                }
                if ((player.gamePadState.DPad.Down == ButtonState.Pressed && player.lastGamePadState.DPad.Down == ButtonState.Released) ||
                    (player.gamePadState.ThumbSticks.Left.Y < -0.5f && player.lastGamePadState.ThumbSticks.Left.Y > -0.5f) ||
                    (keyboardState.IsKeyDown(Keys.Down) && lastKeyboardState.IsKeyUp(Keys.Down)))
                {
                    soundBank.PlayCue("move");
                    menuSelection++;
                }
                // menuSelection is a float holding 1 to 4, and these two lines wrap it. Up from 1
                // gives 0, which becomes 4; Down from 4 gives 5, which becomes 1. The exact ==
                // tests below work because the value only moves by 1 from whole numbers.
                if (menuSelection <= 0.0f) menuSelection = 4.0f;
                if (menuSelection >= 5.0f) menuSelection = 1.0f;
                // Option 1 starts Solo straight into LoadLevel at level 1 and skips the lobby and
                // the players screen.
                if (menuSelection == 1.0f &&
                    ((player.gamePadState.Buttons.A == ButtonState.Pressed &&
                    player.lastGamePadState.Buttons.A == ButtonState.Released) ||
                    (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))))
                {
                    soundBank.PlayCue("select");
                    // This sets exactly one playing flag to true, the one matching controllerNo.
                    // For example, controllerNo 3 gives playing3 true and the other three false. A
                    // controllerNo outside 1 to 4 leaves all four false.
                    if (player.controllerNo == 1) player.playing1 = true;
                    else player.playing1 = false;
                    if (player.controllerNo == 2) player.playing2 = true;
                    else player.playing2 = false;
                    if (player.controllerNo == 3) player.playing3 = true;
                    else player.playing3 = false;
                    if (player.controllerNo == 4) player.playing4 = true;
                    else player.playing4 = false;
                    gameMode = GameMode.Solo;
                    gameState = GameState.LoadLevel;
                    level.levelNumber = 1;
                    // A fadeIn of 250 is above the 150 input gate, so the next screen ignores
                    // input until fadeIn falls under 150 again. It is paired here with a
                    // fadeInDelay of 0.5.
                    fadeIn = 250;
                    fadeInDelay = 0.5f;
                }
                if (menuSelection == 2.0f &&
                    ((player.gamePadState.Buttons.A == ButtonState.Pressed &&
                    player.lastGamePadState.Buttons.A == ButtonState.Released) ||
                    (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))))
                {
                    soundBank.PlayCue("select");
                    // In trial mode the local multiplayer option calls UpdateFullGameOnly instead
                    // of changing state. The select cue has already played in either case.
                    if (!trialMode)
                    {
                        if (player.controllerNo == 1) player.playing1 = true;
                        else player.playing1 = false;
                        if (player.controllerNo == 2) player.playing2 = true;
                        else player.playing2 = false;
                        if (player.controllerNo == 3) player.playing3 = true;
                        else player.playing3 = false;
                        if (player.controllerNo == 4) player.playing4 = true;
                        else player.playing4 = false;
                        gameMode = GameMode.LocalMulti;
                        // Local multi goes to the players screen first, where other pads can join.
                        // The controlling pad starts as the only one playing.
                        gameState = GameState.PlayersScreen;
                        level.levelNumber = 1;
                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                    else
                    {
                        UpdateFullGameOnly();
                    }
                }
                if (menuSelection == 3.0f &&
                    ((player.gamePadState.Buttons.A == ButtonState.Pressed &&
                    player.lastGamePadState.Buttons.A == ButtonState.Released) ||
                    (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))))
                {
                    // Option 3 plays its select cue only when the game is not in trial mode and
                    // online play is allowed. Otherwise UpdateNoOnlinePlay or UpdateFullGameOnly
                    // handles the refusal and no cue plays.
                    if (!trialMode)
                    {
                        if (player.canPlayOnline)
                        {
                            soundBank.PlayCue("select");
                            // The cursor resets to 1. With level 0 and showAvailableSessions
                            // cleared, the lobby opens on its two-item search/create menu with
                            // blank status and error text.
                            menuSelection = 1.0f;
                            gameMode = GameMode.Live;
                            gameState = GameState.Lobby;
                            level.levelNumber = 0;
                            networking.showAvailableSessions = false;
                            networking.statusMessage = " ";
                            networking.errorMessage = " ";
                            fadeIn = 250;
                            fadeInDelay = 0.5f;
                        }
                        else
                        {
                            UpdateNoOnlinePlay();
                        }
                    }
                    else
                    {
                        UpdateFullGameOnly();
                    }
                }
                if (menuSelection == 4.0f &&
                    ((player.gamePadState.Buttons.A == ButtonState.Pressed &&
                    player.lastGamePadState.Buttons.A == ButtonState.Released) ||
                    (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))))
                {
                    soundBank.PlayCue("select");
                    if (!trialMode)
                    {
                        // System link needs only a non-null player.gamer, not online privileges.
                        // Without one, UpdateNoSystemLinkPlay runs instead.
                        if (player.gamer != null)
                        {
                            if (player.controllerNo == 1) player.playing1 = true;
                            else player.playing1 = false;
                            if (player.controllerNo == 2) player.playing2 = true;
                            else player.playing2 = false;
                            if (player.controllerNo == 3) player.playing3 = true;
                            else player.playing3 = false;
                            if (player.controllerNo == 4) player.playing4 = true;
                            else player.playing4 = false;
                            menuSelection = 1.0f;
                            gameMode = GameMode.SystemLink;
                            gameState = GameState.Lobby;
                            level.levelNumber = 0;
                            networking.showAvailableSessions = false;
                            networking.statusMessage = " ";
                            networking.errorMessage = " ";
                            fadeIn = 250;
                            fadeInDelay = 0.5f;
                        }
                        else
                        {
                            UpdateNoSystemLinkPlay();
                        }
                    }
                    else
                    {
                        UpdateFullGameOnly();
                    }
                }
                // B, Back or Escape returns to the main menu from any selection and puts the
                // cursor back on 1.
                if ((player.gamePadState.Buttons.B == ButtonState.Pressed && player.lastGamePadState.Buttons.B == ButtonState.Released) ||
                    (player.gamePadState.Buttons.Back == ButtonState.Pressed && player.lastGamePadState.Buttons.Back == ButtonState.Released) ||
                    (keyboardState.IsKeyDown(Keys.Escape) && lastKeyboardState.IsKeyUp(Keys.Escape)))
                {
                    soundBank.PlayCue("select");
                    menuSelection = 1.0f;
                    gameState = GameState.MainMenu;
                    fadeIn = 250;
                    fadeInDelay = 0.5f;
                }
            }
        }

        /// <summary>
        /// Runs each frame in the network lobby for Live and SystemLink. It moves the background,
        /// preloads the local avatar, orbits the camera, handles the search/create menu or the
        /// session list, and then lets networking act on any request raised this frame.
        /// </summary>
        protected void UpdateLobby(GameTime gameTime)
        {
            // Move the background
            menuBackgroundCtrl.SetMoveLeftRight();
            menuBackgroundCtrl.Update(gameTime);
            menuBackgroundCtrl.StartMoving();

            // Update the avatars
            avatar1.PreLoad(totalTime, player.gamer, player.name, false, blankAvatarDescription);

            // Update our camera
            camera.Position = new Vector3(0.0f, 0.0f, 0.0f);
            // The camera sits at the origin while its target circles it at radius 150 and height
            // 75, so the view pans round and round. The angle is totalTime / -5, so one full turn
            // takes 2π × 5 ≈ 31.4 units of totalTime.
            camera.Target = new Vector3((float)Math.Sin(totalTime / -5.0f) * -150.0f, 75.0f, (float)Math.Cos(totalTime / -5.0f) * -150.0f);

            // Update our lobby screen
            if (fadeIn < 150)
            {
                if ((player.gamePadState.DPad.Down == ButtonState.Pressed && player.lastGamePadState.DPad.Down == ButtonState.Released) ||
                    (player.gamePadState.ThumbSticks.Left.Y < -0.5f && player.lastGamePadState.ThumbSticks.Left.Y > -0.5f) ||
                    (keyboardState.IsKeyDown(Keys.Down) && lastKeyboardState.IsKeyUp(Keys.Down)))
                {
                    soundBank.PlayCue("move");
                    menuSelection++;
                }
                if ((player.gamePadState.DPad.Up == ButtonState.Pressed && player.lastGamePadState.DPad.Up == ButtonState.Released)
                    || (player.gamePadState.ThumbSticks.Left.Y > 0.5f && player.lastGamePadState.ThumbSticks.Left.Y < 0.5f) ||
                    (keyboardState.IsKeyDown(Keys.Up) && lastKeyboardState.IsKeyUp(Keys.Up)))
                {
                    soundBank.PlayCue("move");
                    menuSelection--;
                }
                // Two cursor modes share menuSelection. With the session list hidden it ranges
                // over 1 and 2 (search, create); with the list shown it ranges over the sessions
                // found.
                if (!networking.showAvailableSessions)
                {
                    if (menuSelection <= 0.0f) menuSelection = 2.0f;
                    if (menuSelection >= 3.0f) menuSelection = 1.0f;
                    if (menuSelection == 1.0f &&
                        ((player.gamePadState.Buttons.A == ButtonState.Pressed &&
                        player.lastGamePadState.Buttons.A == ButtonState.Released) ||
                        (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))))
                    {
                        // These lines only raise request flags. networking.UpdateLobby, called
                        // later in this method on every frame, acts on them, and it runs even
                        // while the fade gate blocks input.
                        networking.searchSessionRequest = true;
                    }
                    if (menuSelection == 2.0f &&
                        ((player.gamePadState.Buttons.A == ButtonState.Pressed &&
                        player.lastGamePadState.Buttons.A == ButtonState.Released) ||
                        (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))))
                    {
                        networking.createSessionRequest = true;
                    }
                }
                else
                {
                    // This wraps the cursor within the session list. With 3 sessions, Down from 3
                    // gives 4, which reaches Count + 1 and becomes 1; Up from 1 gives 0 and
                    // becomes 3.
                    if (menuSelection <= 0.0f) menuSelection = networking.availableSessions.Count;
                    if (menuSelection >= networking.availableSessions.Count + 1) menuSelection = 1.0f;
                    if ((player.gamePadState.Buttons.A == ButtonState.Pressed &&
                    player.lastGamePadState.Buttons.A == ButtonState.Released) ||
                    (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter)))
                    {
                        // menuSelection counts from 1, but the join request is a zero-based index
                        // into availableSessions. Selection 2 therefore asks to join session index
                        // 1.
                        networking.joinSessionRequest = (int)menuSelection - 1;
                    }
                }
                if ((player.gamePadState.Buttons.B == ButtonState.Pressed && player.lastGamePadState.Buttons.B == ButtonState.Released) ||
                    (player.gamePadState.Buttons.Back == ButtonState.Pressed && player.lastGamePadState.Buttons.Back == ButtonState.Released) ||
                    (keyboardState.IsKeyDown(Keys.Escape) && lastKeyboardState.IsKeyUp(Keys.Escape)))
                {
                    // Back works in two stages here. With the list shown, it only hides the list,
                    // with no cue and no fade, and the two-item menu returns. A further press goes
                    // back to ModeSelect.
                    if (networking.showAvailableSessions)
                    {
                        networking.showAvailableSessions = false;
                    }
                    else
                    {
                        soundBank.PlayCue("select");
                        gameState = GameState.ModeSelect;
                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                }
            }

            // Update our networking where appropriate
            networking.UpdateLobby(player.gamer, gameMode == GameMode.Live);
            // As soon as networking holds a session, created or joined, the lobby hands over to
            // the players screen in the same frame, with no fade set.
            if (networking.networkSession != null) gameState = GameState.PlayersScreen;

            // Handle cases where players have been thrown out to the lobby due to not being able to play online or having to sign in
            if (gameMode == GameMode.Live && !player.canPlayOnline) UpdateNoOnlinePlay();
            // These checks sit outside the input gate and run every frame. Losing online
            // privileges in Live, or signing out in SystemLink, therefore triggers the matching
            // handler even during a fade.
            if (gameMode == GameMode.SystemLink && player.gamer == null) UpdateNoSystemLinkPlay();
        }

        /// <summary>
        /// Runs each frame on the players screen. In local multi it lets each pad join or leave and
        /// starts the game. In network modes it rebuilds the remote player slots from the session,
        /// sends local state, and starts the level either on the local host's Start press or when
        /// the remote host's data shows a level.
        /// </summary>
        protected void UpdatePlayersScreen(GameTime gameTime)
        {
            // Move the background
            menuBackgroundCtrl.SetMoveLeftRight();
            menuBackgroundCtrl.Update(gameTime);
            menuBackgroundCtrl.StartMoving();

            // Display all player choices if game mode is Local Multi
            if (gameMode == GameMode.LocalMulti)
            {
                // Update the avatars
                avatar1.PreLoad(totalTime, player.gamer1, player.name1, false, blankAvatarDescription);
                avatar2.PreLoad(totalTime, player.gamer2, player.name2, false, blankAvatarDescription);
                avatar3.PreLoad(totalTime, player.gamer3, player.name3, false, blankAvatarDescription);
                avatar4.PreLoad(totalTime, player.gamer4, player.name4, false, blankAvatarDescription);

                // Update the start buttons
                if (player.gamePadState1.Buttons.A == ButtonState.Pressed && player.lastGamePadState1.Buttons.A == ButtonState.Released) player.playing1 = !player.playing1;
                // As with pad 1, an A press on each pad flips that pad's own flag, so a second
                // press leaves the game. These checks use the per-pad states, not
                // player.gamePadState.
                if (player.gamePadState2.Buttons.A == ButtonState.Pressed && player.lastGamePadState2.Buttons.A == ButtonState.Released) player.playing2 = !player.playing2;
                if (player.gamePadState3.Buttons.A == ButtonState.Pressed && player.lastGamePadState3.Buttons.A == ButtonState.Released) player.playing3 = !player.playing3;
                if (player.gamePadState4.Buttons.A == ButtonState.Pressed && player.lastGamePadState4.Buttons.A == ButtonState.Released) player.playing4 = !player.playing4;

                // These run after the toggles, so a pad whose name reads "Gamepad Disconnected" is
                // forced out even if A switched it on in this frame.
                if (player.name1 == "Gamepad Disconnected") player.playing1 = false;
                if (player.name2 == "Gamepad Disconnected") player.playing2 = false;
                if (player.name3 == "Gamepad Disconnected") player.playing3 = false;
                if (player.name4 == "Gamepad Disconnected") player.playing4 = false;
                networking.statusMessage = " ";
                networking.errorMessage = " ";
            }

            // Display players in the lobby if game mode is Live or System Link
            if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
            {
                // Reset the names and pictures
                networkPlayer2Assigned = false;
                // Slots 2 to 4 are cleared every frame and refilled from the session below, so
                // they always follow the current gamer list. A gamer who leaves disappears on the
                // next frame, and the gamers after them move up a slot.
                networkPlayer3Assigned = false;
                networkPlayer4Assigned = false;
                networkPlayer2Name = " ";
                networkPlayer3Name = " ";
                networkPlayer4Name = " ";
                networkPlayer2Picture = null;
                networkPlayer3Picture = null;
                networkPlayer4Picture = null;
                networkPlayer2Region = " ";
                networkPlayer3Region = " ";
                networkPlayer4Region = " ";

                // and Talking
                networkPlayer1Talking = false;
                // The talking flags are reset as well, so a slot shows talking only when this
                // frame's data says so.
                networkPlayer2Talking = false;
                networkPlayer3Talking = false;
                networkPlayer4Talking = false;

                // Update the avatars
                avatar1.PreLoad(totalTime, player.gamer, player.name, false, blankAvatarDescription);

                // Send our control information to the other players
                networking.UpdateGame(totalTime, player.name, avatar1.Description, avatar1.Position, input1.AvatarDirection, input1.AvatarMovementChange, (short)player.lives, (short)player.score, (short)level.levelNumber, level.bottleHit, (short)level.timeRemaining, bovines.bovinePositions, bovines.bovineOrientations, bovines.bovineWanderDirections);

                // Collect the latest network information received
                if (networking.networkSession != null)
                {
                    foreach (NetworkGamer gamer in networking.networkSession.AllGamers)
                    {
                        // Every gamer's Tag is expected to hold a NetworkData. Its bottleHitData
                        // is cleared for each gamer on each pass through this loop.
                        NetworkData data = gamer.Tag as NetworkData;
                        data.bottleHitData = null;

                        // Check if local gamer is talking
                        if (gamer.IsLocal)
                        {
                            // The local gamer's talking state goes to slot 1. Local gamers never
                            // fill slots 2 to 4.
                            networkPlayer1Talking = gamer.IsTalking;
                        }

                        // Calculate the network player profile pictures and names
                        if (!networkPlayer2Assigned && !gamer.IsLocal)
                        {
                            // Remote gamers take the first free slot of 2, 3 and 4 in enumeration
                            // order, so with more than three remote gamers the extra ones are not
                            // shown. Their avatars preload from the gamer's sent avatar
                            // description, with the flag set to true.
                            networkPlayer2Name = data.gamerName;
                            networkPlayer2Picture = data.gamerPicture;
                            networkPlayer2Region = data.gamerRegion;
                            networkPlayer2Talking = data.gamerTalking;
                            networkPlayer2Assigned = true;
                            avatar2.PreLoad(totalTime, player.gamer, networkPlayer2Name, true, data.gamerAvatarDescription);
                        }
                        else if (!networkPlayer3Assigned && !gamer.IsLocal)
                        {
                            networkPlayer3Name = data.gamerName;
                            networkPlayer3Picture = data.gamerPicture;
                            networkPlayer3Region = data.gamerRegion;
                            networkPlayer3Talking = data.gamerTalking;
                            networkPlayer3Assigned = true;
                            avatar3.PreLoad(totalTime, player.gamer, networkPlayer3Name, true, data.gamerAvatarDescription);
                        }
                        else if (!networkPlayer4Assigned && !gamer.IsLocal)
                        {
                            networkPlayer4Name = data.gamerName;
                            networkPlayer4Picture = data.gamerPicture;
                            networkPlayer4Region = data.gamerRegion;
                            networkPlayer4Talking = data.gamerTalking;
                            networkPlayer4Assigned = true;
                            avatar4.PreLoad(totalTime, player.gamer, networkPlayer4Name, true, data.gamerAvatarDescription);
                        }

                        // Check if the host is ready to start the game and push all players to screen
                        if (gamer.IsHost)
                        {
                            // Only the local host can start, and only while networkGameLeaveScreen
                            // is false. This check sits inside the session loop and outside the
                            // fadeIn gate, so it runs whenever the host gamer is enumerated.
                            if (gamer.IsLocal && !networkGameLeaveScreen)
                            {
                                if ((player.gamePadState.Buttons.Start == ButtonState.Pressed && player.lastGamePadState.Buttons.Start == ButtonState.Released) ||
                                    (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter)))
                                {
                                    // Start is ignored until more than 10 units of totalTime have
                                    // passed since level.finishTime. With finishTime 100, a press
                                    // at 108 does nothing and a press at 111 starts the game.
                                    if (totalTime > level.finishTime + 10.0f)
                                    {
                                        soundBank.PlayCue("select");
                                        gameState = GameState.LoadLevel;
                                        level.levelNumber = 1;
                                        networking.statusMessage = "Game  Started";
                                        // The five update frame counters restart at 0 for the new
                                        // game, and UpdateReset runs before the level loads.
                                        networking.GamerDataUpdateFrame = 0;
                                        networking.PlayerDataUpdateFrame = 0;
                                        networking.LevelDataUpdateFrame = 0;
                                        networking.HostDataUpdateFrame = 0;
                                        networking.BovineDataUpdateFrame = 0;
                                        UpdateReset();
                                        fadeIn = 250;
                                        fadeInDelay = 1.0f;
                                    }
                                }
                            }
                            // Clients follow the host's data. Once the remote host reports a level
                            // number above 0 and more than 6 units have passed since finishTime,
                            // the client loads that level.
                            if (!gamer.IsLocal && data.hostLevelNoData > 0 && totalTime > level.finishTime + 6.0f)
                            {
                                level.levelNumber = data.hostLevelNoData;
                                // Host level numbers past the last level wrap to 1. For example,
                                // with lastLevelNumber 5, a host value of 6 loads level 1. Clients
                                // set no fade here.
                                if (level.levelNumber > level.lastLevelNumber) level.levelNumber = 1;
                                gameState = GameState.LoadLevel;
                                networking.statusMessage = "Host  Started  Game";
                                networking.GamerDataUpdateFrame = 0;
                                networking.PlayerDataUpdateFrame = 0;
                                networking.LevelDataUpdateFrame = 0;
                                networking.HostDataUpdateFrame = 0;
                                networking.BovineDataUpdateFrame = 0;
                                UpdateReset();
                            }
                        }
                    }
                }
            }

            // Update our players screen
            if (fadeIn < 150)
            {
                // Start button pressed
                if (gameMode == GameMode.LocalMulti && ((player.gamePadState.Buttons.Start == ButtonState.Pressed && player.lastGamePadState.Buttons.Start == ButtonState.Released) ||
                    (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter))))
                {
                    // Starting local multi needs at least one pad to have joined. With none
                    // joined, the press is ignored and no cue plays.
                    if (player.playing1 || player.playing2 || player.playing3 || player.playing4)
                    {
                        soundBank.PlayCue("select");
                        gameState = GameState.LoadLevel;
                        level.levelNumber = 1;
                        UpdateReset();
                        fadeIn = 250;
                        fadeInDelay = 1.0f;
                    }
                }
                
                // Back button pressed
                if ((player.gamePadState.Buttons.B == ButtonState.Pressed && player.lastGamePadState.Buttons.B == ButtonState.Released) ||
                    (player.gamePadState.Buttons.Back == ButtonState.Pressed && player.lastGamePadState.Buttons.Back == ButtonState.Released) ||
                    (keyboardState.IsKeyDown(Keys.Escape) && lastKeyboardState.IsKeyUp(Keys.Escape)))
                {
                    soundBank.PlayCue("select");
                    menuSelection = 1.0f;
                    // Local modes go straight back to the main menu and skip ModeSelect.
                    if (gameMode == GameMode.Solo || gameMode == GameMode.LocalMulti)
                    {
                        menuSelection = 1.0f;
                        gameState = GameState.MainMenu;
                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                    if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
                    {
                        // Network modes only set networkGameLeaveScreen here. The flag blocks the
                        // host's start above and is cleared below once the session is gone.
                        networkGameLeaveScreen = true;
                    }
                }

                // If the host left quite fast we can escape back to the menu screen here
                if (gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
                {
                    // This is the exit for network modes. Once there is no session and more than 5
                    // units have passed since networking.endTime, the screen returns to the main
                    // menu and clears the leave flag.
                    if (networking.networkSession == null && totalTime > networking.endTime + 5.0f)
                    {
                        soundBank.PlayCue("select");
                        menuSelection = 1.0f;
                        gameState = GameState.MainMenu;
                        networkGameLeaveScreen = false;
                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                }

                // Handle cases where players have been thrown out to the lobby due to not being able to play online or having to sign in
                if (gameMode == GameMode.Live && !player.canPlayOnline) UpdateNoOnlinePlay();
                if (gameMode == GameMode.SystemLink && player.gamer == null) UpdateNoSystemLinkPlay();
            }
        }

        /// <summary>
        /// Builds the level in a single call and ends by setting GameActive, so it runs once per
        /// level load. It loads the map, places the hedges, bovines, avatars and camera, and sets
        /// the fade.
        /// </summary>
        protected void UpdateLoadLevel(GameTime gameTime)
        {
            // Load our level structure and prepare our hedge instances
            level.LoadLevel(heightMapInfo);
            // Hedges and bovines both read level.levelMap, so level.LoadLevel must run before
            // them. All three share heightMapInfo.
            hedges.LoadData(level.levelMap, heightMapInfo);

            // Load our bovines
            bovines.LoadBovines(level.levelMap, heightMapInfo);

            // Setup our avatar positions
            avatar1.Position = level.avatarStartPosition;
            avatar1.Rotation = level.avatarStartRotation;
            // FacingMatrix is built from Rotation.Y alone, so only the yaw of the start rotation
            // affects facing.
            avatar1.FacingMatrix = Matrix.CreateRotationY(avatar1.Rotation.Y);
            // The four avatars stand on a 2×2 grid spaced 25 apart. Avatar 1 is at the start
            // point, 2 is +25 on X, 3 is +25 on Z and 4 is +25 on both, and all share the start
            // rotation.
            avatar2.Position = level.avatarStartPosition + new Vector3(25.0f, 0.0f, 0.0f);
            avatar2.Rotation = level.avatarStartRotation;
            avatar2.FacingMatrix = Matrix.CreateRotationY(avatar2.Rotation.Y);
            avatar3.Position = level.avatarStartPosition + new Vector3(0.0f, 0.0f, 25.0f);
            avatar3.Rotation = level.avatarStartRotation;
            avatar3.FacingMatrix = Matrix.CreateRotationY(avatar3.Rotation.Y);
            avatar4.Position = level.avatarStartPosition + new Vector3(25.0f, 0.0f, 25.0f);
            avatar4.Rotation = level.avatarStartRotation;
            avatar4.FacingMatrix = Matrix.CreateRotationY(avatar4.Rotation.Y);

            // Position our camera ready
            camera.Position = new Vector3(1200.0f, 50.0f, 200.0f);
            // The camera goes to the same fixed position and target for every level.
            camera.Target = new Vector3(1200.0f, 0.0f, -200.0f);

            // Setup our Fade In / Out
            fadeIn = 250;
            // These fade values replace any the start paths set, including their 1.0 delay, so
            // every level load begins with 250 and 0.5. The session list flag is cleared too, so a
            // later lobby visit opens on the two-item menu.
            fadeInDelay = 0.5f;
            networking.showAvailableSessions = false;

            // Go to game active screen
            gameState = GameState.GameActive;
        }
        #endregion
    }
}
