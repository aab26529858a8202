/*
 * Keeps the sign-in, profile, gamepad, score and lives data for each of the four local controller
 * slots. It also keeps one set of unsuffixed fields that mirror whichever slot was chosen. Update
 * reads the keyboard and, while no slot is chosen, picks one from a Start press or a number-pad
 * key. It then refreshes all four slots through UpdatePlayer1 to UpdatePlayer4 and copies the
 * chosen slot's identity and input fields into the unsuffixed ones. UpdateLastData stores the
 * current values as the last* values, which the per-slot methods compare against to spot a change
 * of gamer. UpdateReset puts scores and lives back to their starting values.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

//----------------------------------------------------------------------------
// Player.cs
//
// Contains all the information about the players.
//----------------------------------------------------------------------------
namespace RENRERA {
    //------------------------------------------------------------------------
    // Player
    //
    // Stores player stats and updates them.
    //------------------------------------------------------------------------

    class Player {
        /// <summary>
        /// Holds 0 while no slot is chosen, and 1 to 4 once one is. Update only polls for a choice
        /// while this is 0, and nothing in this class sets it back to 0, so the first choice is
        /// kept.
        /// </summary>
        public float controllerNo;

        /// <summary>
        /// Fields for slot One, written by UpdatePlayer1 and UpdateLastData; the blocks for Two,
        /// Three and Four follow the same layout.
        /// </summary>
        public bool playing1;
        /// <summary>
        /// Null while nobody is signed in on PlayerIndex.One; compared by reference with lastGamer1
        /// to spot a new sign-in.
        /// </summary>
        public SignedInGamer gamer1;
        public SignedInGamer lastGamer1;
        /// <summary>
        /// Replaced, and the old one disposed, only when the signed-in gamer changes.
        /// </summary>
        public GamerProfile gamerProfile1;
        public Texture2D gamerPicture1;
        public string gamerRegion1;
        public GamePadState gamePadState1;
        public GamePadState lastGamePadState1;
        public string name1;
        public string lastName1;
        public bool canBuyGame1;
        public bool canPlayOnline1;
        /// <summary>
        /// Score, live score and lives are never copied into the unsuffixed fields by Update; only
        /// the constructor and UpdateReset write them here.
        /// </summary>
        public float score1;
        public float liveScore1;
        public int lives1;

        public bool playing2;
        public SignedInGamer gamer2;
        public SignedInGamer lastGamer2;
        public GamerProfile gamerProfile2;
        public Texture2D gamerPicture2;
        public string gamerRegion2;
        public GamePadState gamePadState2;
        public GamePadState lastGamePadState2;
        public string name2;
        public string lastName2;
        public bool canBuyGame2;
        public bool canPlayOnline2;
        public float score2;
        public float liveScore2;
        public int lives2;

        public bool playing3;
        public SignedInGamer gamer3;
        public SignedInGamer lastGamer3;
        public GamerProfile gamerProfile3;
        public Texture2D gamerPicture3;
        public string gamerRegion3;
        public GamePadState gamePadState3;
        public GamePadState lastGamePadState3;
        public string name3;
        public string lastName3;
        public bool canBuyGame3;
        public bool canPlayOnline3;
        public float score3;
        public float liveScore3;
        public int lives3;

        public bool playing4;
        public SignedInGamer gamer4;
        public SignedInGamer lastGamer4;
        public GamerProfile gamerProfile4;
        public Texture2D gamerPicture4;
        public string gamerRegion4;
        public GamePadState gamePadState4;
        public GamePadState lastGamePadState4;
        public string name4;
        public string lastName4;
        public bool canBuyGame4;
        public bool canPlayOnline4;
        public float score4;
        public float liveScore4;
        public int lives4;

        /// <summary>
        /// Mirror of the chosen slot, filled at the end of each Update. Gamer, profile and picture
        /// share references with the slot's fields, while GamePadState is a struct and is copied.
        /// If controllerNo is still 0, these keep their constructor values.
        /// </summary>
        public PlayerIndex playerIndex;
        public SignedInGamer gamer;
        public SignedInGamer lastGamer;
        public GamerProfile gamerProfile;
        public Texture2D gamerPicture;
        public string gamerRegion;
        public GamePadState gamePadState;
        public GamePadState lastGamePadState;
        public string name;
        public string lastName;
        public bool canBuyGame;
        public bool canPlayOnline;
        public float score;
        public float liveScore;
        public int lives;

        /// <summary>
        /// One keyboard state shared by all slots; it can choose a slot and is stored as
        /// lastKeyboardState by UpdateLastData.
        /// </summary>
        public KeyboardState  keyboardState;
        public KeyboardState  lastKeyboardState;


        /// <summary>
        /// Starts with no slot chosen, so the first Update polls for one. Names start as a single
        /// space until the per-slot methods write a gamertag, "Guest" or "Gamepad Disconnected".
        /// </summary>
        public Player()
        {
            controllerNo = 0;
            name = " ";
            canBuyGame = false;
            canPlayOnline = false;
            score = 0;
            // The unsuffixed lives starts at 0 while each slot starts at 3; UpdateReset later sets
            // all five to 3.
            lives = 0;

            name1 = " ";
            canBuyGame1 = false;
            canPlayOnline1 = false;
            score1 = 0;
            lives1 = 3;

            name2 = " ";
            canBuyGame2 = false;
            canPlayOnline2 = false;
            score2 = 0;
            lives2 = 3;

            name3 = " ";
            canBuyGame3 = false;
            canPlayOnline3 = false;
            score3 = 0;
            lives3 = 3;

            name4 = " ";
            canBuyGame4 = false;
            canPlayOnline4 = false;
            score4 = 0;
            lives4 = 3;
        }


        //--------------------------------------------------------------------
        // Update
        //
        // Updates the whole object.
        //--------------------------------------------------------------------
        public void Update()
        {
            // Read before the selection checks so the number-pad tests use this frame's keys.
            keyboardState = Keyboard.GetState();
            // The checks below are not exclusive, and a later match overwrites an earlier one.
            // Gamepads are tested One to Four, then number-pad keys 1 to 4. For example, Start on
            // pad One held together with NumPad3 leaves controllerNo at 3.
            if(controllerNo == 0)
            {
                if(GamePad.GetState(PlayerIndex.One).Buttons.Start == ButtonState.Pressed)
                {
                    controllerNo = 1;
                }

                if(GamePad.GetState(PlayerIndex.Two).Buttons.Start == ButtonState.Pressed)
                {
                    controllerNo = 2;
                }

                if(GamePad.GetState(PlayerIndex.Three).Buttons.Start == ButtonState.Pressed)
                {
                    controllerNo = 3;
                }

                if(GamePad.GetState(PlayerIndex.Four).Buttons.Start == ButtonState.Pressed)
                {
                    controllerNo = 4;
                }

                if(keyboardState.IsKeyDown(Keys.NumPad1))
                {
                    controllerNo = 1;
                }

                if(keyboardState.IsKeyDown(Keys.NumPad2))
                {
                    controllerNo = 2;
                }

                if(keyboardState.IsKeyDown(Keys.NumPad3))
                {
                    controllerNo = 3;
                }

                if(keyboardState.IsKeyDown(Keys.NumPad4))
                {
                    controllerNo = 4;
                }
            }

            // All four slots are refreshed every frame, whether or not they are chosen, so the
            // copy below always takes this frame's data.
            UpdatePlayer1();
            UpdatePlayer2();
            UpdatePlayer3();
            UpdatePlayer4();

            // Exact float comparison works here because controllerNo is only ever given the whole
            // values 0 to 4.
            if(controllerNo == 1)
            {
                // Records which physical pad the unsuffixed fields now describe.
                playerIndex = PlayerIndex.One;
                
                gamer = gamer1;
                lastGamer = lastGamer1;
                gamerProfile = gamerProfile1;
                gamerPicture = gamerPicture1;
                gamerRegion = gamerRegion1;
                gamePadState = gamePadState1;
                lastGamePadState = lastGamePadState1;
                // The name copied here is the one UpdatePlayer1 just wrote: a gamertag, "Guest" or
                // "Gamepad Disconnected".
                name = name1;
                lastName = lastName1;
                canBuyGame = canBuyGame1;
                canPlayOnline = canPlayOnline1;
            }

            if(controllerNo == 2)
            {
                playerIndex = PlayerIndex.Two;
                
                gamer = gamer2;
                lastGamer = lastGamer2;
                gamerProfile = gamerProfile2;
                gamerPicture = gamerPicture2;
                gamerRegion = gamerRegion2;
                gamePadState = gamePadState2;
                lastGamePadState = lastGamePadState2;
                name = name2;
                lastName = lastName2;
                canBuyGame = canBuyGame2;
                canPlayOnline = canPlayOnline2;
            }

            if(controllerNo == 3)
            {
                playerIndex = PlayerIndex.Three;
                
                gamer = gamer3;
                lastGamer = lastGamer3;
                gamerProfile = gamerProfile3;
                gamerPicture = gamerPicture3;
                gamerRegion = gamerRegion3;
                gamePadState = gamePadState3;
                lastGamePadState = lastGamePadState3;
                name = name3;
                lastName = lastName3;
                canBuyGame = canBuyGame3;
                canPlayOnline = canPlayOnline3;
            }

            if(controllerNo == 4)
            {
                playerIndex = PlayerIndex.Four;
                
                gamer = gamer4;
                lastGamer = lastGamer4;
                gamerProfile = gamerProfile4;
                gamerPicture = gamerPicture4;
                gamerRegion = gamerRegion4;
                gamePadState = gamePadState4;
                lastGamePadState = lastGamePadState4;
                name = name4;
                lastName = lastName4;
                canBuyGame = canBuyGame4;
                canPlayOnline = canPlayOnline4;
            }
        }


        //--------------------------------------------------------------------
        // UpdatePlayer1
        //
        // Updates the player.
        //--------------------------------------------------------------------
        public void UpdatePlayer1()
        {
            // The signed-in gamer collection gives null for an index with nobody signed in, which
            // leads to the guest and disconnected branches below.
            gamer1 = Gamer.SignedInGamers[PlayerIndex.One];
            gamePadState1 = GamePad.GetState(PlayerIndex.One);

            if(gamer1 != null)
            {
                // Reference comparison against the gamer stored by the last UpdateLastData. The
                // profile is fetched only when that gamer differs. If UpdateLastData is never
                // called, lastGamer1 stays null, and the profile is fetched again on every Update.
                if(gamer1 != lastGamer1)
                {
                    //The gamer has changed.
                    name1 = gamer1.Gamertag;
                    // Null on the first sign-in for this slot; otherwise the previous profile is
                    // disposed before its field is overwritten.
                    if(gamerProfile1 != null)
                        gamerProfile1.Dispose();
                    gamerProfile1 = gamer1.GetProfile();
                    // Picture and region are taken from the new profile only at this point, so
                    // they stay fixed until the gamer changes again.
                    gamerPicture1 = gamerProfile1.GamerPicture;
                    gamerRegion1 = gamerProfile1.Region.ThreeLetterWindowsRegionName;
                }

                // The privilege flags are read again every frame while signed in, so a change in
                // Live status shows up on the next Update.
                if(gamer1.IsSignedInToLive)
                {
                    //We are connected to live.
                    if(gamer1.Privileges.AllowPurchaseContent)
                    {
                        //Players account can buy stuff.
                        canBuyGame1 = true;
                    }
                    else
                    {
                        //Can't buy.
                        canBuyGame1 = false;
                    }

                    if(gamer1.Privileges.AllowOnlineSessions)
                    {
                        //Players account can play online.
                        //Note a real game would check other privileges too!
                        canPlayOnline1 = true;
                    }
                    else
                    {
                        //Can't play online.
                        canPlayOnline1 = false;
                    }
                }
                else
                {
                    //Not signed in to live.
                    canBuyGame1 = false;
                    // Both flags are cleared whenever the gamer is not on Live, whatever the
                    // account's privileges.
                    canPlayOnline1 = false;
                }
            }
            else
            {
                //No gamer.
                if(gamePadState1.IsConnected)
                {
                    // gamerProfile1 and gamerRegion1 are not cleared here and still refer to the
                    // last signed-in gamer. Once UpdateLastData stores the null gamer, a later
                    // sign-in by that same gamer counts as a change and the profile is fetched
                    // again.
                    name1 = "Guest";
                    gamerPicture1 = null;
                    canBuyGame1 = false;
                    canPlayOnline1 = false;
                }
                else
                {
                    //Gamepad is disconnected.
                    name1 = "Gamepad Disconnected";
                    // Same clearing as the guest case; only the shown name differs, depending on
                    // the pad's IsConnected flag.
                    gamerPicture1 = null;
                    canBuyGame1 = false;
                    canPlayOnline1 = false;
                }
            }
        }


        //--------------------------------------------------------------------
        // UpdatePlayer2
        //
        // Updates the player.
        //--------------------------------------------------------------------
        public void UpdatePlayer2()
        {
            // Same steps as UpdatePlayer1, applied to PlayerIndex.Two and the slot-2 fields.
            gamer2 = Gamer.SignedInGamers[PlayerIndex.Two];
            gamePadState2 = GamePad.GetState(PlayerIndex.Two);

            if(gamer2 != null)
            {
                // Change detection depends on lastGamer2 having been set by UpdateLastData.
                if(gamer2 != lastGamer2)
                {
                    //The gamer has changed.
                    name2 = gamer2.Gamertag;
                    if(gamerProfile2 != null)
                        gamerProfile2.Dispose();
                    // The previous slot-2 profile was disposed just above, so only the newly
                    // fetched profile is kept.
                    gamerProfile2 = gamer2.GetProfile();
                    gamerPicture2 = gamerProfile2.GamerPicture;
                    gamerRegion2 = gamerProfile2.Region.ThreeLetterWindowsRegionName;
                }

                if(gamer2.IsSignedInToLive)
                {
                    //We are connected to live.
                    if(gamer2.Privileges.AllowPurchaseContent)
                    {
                        //Players account can buy stuff.
                        canBuyGame2 = true;
                    }
                    else
                    {
                        //Can't buy.
                        canBuyGame2 = false;
                    }

                    if(gamer2.Privileges.AllowOnlineSessions)
                    {
                        //Players account can play online.
                        //Note a real game would check other privileges too!
                        canPlayOnline2 = true;
                    }
                    else
                    {
                        //Can't play online.
                        canPlayOnline2 = false;
                    }
                }
                else
                {
                    //Not signed in to live.
                    canBuyGame2 = false;
                    canPlayOnline2 = false;
                }
            }
            else
            {
                //No gamer.
                if(gamePadState2.IsConnected)
                {
                    // The guest case leaves gamerProfile2 and gamerRegion2 holding the last
                    // signed-in gamer's values.
                    name2 = "Guest";
                    gamerPicture2 = null;
                    canBuyGame2 = false;
                    canPlayOnline2 = false;
                }
                else
                {
                    //Gamepad is disconnected.
                    name2 = "Gamepad Disconnected";
                    gamerPicture2 = null;
                    canBuyGame2 = false;
                    canPlayOnline2 = false;
                }
            }
        }


        //--------------------------------------------------------------------
        // UpdatePlayer3
        //
        // Updates the player.
        //--------------------------------------------------------------------
        public void UpdatePlayer3()
        {
            // Same steps as UpdatePlayer1, applied to PlayerIndex.Three and the slot-3 fields.
            gamer3 = Gamer.SignedInGamers[PlayerIndex.Three];
            gamePadState3 = GamePad.GetState(PlayerIndex.Three);

            if(gamer3 != null)
            {
                // Change detection depends on lastGamer3 having been set by UpdateLastData.
                if(gamer3 != lastGamer3)
                {
                    //The gamer has changed.
                    name3 = gamer3.Gamertag;
                    if(gamerProfile3 != null)
                        gamerProfile3.Dispose();
                    gamerProfile3 = gamer3.GetProfile();
                    gamerPicture3 = gamerProfile3.GamerPicture;
                    // The region is read from the profile, so it is refreshed only together with
                    // the profile.
                    gamerRegion3 = gamerProfile3.Region.ThreeLetterWindowsRegionName;
                }

                if(gamer3.IsSignedInToLive)
                {
                    //We are connected to live.
                    if(gamer3.Privileges.AllowPurchaseContent)
                    {
                        //Players account can buy stuff.
                        canBuyGame3 = true;
                    }
                    else
                    {
                        //Can't buy.
                        canBuyGame3 = false;
                    }

                    if(gamer3.Privileges.AllowOnlineSessions)
                    {
                        //Players account can play online.
                        //Note a real game would check other privileges too!
                        canPlayOnline3 = true;
                    }
                    else
                    {
                        //Can't play online.
                        canPlayOnline3 = false;
                    }
                }
                else
                {
                    //Not signed in to live.
                    canBuyGame3 = false;
                    canPlayOnline3 = false;
                }
            }
            else
            {
                //No gamer.
                if(gamePadState3.IsConnected)
                {
                    // The guest case leaves gamerProfile3 and gamerRegion3 holding the last
                    // signed-in gamer's values.
                    name3 = "Guest";
                    gamerPicture3 = null;
                    canBuyGame3 = false;
                    canPlayOnline3 = false;
                }
                else
                {
                    //Gamepad is disconnected.
                    name3 = "Gamepad Disconnected";
                    gamerPicture3 = null;
                    canBuyGame3 = false;
                    canPlayOnline3 = false;
                }
            }
        }


        //--------------------------------------------------------------------
        // UpdatePlayer4
        //
        // Updates the player.
        //--------------------------------------------------------------------
        public void UpdatePlayer4()
        {
            // Same steps as UpdatePlayer1, applied to PlayerIndex.Four and the slot-4 fields.
            gamer4 = Gamer.SignedInGamers[PlayerIndex.Four];
            gamePadState4 = GamePad.GetState(PlayerIndex.Four);

            if(gamer4 != null)
            {
                // Change detection depends on lastGamer4 having been set by UpdateLastData.
                if(gamer4 != lastGamer4)
                {
                    //The gamer has changed.
                    name4 = gamer4.Gamertag;
                    if(gamerProfile4 != null)
                        gamerProfile4.Dispose();
                    gamerProfile4 = gamer4.GetProfile();
                    gamerPicture4 = gamerProfile4.GamerPicture;
                    // The region is read from the profile, so it is refreshed only together with
                    // the profile.
                    gamerRegion4 = gamerProfile4.Region.ThreeLetterWindowsRegionName;
                }

                if(gamer4.IsSignedInToLive)
                {
                    //We are connected to live.
                    if(gamer4.Privileges.AllowPurchaseContent)
                    {
                        //Players account can buy stuff.
                        canBuyGame4 = true;
                    }
                    else
                    {
                        //Can't buy.
                        canBuyGame4 = false;
                    }

                    if(gamer4.Privileges.AllowOnlineSessions)
                    {
                        //Players account can play online.
                        //Note a real game would check other privileges too!
                        canPlayOnline4 = true;
                    }
                    else
                    {
                        //Can't play online.
                        canPlayOnline4 = false;
                    }
                }
                else
                {
                    //Not signed in to live.
                    canBuyGame4 = false;
                    canPlayOnline4 = false;
                }
            }
            else
            {
                //No gamer.
                if(gamePadState4.IsConnected)
                {
                    // The guest case leaves gamerProfile4 and gamerRegion4 holding the last
                    // signed-in gamer's values.
                    name4 = "Guest";
                    gamerPicture4 = null;
                    canBuyGame4 = false;
                    canPlayOnline4 = false;
                }
                else
                {
                    //Gamepad is disconnected.
                    name4 = "Gamepad Disconnected";
                    gamerPicture4 = null;
                    canBuyGame4 = false;
                    canPlayOnline4 = false;
                }
            }
        }


        //--------------------------------------------------------------------
        // UpdateLastData
        //
        // In preperation for updating, this will store last variables.
        // This should be called once only - in Game's update function.
        //--------------------------------------------------------------------
        public void UpdateLastData()
        {

            // Copies current values into the last* fields. Any current-versus-last comparison made
            // after this call sees them equal until the next Update writes new current values.
            // Only gamepad state, gamer and name are stored; profiles, pictures and flags have no
            // last copy.
            lastGamePadState = gamePadState;
            lastGamer = gamer;
            lastName = name;

            // lastGamer1 to lastGamer4 set here are what the per-slot methods compare against on
            // the next Update.
            lastGamePadState1 = gamePadState1;
            lastGamer1 = gamer1;
            lastName1 = name1;

            lastGamePadState2 = gamePadState2;
            lastGamer2 = gamer2;
            lastName2 = name2;

            lastGamePadState3 = gamePadState3;
            lastGamer3 = gamer3;
            lastName3 = name3;

            lastGamePadState4 = gamePadState4;
            lastGamer4 = gamer4;
            lastName4 = name4;

            // Stored once for all slots, since the keyboard state is shared.
            lastKeyboardState = keyboardState;
        }

        /// <summary>
        /// Sets the score and live score of the unsuffixed fields and of each slot to 0, and lives
        /// to 3. It leaves controllerNo, gamer and input data untouched, so the chosen slot and
        /// sign-in state carry over.
        /// </summary>
        public void UpdateReset()
        {
            // Unlike the constructor, this also gives the unsuffixed lives a value of 3.
            score = 0;
            liveScore = 0;
            lives = 3;

            score1 = 0;
            liveScore1 = 0;
            lives1 = 3;

            score2 = 0;
            liveScore2 = 0;
            lives2 = 3;

            score3 = 0;
            liveScore3 = 0;
            lives3 = 3;

            // Slot 4 is reset the same way as the others.
            score4 = 0;
            liveScore4 = 0;
            lives4 = 3;
        }
    }
    //------------------------------------------------------------------------
    // end of Player class
    //------------------------------------------------------------------------
}
//----------------------------------------------------------------------------
// end of Player.cs
//----------------------------------------------------------------------------
