/*
 * Runs the game host: it sets up the services and components, loads every asset, and on each frame
 * runs one state handler chosen by gameState. The constructor adds gamer services, a shared save
 * device whose events either call SaveTest or clear saveDevice, an invite handler and a lens flare
 * component. Initialize sets a 1280x720 multisampled back buffer, the projection matrix and the
 * XACT audio objects. Update works out a paused flag from the controlling gamepad and the Guide.
 * When not paused it advances totalTime, runs the handler and manages the two music cues. When
 * paused it preloads avatars, stops rumble and pauses the music. The menu handlers share
 * menuSelection, fadeIn and fadeInDelay, and move between screens by assigning gameState.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using EasyStorage;
using CustomAvatarAnimation;
using Microsoft.Xna.Framework.Net;
using System.Xml.Serialization;

namespace RENRERA
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public partial class Game1 : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        SaveData loadedData = new SaveData();
        SaveData savedData = new SaveData();
        /// <summary>
        /// Set to the shared device right after the selection prompt is requested, and set back to
        /// null when the user cancels the selector, the device is disconnected or the reselect
        /// prompt closes.
        /// </summary>
        ISaveDevice saveDevice;
        /// <summary>
        /// When true, Update calls LoadGame once on the first pass and again whenever the player's
        /// name differs from lastName.
        /// </summary>
        bool saveDeviceInitialize;

        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        /// <summary>
        /// Music A plays on menu-type states and music B on gameplay states. Each cue is swapped
        /// for a fresh one from soundBank once it stops, because an XACT cue cannot be replayed
        /// after it has stopped.
        /// </summary>
        Cue soundCueMusicA, soundCueMusicB;

        Networking networking;
        bool networkPlayer2Assigned, networkPlayer3Assigned, networkPlayer4Assigned;
        string networkPlayer2Name, networkPlayer3Name, networkPlayer4Name, networkPlayer2Region, networkPlayer3Region, networkPlayer4Region;
        Texture2D networkPlayer2Picture, networkPlayer3Picture, networkPlayer4Picture;
        bool networkPlayer1Talking, networkPlayer2Talking, networkPlayer3Talking, networkPlayer4Talking;
        int networkPlayer2Lives, networkPlayer3Lives, networkPlayer4Lives;
        int networkPlayer2Score, networkPlayer3Score, networkPlayer4Score;
        /// <summary>
        /// While true in the GameActive or PlayersScreen state, Update also runs
        /// UpdateLeaveNetworkGame after that state's own handler.
        /// </summary>
        bool networkGameLeaveScreen;

        GameState gameState;

        GameMode gameMode;
        /// <summary>
        /// Recomputed at the start of every Update, so it holds no state from one frame to the
        /// next.
        /// </summary>
        bool gamePaused;
        /// <summary>
        /// Refreshed from Guide.IsTrialMode every frame. In the full game it also hides main menu
        /// item 3.
        /// </summary>
        bool trialMode = true;
        /// <summary>
        /// A one-shot request set by main menu item 3. Update consumes it and clears it on the
        /// first frame the Guide is not visible.
        /// </summary>
        bool showBuyGame;

        Model terrain;
        Sky sky;
        Trees trees;
        Hedges hedges;
        LensFlareComponent lensFlare;
        Matrix projectionMatrix;
        Matrix viewMatrix;
        HeightMapInfo heightMapInfo;
        Avatar avatar1, avatar2, avatar3, avatar4;
        AvatarDescription blankAvatarDescription;
        Input input1, input2, input3, input4;
        KeyboardState keyboardState, lastKeyboardState;
        CustomAvatarAnimationData animationDataRun;

        Player player;
        Bovine bovines;
        Vibration vibration;
        Camera camera;
        StatusBox statusBox;
        MsgBox messageBox;
        HighScores soloHighScores;
        HighScores multiHighScores;
        HighScores liveHighScores;
        HighScores linkHighScores;
        Level level;
        /// <summary>
        /// Makes sure the first LoadGame happens whether or not the player's name has changed.
        /// </summary>
        bool initialLoad = true;

        SpriteFont fontSmall, fontRegular, fontVeryLarge;

        bool controlAvatar;
        /// <summary>
        /// Seconds added up only on unpaused frames. It drives the title flash, the start screen
        /// delay, the music start delay and vibration, so all of these freeze while paused.
        /// </summary>
        float totalTime;
        /// <summary>
        /// The reciprocal of the last frame's elapsed seconds; for example 1 / 0.016667 ≈ 60. A
        /// zero elapsed time gives float infinity rather than an exception.
        /// </summary>
        float fps;
        /// <summary>
        /// A 1-based index of the highlighted menu item. The main menu uses 1 to 4.
        /// </summary>
        float menuSelection;

        Texture2D cursorLeft, cursorRight, sideButtonLeft, sideButtonRight;
        Texture2D menuBG;
        Texture2D highScoreBox;
        MultiBackground menuBackgroundCtrl;

        Texture2D titlePicture;
        bool titleFlash;
        /// <summary>
        /// The totalTime of the last flash toggle. The start screen toggles titleFlash once more
        /// than 0.42 seconds have passed since then.
        /// </summary>
        float titleFlashTime;

        Texture2D padlockPicture, demoPicture1, demoPicture2;

        Texture2D black;
        /// <summary>
        /// Set to 250 on every screen change. The main menu ignores input until this value drops
        /// below 150.
        /// </summary>
        byte fadeIn;
        float fadeInDelay;

        public Game1()
        {
            // Must be created in the constructor so that the graphics device exists by the time
            // Initialize and LoadContent run.
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            
            EasyStorageSettings.SetSupportedLanguages(Language.English);
            // Guide, gamer profiles and the marketplace calls in Update depend on the gamer
            // services component being registered.
            Components.Add(new GamerServicesComponent(this));
            SharedSaveDevice ssDevice = new SharedSaveDevice();
            Components.Add(ssDevice);
            // Runs SaveTest once the user has picked a storage device.
            ssDevice.DeviceSelected += (s, e) =>
            {
                SaveTest();
            };
            // Cancelling the selector drops the saveDevice reference and answers with Force.
            ssDevice.DeviceSelectorCanceled += (s, e) =>
            {
                saveDevice = null;
                e.Response = SaveDeviceEventResponse.Force;
            };
            // A disconnected device is handled the same way as a cancelled selection.
            ssDevice.DeviceDisconnected += (s, e) =>
            {
                saveDevice = null;
                e.Response = SaveDeviceEventResponse.Force;
            };
            ssDevice.DeviceReselectPromptClosed += (s, e) =>
            {
                saveDevice = null;
            };
            // saveDevice is assigned right after requesting the prompt, so the handlers above can
            // clear it later.
            ssDevice.PromptForDevice();
            saveDevice = ssDevice;

            // A static event, so accepted invites reach InviteAcceptedEventHandler whatever screen
            // is active.
            NetworkSession.InviteAccepted += new EventHandler<InviteAcceptedEventArgs>(InviteAcceptedEventHandler);

            // The lens flare is a component, so it updates and draws with the game; Update gives
            // it the view and projection matrices on every unpaused frame.
            lensFlare = new LensFlareComponent(this);
            Components.Add(lensFlare);
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        protected override void Initialize()
        {
            // base.Initialize initializes the components and calls LoadContent, so LoadContent
            // runs before the back buffer settings and audio objects below are created.
            base.Initialize();

            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.PreferMultiSampling = true;
            graphics.ApplyChanges();

            Viewport viewport = graphics.GraphicsDevice.Viewport;
            // The float cast avoids integer division: 1280 / 720 gives 1.777… instead of 1.
            float aspectRatio = (float)viewport.Width / viewport.Height;
            // Uses a 45° field of view, with near and far planes at 1 and 10000 world units.
            projectionMatrix = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f), aspectRatio, 1.0f, 10000.0f);

            // The engine has to exist before the wave and sound banks that attach to it; the cues
            // are taken from the sound bank.
            audioEngine = new AudioEngine("Content/xact.xgs");
            waveBank = new WaveBank(audioEngine, "Content/myWaveBank.xwb");
            soundBank = new SoundBank(audioEngine, "Content/mySoundBank.xsb");

            // The cues are only fetched here. Update starts them once totalTime passes 1.5
            // seconds.
            soundCueMusicA = soundBank.GetCue("bgMusicA");
            soundCueMusicB = soundBank.GetCue("bgMusicB");
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            networking = new Networking();

            // Start state: the start screen, solo mode, not paused, and trial mode assumed until
            // Update reads the Guide.
            gameState = GameState.StartScreen;
            gameMode = GameMode.Solo;
            gamePaused = false;
            trialMode = true;

            terrain = Content.Load<Model>("terrain");
            // The height data comes from the terrain model's Tag; the as cast gives null if the
            // Tag holds some other type.
            heightMapInfo = terrain.Tag as HeightMapInfo;
            sky = Content.Load<Sky>("skyBG");
            trees = new Trees();
            // Each instanced model is initialized with the graphics device straight after it is
            // loaded.
            trees.instancedModel = Content.Load<InstancedModel>(@"Models\Treea");
            trees.instancedModel.Initialize(GraphicsDevice);

            level = new Level();
            // Twelve map textures are loaded, one per level, into the shared Level object.
            level.level1Map = Content.Load<Texture2D>(@"Levels\level1");
            level.level2Map = Content.Load<Texture2D>(@"Levels\level2");
            level.level3Map = Content.Load<Texture2D>(@"Levels\level3");
            level.level4Map = Content.Load<Texture2D>(@"Levels\level4");
            level.level5Map = Content.Load<Texture2D>(@"Levels\level5");
            level.level6Map = Content.Load<Texture2D>(@"Levels\level6");
            level.level7Map = Content.Load<Texture2D>(@"Levels\level7");
            level.level8Map = Content.Load<Texture2D>(@"Levels\level8");
            level.level9Map = Content.Load<Texture2D>(@"Levels\level9");
            level.level10Map = Content.Load<Texture2D>(@"Levels\level10");
            level.level11Map = Content.Load<Texture2D>(@"Levels\level11");
            level.level12Map = Content.Load<Texture2D>(@"Levels\level12");
            level.bottleModel = Content.Load<InstancedModel>(@"Models\Bottle");
            level.bottleModel.Initialize(GraphicsDevice);
            level.gateModel = Content.Load<InstancedModel>(@"Models\Gate");
            level.gateModel.Initialize(GraphicsDevice);
            level.topRightBox = Content.Load<Texture2D>("topRightbox");
            level.timer = Content.Load<Texture2D>("timer");
            level.bottlePicture = Content.Load<Texture2D>("bottlePicture");

            hedges = new Hedges();
            hedges.hedgeModel = Content.Load<InstancedModel>(@"Models\Hedge");
            hedges.hedgeModel.Initialize(GraphicsDevice);

            // One run animation data set is shared by all four avatars.
            animationDataRun = Content.Load<CustomAvatarAnimationData>(@"Animations\run");
            avatar1 = new Avatar(animationDataRun);
            avatar1.dummyModel = Content.Load<InstancedModel>(@"Models\Body1a");
            avatar1.dummyModel.Initialize(GraphicsDevice);
            avatar2 = new Avatar(animationDataRun);
            avatar2.dummyModel = Content.Load<InstancedModel>(@"Models\Body1a");
            avatar3 = new Avatar(animationDataRun);
            avatar3.dummyModel = Content.Load<InstancedModel>(@"Models\Body1a");
            avatar4 = new Avatar(animationDataRun);
            avatar4.dummyModel = Content.Load<InstancedModel>(@"Models\Body1a");

            input1 = new Input();
            input2 = new Input();
            input3 = new Input();
            input4 = new Input();

            // One Player object holds the gamepad state, gamer references and names that Update
            // and the menus read.
            player = new Player();
            bovines = new Bovine();
            bovines.bovineModel = Content.Load<InstancedModel>(@"Models\BovineBody");
            bovines.bovineModel.Initialize(GraphicsDevice);
            bovines.bovineLegModel = Content.Load<InstancedModel>(@"Models\BovineLeg");
            bovines.bovineLegModel.Initialize(GraphicsDevice);

            vibration = new Vibration();
            camera = new Camera();

            statusBox = new StatusBox();
            statusBox.box = Content.Load<Texture2D>("topLeftbox");
            statusBox.padInUse = Content.Load<Texture2D>("pad");
            statusBox.noPad = Content.Load<Texture2D>("noPad");
            statusBox.heart = Content.Load<Texture2D>("heart");
            statusBox.buttonX = Content.Load<Texture2D>("buttonX");
            statusBox.buttonShadow = Content.Load<Texture2D>("buttonShadow");

            messageBox = new MsgBox();
            messageBox.box = Content.Load<Texture2D>("box");
            messageBox.buttonA = Content.Load<Texture2D>("buttonA");
            messageBox.buttonB = Content.Load<Texture2D>("buttonB");
            messageBox.buttonX = Content.Load<Texture2D>("buttonX");
            messageBox.buttonY = Content.Load<Texture2D>("buttonY");
            messageBox.buttonStart = Content.Load<Texture2D>("buttonStart");
            messageBox.buttonShadow = Content.Load<Texture2D>("buttonShadow");

            // Separate high score tables for solo, multi, Live and system link play.
            soloHighScores = new HighScores();
            multiHighScores = new HighScores();
            liveHighScores = new HighScores();
            linkHighScores = new HighScores();

            fontSmall = Content.Load<SpriteFont>(@"MiramonteSmall");
            fontRegular = Content.Load<SpriteFont>(@"MiramonteRegular");
            fontVeryLarge = Content.Load<SpriteFont>(@"MiramonteVeryLarge");

            // Resets the menu and timing state to its initial values for the first screen.
            controlAvatar = true;
            totalTime = 0;
            menuSelection = 1;

            cursorLeft = Content.Load<Texture2D>("ChoperCursorLeft");
            cursorRight = Content.Load<Texture2D>("ChoperCursorRight");
            sideButtonLeft = Content.Load<Texture2D>("SideButtonLeft");
            sideButtonRight = Content.Load<Texture2D>("SideButtonRight");
            menuBG = Content.Load<Texture2D>("menuBG");
            highScoreBox = Content.Load<Texture2D>("highScoreBox");

            menuBackgroundCtrl = new MultiBackground(graphics);
            menuBackgroundCtrl.AddLayer(menuBG, 0.1f, 0.30f);

            titlePicture = Content.Load<Texture2D>("titlePicture");

            padlockPicture = Content.Load<Texture2D>("padlock");
            demoPicture1 = Content.Load<Texture2D>("Demo1");
            demoPicture2 = Content.Load<Texture2D>("Demo2");

            black = Content.Load<Texture2D>("black");
            // Starts at full fade so the start screen fades in the same way later screen changes
            // do.
            fadeIn = 250;
            fadeInDelay = 0;
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// all content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // This snapshot is compared with lastKeyboardState, which is saved at the end of
            // Update, to detect fresh key presses.
            keyboardState = Keyboard.GetState();
            MessageBoxLib.MessageBox.ShowNextMessage();

            // Read every frame because the license can change while the game runs, for example
            // after a purchase.
            if (Guide.IsTrialMode)
            {
                trialMode = true;
            }
            else
            {
                trialMode = false;
            }

            try
            {
                // Waits until the Guide is closed before showing anything. Both branches clear the
                // request so it fires only once.
                if (showBuyGame && Guide.IsVisible == false)
                {
                    if (player.canBuyGame)
                    {
                        Guide.ShowMarketplace(player.playerIndex);
                    }
                    else
                    {
                        MessageBoxLib.MessageBox.AddMessage("Unable To Show Purchase Game Option", "The current account cannot be used to purchase this game. Please try signing in with another profile.", MessageBoxIcon.None);
                    }

                    showBuyGame = false;
                }
            }
            catch
            {
                showBuyGame = false;
            }

            // Runs before the pause test because that test reads player.gamePadState.
            player.Update();

            // Pauses when the controlling pad is disconnected or the Guide is open.
            if (player.gamePadState.IsConnected && !Guide.IsVisible)
            {
                gamePaused = false;
            }
            else
            {
                gamePaused = true;
            }

            // The start screen and both network modes never pause, so network sessions keep
            // running while the Guide is open.
            if (gameState == GameState.StartScreen || gameMode == GameMode.SystemLink || gameMode == GameMode.Live)
            {
                gamePaused = false;
            }

            if (gamePaused == false)
            {
                // The only place the clock moves forward, which is why totalTime stays still while
                // paused.
                totalTime += (float)gameTime.ElapsedGameTime.TotalSeconds;
                vibration.Update(totalTime);

                // Exactly one handler runs per frame. If it changes gameState, the new state's
                // handler runs on the next frame.
                if (gameState == GameState.Quit)
                {
                    UpdateQuitGame(gameTime);
                }
                else if (gameState == GameState.Purchase)
                {
                    UpdatePurchase(gameTime);
                }
                else if (gameState == GameState.Highscores)
                {
                    UpdateHighScores(gameTime);
                }
                else if (gameState == GameState.LevelCancel)
                {
                    UpdateLevelCancel(gameTime);
                }
                else if (gameState == GameState.GameActive)
                {
                    UpdateGameActive(gameTime);
                    // The leave-game screen runs on top of the active screen, after that screen's
                    // own update.
                    if (networkGameLeaveScreen == true)
                    {
                        UpdateLeaveNetworkGame(gameTime);
                    }
                }
                else if (gameState == GameState.PlayersScreen)
                {
                    UpdatePlayersScreen(gameTime);
                    if (networkGameLeaveScreen == true)
                    {
                        UpdateLeaveNetworkGame(gameTime);
                    }
                }
                else if (gameState == GameState.LoadLevel)
                {
                    UpdateLoadLevel(gameTime);
                }
                else if (gameState == GameState.Lobby)
                {
                    UpdateLobby(gameTime);
                }
                else if (gameState == GameState.ModeSelect)
                {
                    UpdateModeSelect(gameTime);
                }
                else if (gameState == GameState.MainMenu)
                {
                    UpdateMainMenu(gameTime);
                }
                else if (gameState == GameState.StartScreen)
                {
                    UpdateStartScreen(gameTime);
                }

                if (saveDeviceInitialize == true)
                {
                    if (initialLoad == true)
                    {
                        LoadGame();
                        initialLoad = false;
                    }
                    else
                    {
                        // Reloads when the profile name changes, for example when another gamer
                        // signs in.
                        if (player.name != player.lastName)
                        {
                            LoadGame();
                        }
                    }
                }

                fps = 1f / (float)gameTime.ElapsedGameTime.TotalSeconds;

                // The view is rebuilt from the camera every frame and passed to the lens flare
                // together with the fixed projection.
                viewMatrix = Matrix.CreateLookAt(camera.Position, camera.Target, Vector3.Up);

                lensFlare.View = viewMatrix;
                lensFlare.Projection = projectionMatrix;

                // Copied after the handlers run, so during the next frame's handlers it holds the
                // value from the end of this frame.
                level.lastLevelCompleted = level.levelCompleted;

                // Music holds off until 1.5 seconds of unpaused time have passed.
                if (totalTime > 1.5f)
                {
                    // Music A plays on the start screen, the menus, high scores, lobby, players
                    // screen and quit screen, and stops immediately on any other state.
                    if (gameState == GameState.StartScreen || gameState == GameState.MainMenu || gameState == GameState.ModeSelect || gameState == GameState.PlayersScreen || gameState == GameState.Highscores || gameState == GameState.Lobby || gameState == GameState.Quit)
                    {
                        if (soundCueMusicA.IsPaused)
                        {
                            soundCueMusicA.Resume();
                        }
                        // A cue that has finished or been stopped is replaced with a new cue of
                        // the same name, which gives continuous looping across states.
                        if (soundCueMusicA.IsPlaying == false)
                        {
                            soundCueMusicA = soundBank.GetCue(soundCueMusicA.Name);
                            soundCueMusicA.Play();
                        }
                    }
                    else
                    {
                        soundCueMusicA.Stop(AudioStopOptions.Immediate);
                    }

                    // Music B plays in the gameplay states and stops at once when the level has
                    // failed or the state is not a gameplay state.
                    if (gameState == GameState.GameActive || gameState == GameState.LevelCancel || gameState == GameState.LoadLevel || gameState == GameState.Purchase)
                    {
                        if (level.failed == false)
                        {
                            if (soundCueMusicB.IsPaused)
                            {
                                soundCueMusicB.Resume();
                            }
                            if (soundCueMusicB.IsPlaying == false)
                            {
                                soundCueMusicB = soundBank.GetCue(soundCueMusicB.Name);
                                soundCueMusicB.Play();
                            }
                        }
                        else
                        {
                            soundCueMusicB.Stop(AudioStopOptions.Immediate);
                        }
                    }
                    else
                    {
                        soundCueMusicB.Stop(AudioStopOptions.Immediate);
                    }
                }

                // XACT needs regular engine updates; these happen only on unpaused frames.
                audioEngine.Update();
            }
            else   // Pause stuff and preload as we're not updating the clock
            {
                avatar1.PreLoad(totalTime, player.gamer1, player.name1, false, blankAvatarDescription);
                avatar2.PreLoad(totalTime, player.gamer2, player.name2, false, blankAvatarDescription);
                avatar3.PreLoad(totalTime, player.gamer3, player.name3, false, blankAvatarDescription);
                avatar4.PreLoad(totalTime, player.gamer4, player.name4, false, blankAvatarDescription);

                // All four pads are zeroed so rumble set before the pause does not keep running.
                GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
                GamePad.SetVibration(PlayerIndex.Two, 0f, 0f);
                GamePad.SetVibration(PlayerIndex.Three, 0f, 0f);
                GamePad.SetVibration(PlayerIndex.Four, 0f, 0f);

                // Pause is used rather than stop, so the Resume calls above continue from the same
                // position when play returns.
                if (soundCueMusicA.IsPlaying)
                {
                    soundCueMusicA.Pause();
                }
                if (soundCueMusicB.IsPlaying)
                {
                    soundCueMusicB.Pause();
                }
            }

            // Saved after every handler, so the next frame's edge checks compare against this
            // frame.
            player.UpdateLastData();
            lastKeyboardState = keyboardState;

            base.Update(gameTime);
        }

        protected void UpdateStartScreen(GameTime gameTime)
        {
            // Keeps the menu background scrolling behind the title.
            menuBackgroundCtrl.SetMoveLeftRight();
            menuBackgroundCtrl.Update(gameTime);
            menuBackgroundCtrl.StartMoving();

            // Example: with titleFlashTime at 1.0, the flash toggles on the first frame where
            // totalTime exceeds 1.42.
            if (totalTime > titleFlashTime + 0.42f)
            {
                titleFlash = !titleFlash;
                titleFlashTime = totalTime;
            }

            // Needs 2 seconds of unpaused time and a controllerNo above zero before it moves to
            // the main menu and starts a half-second fade.
            if (totalTime > 2f && player.controllerNo > 0)
            {
                soundBank.PlayCue("select");
                gameState = GameState.MainMenu;

                fadeIn = 250;
                fadeInDelay = 0.5f;
            }
        }

        protected void UpdateMainMenu(GameTime gameTime)
        {
            menuBackgroundCtrl.SetMoveLeftRight();
            menuBackgroundCtrl.Update(gameTime);
            menuBackgroundCtrl.StartMoving();

            // Input is ignored while fadeIn is 150 or more. Each transition below sets it back to
            // 250.
            if (fadeIn < 150)
            {
                // Moves down only on a new press: the D-pad or Down key goes from released to
                // pressed, or the stick crosses -0.5 this frame.
                if ((player.gamePadState.DPad.Down == ButtonState.Pressed && player.lastGamePadState.DPad.Down == ButtonState.Released) || (player.gamePadState.ThumbSticks.Left.Y < -0.5f && player.lastGamePadState.ThumbSticks.Left.Y > -0.5f) || (keyboardState.IsKeyDown(Keys.Down) && lastKeyboardState.IsKeyUp(Keys.Down)))
                {
                    soundBank.PlayCue("move");
                    menuSelection++;
                    // In the full game the buy item is skipped: from item 2, one press down gives
                    // 3 and then 4.
                    if (menuSelection == 3 && !trialMode)
                    {
                        menuSelection++;
                    }
                }
                if ((player.gamePadState.DPad.Up == ButtonState.Pressed && player.lastGamePadState.DPad.Up == ButtonState.Released) || (player.gamePadState.ThumbSticks.Left.Y > 0.5f && player.lastGamePadState.ThumbSticks.Left.Y < 0.5f) || (keyboardState.IsKeyDown(Keys.Up) && lastKeyboardState.IsKeyUp(Keys.Up)))
                {
                    soundBank.PlayCue("move");
                    // Going up in the full game also skips the buy item: from item 4, one press up
                    // gives 3 and then 2.
                    menuSelection--;
                    if (menuSelection == 3 && !trialMode)
                    {
                        menuSelection--;
                    }
                }
                // Wraps around the ends: going up from 1 gives 0, which becomes 4, and going down
                // from 4 gives 5, which becomes 1.
                if (menuSelection <= 0)
                {
                    menuSelection = 4;
                }
                if (menuSelection >= 5)
                {
                    menuSelection = 1;
                }
                // Catches a selection left on 3 when trial mode ended, for example by a purchase
                // made while item 3 was highlighted, and moves it to 2.
                if (menuSelection == 3 && !trialMode)
                {
                    menuSelection--;
                }

                if (menuSelection == 1)
                {
                    // Item 1 resets the selection to 1, calls UpdateReset and moves on to mode
                    // select with a fade.
                    if ((player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released) || (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter)))
                    {
                        soundBank.PlayCue("select");
                        menuSelection = 1;
                        gameState = GameState.ModeSelect;
                        UpdateReset();

                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                }

                if (menuSelection == 2)
                {
                    // Item 2 opens the high scores screen with a fade.
                    if ((player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released) || (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter)))
                    {
                        soundBank.PlayCue("select");
                        menuSelection = 1;
                        gameState = GameState.Highscores;

                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                }

                if (menuSelection == 3)
                {
                    // Item 3 only raises showBuyGame and leaves gameState unchanged. The purchase
                    // itself is handled at the start of a later Update.
                    if ((player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released) || (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter)))
                    {
                        soundBank.PlayCue("select");
                        showBuyGame = true;
                    }
                }

                if (menuSelection == 4)
                {
                    // Item 4 moves to the Quit state with a fade.
                    if ((player.gamePadState.Buttons.A == ButtonState.Pressed && player.lastGamePadState.Buttons.A == ButtonState.Released) || (keyboardState.IsKeyDown(Keys.Enter) && lastKeyboardState.IsKeyUp(Keys.Enter)))
                    {
                        soundBank.PlayCue("select");
                        menuSelection = 1;
                        gameState = GameState.Quit;

                        fadeIn = 250;
                        fadeInDelay = 0.5f;
                    }
                }
            }
        }
    }
}
