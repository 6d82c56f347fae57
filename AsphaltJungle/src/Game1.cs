/*
 * Runs the game's top-level loop on XNA. It moves between an opening "Press Start" screen, a
 * one-time timed loading screen, the menu and a running level, and it routes gamepad presses,
 * Guide state, trial mode and storage to the Menu, Settings and Level objects it owns. Update
 * keeps the previous and current pad state of the controlling player, so a press is detected as a
 * change from released to pressed. Whether the menu is active decides if the level is updated, and
 * Draw follows the same flags to pick what it renders. A lost or finished game goes through
 * endLevelAndSearchForHighscore, which starts an asynchronous Guide keyboard that Update polls on
 * later frames.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using GalteNix;
using GalteNix.Storage;


namespace Asphalt_Jungle
{
    /// <summary>
    /// Owns every subsystem and decides each frame which one gets input and which one draws. The
    /// flags openingMenu and pause, the loadingTimer countdown and menu.getActive() together select
    /// the mode.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Set in Initialize from Gamer.SignedInGamers. It is indexed both by loop position and by
        /// PlayerIndex, and the sign-out handler reads it to see who is still signed in.
        /// </summary>
        SignedInGamerCollection gamers;
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        ALTANIA_XNA_TTF textWriter;                 // The wrapper for our TTF writer.
        //--------------------------------------------------------------------
        Vector2 openingTextureVector = new Vector2(0, 60);

        Menu menu;
        Settings settings;
        Level level;
        SoundFx soundFX;
        ALTANIA_Music music;
        bool debugMode;
        /// <summary>
        /// Copied each Update from the controlling player's pad. A button counts as pressed on a
        /// frame only when currentState shows Pressed and previousState shows Released, so holding
        /// a button acts once.
        /// </summary>
        GamePadState currentState, previousState;
        /// <summary>
        /// controllingPlayer is the pad that steers the menu and the level, and it can change when
        /// a new game starts. startUpPlayer stays the pad that left the opening screen and is used
        /// to connect storage and to detect sign-out. Both start as PlayerIndex.One, the default
        /// value of the enum.
        /// </summary>
        PlayerIndex controllingPlayer, startUpPlayer;

        // Screens
        bool openingMenu = true;
        Texture2D openingTexture;
        /// <summary>
        /// Total game time in milliseconds at the last blink toggle, compared against the current
        /// time in showOpeningMenu.
        /// </summary>
        double openingBlinkTimer = 0;
        bool openingBlinkSwitch = true;
        
        // Highscore Name
        String newName = "-Eiersalat#Omelett++";
        /// <summary>
        /// Handle of the Guide keyboard started in endLevelAndSearchForHighscore, read only while
        /// highscoreTestRequested is true. newName holds a sentinel string until a typed name has
        /// been read from this handle.
        /// </summary>
        IAsyncResult highscoreTestResult;
        /// <summary>
        /// While true, an open Guide does not pause the game and Back does not leave the menu for
        /// the opening screen.
        /// </summary>
        bool highscoreTestRequested = false;

        // Pause Menu & Load
        bool pause = false;
        KeyboardState previousKeyboardState;
        KeyboardState actualKeyboardState;

        // Background Texture for Font
        Texture2D fontBackground;

        // Loading Screen
        Texture2D loadingPic;
        Vector2 loadingPos = Vector2.Zero;
        /// <summary>
        /// Milliseconds of loading screen left. Update counts it down only after the opening screen
        /// is left, and nothing resets it, so the 2000 ms screen shows once per run. Update runs
        /// game logic at &lt;= 0 and Draw shows the loading screen at &gt; 0, so a value of exactly
        /// 0 counts as finished in both.
        /// </summary>
        double loadingTimer = 2000;
        /// <summary>
        /// Five progress stages, index 0 to 4. Draw shows each one for its own 200 ms window of
        /// loadingTimer, at its own position.
        /// </summary>
        List<Texture2D> loadingTextureList;
        Texture2D loadingTexture;
        Vector2 loadingTexturePos1 = Vector2.Zero, loadingTexturePos2 = Vector2.Zero,
                loadingTexturePos3 = Vector2.Zero, loadingTexturePos4 = Vector2.Zero,
                loadingTexturePos5 = Vector2.Zero;
        Vector2 fontBackgroundPosition;

        // Saving and Loading
        ALTANIA_StorageDevice altaniaStorageDevice;
        public enum StorageState { IDLE, HIGHSCORE_STORAGE_ACTIVE, SETTING_STORAGE_ACTIVE, 
                                   HIGHSCORE_ACTIVE_SETTING_WAITING, SETTINGS_ACTIVE_HIGHSCORE_WAITING }
        StorageState storageState;

        // XBOX 360 - TRIAL MODE
        Texture2D endOfTrialTexture;
        /// <summary>
        /// Set when Y is pressed on the end-of-trial screen while no gamer is signed in on the
        /// controlling pad or the gamer may not buy content. While set, Update handles only Y and B
        /// and then returns early, and Draw shows the menu's refusal window.
        /// </summary>
        bool showNotAllowedToBuyWindowBool;

        Texture2D savingTexture;
        Vector2 loadSavePosition;
        //--------------------------------------------------------------------

        // Constructor
        public Game1()
        {
            this.Window.Title = "Asphalt Jungle 2";
            debugMode = false;

            // Initialize Storage device
            this.altaniaStorageDevice = new ALTANIA_StorageDevice();
            this.altaniaStorageDevice.Initialize(this);

            // Initialize Menu
            menu = new Menu();

            graphics = new GraphicsDeviceManager(this);
            // Full screen at 800x600. The fixed text and texture positions in Draw, such as the
            // centered x of 400, are laid out for this size.
            graphics.PreferredBackBufferWidth = 800;
            graphics.PreferredBackBufferHeight = 600;
            graphics.IsFullScreen = true;
            Content.RootDirectory = "Content";

            // XBOX 360 - TRIAL MODE
            Guide.SimulateTrialMode = false;

            IsMouseVisible = true;
            this.IsFixedTimeStep = true;

            // With a fixed step of 1/60 s, about 16.67 ms, Update is called at that rate.
            // ElapsedGameTime, which counts down loadingTimer, is normally that step.
            TargetElapsedTime = TimeSpan.FromSeconds(1.0 / 60.0);
            // The Guide, SignedInGamer and presence calls elsewhere in this class rely on this
            // component.
            Components.Add(new GamerServicesComponent(this));
        }

        /// <summary>
        /// Draws the opening picture and a blinking prompt, and is called from Draw while
        /// openingMenu is set. The red prompt at y 380 is always drawn. A white copy 3 pixels
        /// higher is drawn before it only in the "on" phase, so the blink comes from that offset
        /// copy.
        /// </summary>
        public void showOpeningMenu(GameTime gameTime)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw( openingTexture, openingTextureVector, Color.White);
            spriteBatch.End();

            textWriter.setColor(Color.LightBlue);

            // Toggles once more than 800 ms have passed since the last toggle. With the last
            // toggle at 1000 ms, a frame at 1801 ms gives 1000 - 1801 = -801 < -800, so the phase
            // flips and the stamp becomes 1801.
            if (openingBlinkTimer - gameTime.TotalGameTime.TotalMilliseconds < -800)
            {
                openingBlinkTimer = gameTime.TotalGameTime.TotalMilliseconds;
                openingBlinkSwitch = !openingBlinkSwitch;
            }

            if (openingBlinkSwitch)
            {
                textWriter.setColor(Color.White);
                textWriter.WriteMenuText(392, 377, 1.2f, "Press Start", this.spriteBatch, TextAlign.center);
            }
            textWriter.setColor(Color.Red);
            textWriter.WriteMenuText(392, 380, 1.2f, "Press Start", this.spriteBatch, TextAlign.center);
            
            // The color is shared state of the writer, so light green stays set for whatever text
            // is written next.
            textWriter.setColor(Color.LightGreen);
        }

        public void setDebugMode(Boolean d)
        {
            debugMode = d;
        }

        protected override void Initialize()
        {
            // base.Initialize calls LoadContent, so spriteBatch and the opening picture exist
            // before the subsystems and textures below are set up.
            base.Initialize();

            // XBOX360 
            SignedInGamer.SignedOut += new EventHandler<SignedOutEventArgs>(SignedInGamer_SignedOut);
            // Both handlers are registered once for the life of the game; only the sign-out
            // handler does any work.
            SignedInGamer.SignedIn += new EventHandler<SignedInEventArgs>(SignedInGamer_SignedIn);

            // Initialize Audio classes
            soundFX = new SoundFx();
            soundFX.Initialize(this);
            soundFX.addSoundEffect("Audio/openingSound");

            music = new ALTANIA_Music();
            music.Initialize(this);
            music.addMusic("Audio/Music/BLASTWAVEFX");
            music.addMusic("Audio/Music/poprockriff04");
            music.addMusic("Audio/Music/relaxation_L1");
            music.addMusic("Audio/Music/rock_the_road_L1");
            music.addMusic("Audio/Music/SFXBible");
            music.addMusic("Audio/Music/speedalizer");

            // Initialize Font
            textWriter = new ALTANIA_XNA_TTF(this, "Font1");
            textWriter.addFont("MenuFont");
            textWriter.addFont("xboxControllerSpriteFont");

            // Initialice Settings
            settings = new Settings();

            // initialize the Menu
            menu.Initialize(this, graphics.GraphicsDevice.Viewport.Width / 2);

            // Initialize the Level.
            level = new Level();
            // Settings is created before Menu and Level but handed to them only after
            // level.Initialize. Update hands over a new Settings again whenever storage
            // reconnects.
            level.Initialize(this);

            // After level initialize
            menu.setSettings(settings);
            level.setSettings(settings);


            setDebugMode(debugMode);

            // The signed-in gamer collection, read in Update for presence and in the sign-out
            // handler.
            gamers = Gamer.SignedInGamers;

            fontBackground = Content.Load<Texture2D>("graphics/font_background");
            // Backdrop for the pause text, which Draw places at (200, 150) behind the centered
            // lines.
            fontBackgroundPosition.X = 200;
            fontBackgroundPosition.Y = 150;
   
            // Loading different End of Trial Textures
            endOfTrialTexture = Content.Load<Texture2D>("graphics/background_endOfTrial");

            // Loading loading-textures
            loadingPic = Content.Load<Texture2D>("graphics/loading");

            loadingTextureList = new List<Texture2D>();
            loadingTextureList.Add(Content.Load<Texture2D>("graphics/loading_20"));
            loadingTextureList.Add(Content.Load<Texture2D>("graphics/loading_40"));
            loadingTextureList.Add(Content.Load<Texture2D>("graphics/loading_60"));
            loadingTextureList.Add(Content.Load<Texture2D>("graphics/loading_80"));
            loadingTextureList.Add(Content.Load<Texture2D>("graphics/loading_100"));

            // The stage positions share an X of 355 and rise by 90 pixels per stage, from a Y of
            // 485 for the first to a Y of 125 for the fifth.
            loadingTexturePos1.X = 355;
            loadingTexturePos1.Y = 485;
            loadingTexturePos2.X = 355;
            loadingTexturePos2.Y = 395;
            loadingTexturePos3.X = 355;
            loadingTexturePos3.Y = 305;
            loadingTexturePos4.X = 355;
            loadingTexturePos4.Y = 215;
            loadingTexturePos5.X = 355;
            loadingTexturePos5.Y = 125;

            // Loading Load & Save Sign
            loadingTexture = Content.Load<Texture2D>("graphics/menu/menu_loading");
            savingTexture = Content.Load<Texture2D>("graphics/menu/menu_saving");
            // Shared spot for the load and save indicators drawn at the end of Draw.
            loadSavePosition = new Vector2(550, 480);

            // antialiasing
            graphics.PreferMultiSampling = true;
            // The graphics device was already created in base.Initialize, so the request is
            // applied to it here.
            graphics.ApplyChanges();
            GraphicsDevice.PresentationParameters.MultiSampleCount = 4;
        }


        /// <summary>
        /// Runs from within base.Initialize, so both objects are ready before the rest of
        /// Initialize and before the first Draw.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            openingTexture = Content.Load<Texture2D>("graphics/opening");
        }

        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Handles one frame in a fixed order. It polls the pad, updates the components and
        /// settings, and reacts to the Guide and trial mode. It then either waits for Start on the
        /// opening screen or runs the loading countdown, the storage checks and the menu or level
        /// logic. Several branches return early, which skips the later steps for that frame,
        /// including level.Update and the music button.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            previousState = currentState;
            currentState = GamePad.GetState(controllingPlayer);
            // base.Update, and with it the GamerServicesComponent, runs on every frame, also on
            // the opening screen and on the frames that return early below.
            base.Update(gameTime);
            settings.Update(gameTime);

            // xbox 360 trial mode
            if (!Guide.IsVisible)
            {
                // A fresh A press on a finished level starts the next one and clears the local
                // pause flag. The press is ignored while the Guide is open.
                if (currentState.Buttons.A == ButtonState.Pressed &&
                    previousState.Buttons.A == ButtonState.Released && 
                    level.isFinished())
                {
                    level.startNextLevel(gameTime);

                    if (pause)
                    {
                        pause = false;
                    }
                }
            }

            // Guide Code & pause
            if (Guide.IsVisible && highscoreTestRequested == false && menu.getMenuType() != Menu.MenuType.HIGHSCORES_MENU)
            {
                // Opening the Guide pauses the game both here and in the level. This does not
                // happen while the highscore keyboard is pending or the highscores menu is shown,
                // because the Guide is used there on purpose.
                pause = true;
                level.setPause(true);
            }

            // No Vibration in Guide and Pause
            if (Guide.IsVisible || pause)
            {
               // Rumble is cleared every frame while paused or in the Guide, so a vibration set by
               // the level does not keep running.
               GamePad.SetVibration(controllingPlayer, 0, 0);
            }

            // XBOX 360 - TRIAL MODE
            if (Guide.IsTrialMode && level.isEndOfTrialMode(gameTime) && !menu.getActive())
            {
                // Once the level reports the trial limit and no menu is active, the game stays
                // paused on the end-of-trial screen.
                pause = true;
                level.setPause(true);

                if (showNotAllowedToBuyWindowBool)
                {
                    // If you want to open signIn
                    if (currentState.Buttons.Y == ButtonState.Pressed &&
                        previousState.Buttons.Y == ButtonState.Released)
                    {
                        Guide.ShowSignIn(1, false);
                        showNotAllowedToBuyWindowBool = false;
                    }
                    
                    if (currentState.Buttons.B == ButtonState.Pressed && 
                        previousState.Buttons.B == ButtonState.Released)
                    {
                        showNotAllowedToBuyWindowBool = false;
                    }
                    // Returning here keeps the opening-screen check, storage, menu, level and
                    // music steps from running while the refusal window is shown.
                    return;
                }
                else
                {
                    // Buying the full version
                    if (currentState.Buttons.Y == ButtonState.Pressed &&
                        previousState.Buttons.Y == ButtonState.Released)
                    {
                        // The Marketplace opens only for a gamer signed in on the controlling pad
                        // who may buy content. Otherwise the refusal window is raised for the
                        // following frames.
                        if( Gamer.SignedInGamers[controllingPlayer] != null &&
                            Gamer.SignedInGamers[controllingPlayer].Privileges.AllowPurchaseContent)
                        {
                            Guide.ShowMarketplace(controllingPlayer);   
                        }
                        else
                        {
                            showNotAllowedToBuyWindowBool = true;
                        }
                    }
                }
            }
            
            


            // Start if nobody is in Hauptmenu :D
            if (openingMenu)
            {
                // The lowest-numbered pad holding Start wins. The check reads the raw pad state
                // rather than a change, so holding Start on the opening screen is enough. That pad
                // becomes both controllingPlayer and startUpPlayer.
                for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
                {
                    GamePadState g = GamePad.GetState(p);
                    if (g.Buttons.Start == ButtonState.Pressed)
                    {
                        openingMenu = false;
                        controllingPlayer = p;
                        startUpPlayer = p;
                        menu.setControllingPlayer(controllingPlayer);
                        menu.setActive(true);
                        break;
                    }
                }
            }
            else
            {
                if (loadingTimer >= 0)
                {
                    loadingTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
                }


                // Copies the storage device's saving-disabled flag into settings and menu every
                // frame, so both follow a device that goes away or comes back.
                if (altaniaStorageDevice.getSavingDisabledBool())
                {
                    settings.setSavingDisabledBool(true);
                    menu.setSavingDisabledBool(true);
                }
                else
                {
                    settings.setSavingDisabledBool(false);
                    menu.setSavingDisabledBool(false);
                }

                // Not in Guide, a Gamer has started
                if (!Guide.IsVisible)
                {
                    // Whenever the storage device reports a connection for the starting player,
                    // menu and settings are rewired to it and the highscore and settings are set
                    // up again. The fresh settings are then handed to menu and level. Saved
                    // highscores and settings are reloaded, and the flag cleared, only after a
                    // recorded disconnect.
                    if (altaniaStorageDevice.tryToConnectStorageDevice(startUpPlayer))
                    {

                        // Initialize all Storage Devices
                        menu.setDeviceAndResult(altaniaStorageDevice);
                        settings.setDeviceAndResult(altaniaStorageDevice);

                        // Reload Highscore and Settings
                        menu.initializeHighscore();
                        settings.Initialize(this);
                        menu.setSettings(settings);
                        level.setSettings(settings);
                        if (altaniaStorageDevice.getStorageDeviceWasDisconnected())
                        {
                            menu.loadHighscores();
                            settings.load();
                            altaniaStorageDevice.setStorageDeviceWasDisconnected(false);
                        }
                    }
                }

                menu.Update(gameTime);
                // Called every frame with false; a right shoulder press further down passes true
                // instead.
                music.playRandomMusic(gameTime, settings.getMusicVolume(), false);
                // Menu logic waits for the loading countdown to end. Until then only menu.Update
                // and the music call above run in this branch.
                if (menu.getActive() && loadingTimer <= 0)
                {
                    IsMouseVisible = true;

                    // In Menu
                    for (int i = 0; i < gamers.Count; i++)
                    {
                        // Every signed-in gamer is shown as being in the menus while the menu is
                        // active.
                        if (gamers[i] != null)
                        {
                            gamers[i].Presence.PresenceMode = GamerPresenceMode.InTheMenus;
                        }
                    }
                    // XBOX 360 - STOP VIBRATION
                    GamePad.SetVibration(controllingPlayer, 0, 0);

                    // test a request
                    if (highscoreTestRequested && highscoreTestResult.IsCompleted)
                    {
                        try
                        {
                            
                            // try to show keyboard & get name/Highscore

                            if (newName.Equals("-Eiersalat#Omelett++"))
                            {
                                newName = Guide.EndShowKeyboardInput(highscoreTestResult);
                            }

                        }
                        catch
                        {
                            // when keyboard is taken, but unavailable
                            if (gamers[controllingPlayer] != null)
                            {
                                // If reading the keyboard result throws, the score is stored at
                                // once under the controlling gamer's gamertag, or under "Guest" if
                                // nobody is signed in, and the request ends.
                                menu.testHighscore(gamers[controllingPlayer].Gamertag, level.getScore(), level.getNrOfPlayedLevels(), level.getStartingDifficulty());
                            }
                            else
                            {
                                menu.testHighscore("Guest", level.getScore(), level.getNrOfPlayedLevels(), level.getStartingDifficulty());
                            }
                            highscoreTestRequested = false;
                            newName = "-Eiersalat#Omelett++";
                        }
                        // The score is stored only once the Guide has closed, so the typed name is
                        // final, and only if the catch has not stored it already; afterwards the
                        // request flag and the sentinel are reset so the next highscore can be
                        // entered.
                        if (highscoreTestRequested && !Guide.IsVisible)
                        {
                            menu.testHighscore(newName, level.getScore(), level.getNrOfPlayedLevels(), level.getStartingDifficulty());
                            highscoreTestRequested = false;
                            newName = "-Eiersalat#Omelett++";
                        }
                    }

                    // Being in the menu clears the local pause flag every frame.
                    pause = false;

                    // Open Opening Menu
                    if (currentState.Buttons.Back == ButtonState.Pressed
                        && previousState.Buttons.Back == ButtonState.Released
                        && highscoreTestRequested == false
                        && menu.getMenuType() == Menu.MenuType.START_CAREER)
                    {
                        // Back leads to the opening screen only from the START_CAREER menu, and
                        // only when no highscore name is pending.
                        openingMenu = true;
                        menu.setActive(false);
                    }

                    if (menu.getStorageDeviceDisconnectedCommand())
                    {
                        altaniaStorageDevice.storageDeviceDisconnected();
                    }

                    // 180000 ms is three minutes without menu input. The game then drops back to
                    // the opening screen, and the menu returns to its main page.
                    if (menu.getTimePassedWithoutInput() > 180000)
                    {
                        openingMenu = true;
                        menu.setActive(false);
                        menu.returnToMainMenu();
                        pause = false;
                    }
                }
                else
                {
                    if (loadingTimer <= 0)
                    {
                        // When no controller is connected
                        if (!currentState.IsConnected && !level.isFinished())
                        {
                            // A disconnected controlling pad pauses a running level; a finished
                            // level is not paused.
                            pause = true;
                            level.setPause(true);
                        }

                        // The menu's new-game request is used once: the flag is reset first. The
                        // level is then reset with the menu's difficulty, pad, input mode and the
                        // current settings, and controllingPlayer follows the pad chosen in the
                        // menu.
                        if (menu.isNewGame())
                        {
                            menu.resetNewGame();
                            pause = false;
                            level.setStartingDifficulty(menu.getDifficultySettings());
                            level.reset();
                            level.setPause(false);
                            controllingPlayer = menu.getControllingPlayer();
                            level.setControllingPlayer(controllingPlayer);
                            level.setIsPlayingWithKeyboard(menu.getIsPlayingWithKeyboard());
                            level.setSettings(settings);
                        }
                        if (level.returnToMainMenu)
                        {
                            // Returning here skips level.Update and the music button for this
                            // frame; the menu is shown from the next frame on.
                            menu.returnToMainMenu();
                            menu.setActive(true);
                            return;
                        }
                        for (int i = 0; i < gamers.Count; i++)
                        {
                            if (gamers[i] != null)
                            {
                                // Presence follows the local pause flag for every signed-in gamer.
                                if (pause == true)
                                {
                                    gamers[i].Presence.PresenceMode = GamerPresenceMode.Paused;
                                }
                                else
                                {
                                    gamers[i].Presence.PresenceMode = GamerPresenceMode.Playing;
                                }
                            }
                        }

                        if (!Guide.IsVisible)
                        {
                            if (currentState.Buttons.Start == ButtonState.Pressed &&
                                previousState.Buttons.Start == ButtonState.Released)
                            {
                                // Start on a lost game ends it and searches for a highscore, and
                                // on a running level it toggles pause. On a finished level it does
                                // nothing here, because A starts the next level.
                                if (level.getGameOver())
                                {
                                    level.car.stopForceFeedback();
                                    endLevelAndSearchForHighscore();
                                }
                                else if (!level.isFinished())
                                {
                                    pause = !pause;
                                    level.setPause(pause);
                                }
                            }
                        }

                        if (!Guide.IsVisible)
                        {
                            if (currentState.Buttons.Back == ButtonState.Pressed &&
                                previousState.Buttons.Back == ButtonState.Released)
                            {
                                
                                // Back ends the game with a highscore search when it is paused and
                                // lost, or when the trial limit is reached. When paused in any
                                // other case, it goes to the menu without a highscore, as the
                                // pause screen tells the player.
                                if ((pause && level.getGameOver()) || level.isEndOfTrialMode(gameTime))
                                {
                                    pause = false;
                                    endLevelAndSearchForHighscore();
                                }
                                else if (pause)
                                {
                                    menu.setActive(true);
                                    menu.returnToMainMenu();
                                }
                            }
                        }

                        // The level updates every frame outside the menu, also while paused; it
                        // learns the pause state only through setPause.
                        level.Update(gameTime);
                    }
                }                
                if (currentState.Buttons.RightShoulder == ButtonState.Pressed)
                {
                    // A fresh right shoulder press calls the music player with true. This works in
                    // both menu and game once past the opening screen, unless an early return
                    // skipped it.
                    if (previousState.Buttons.RightShoulder == ButtonState.Released)
                    {
                        music.playRandomMusic(gameTime, settings.getMusicVolume(), true);
                    }
                }
            }
        }
        // End of every Level
        public void endLevelAndSearchForHighscore()
        {
            // Called from Update when a game ends. While a name request is pending, a second call
            // skips the score check and only switches menus. A qualifying score opens the Guide
            // keyboard asynchronously, prefilled with the gamertag or a placeholder, and Update
            // stores the score once the name is read. Any other score goes to the menu at once
            // with an empty name and difficulty 0.
            if (highscoreTestRequested == false)
            {
                if (menu.testHighscore(level.getScore()))
                {
                    highscoreTestRequested = true;
                    if (Gamer.SignedInGamers[controllingPlayer] != null)
                    {
                        highscoreTestResult = Guide.BeginShowKeyboardInput(controllingPlayer, "You reached a new Highscore: ",
                                "Type your Name: (max. 16 Characters)", Gamer.SignedInGamers[controllingPlayer].Gamertag, null, null);
                    }
                    else
                    {
                        highscoreTestResult = Guide.BeginShowKeyboardInput(controllingPlayer, "You reached a new Highscore: ",
                                "Type your Name: (max. 16 Characters)", "ENTER YOUR NAME", null, null);
                    }
                }
                else
                {
                    menu.testHighscore("", level.getScore(), level.getNrOfPlayedLevels(), 0);
                }
            }
            // In every case the menu becomes active on its highscores page, and the new-game flag
            // is cleared so the level is not reset again.
            menu.setActive(true);
            menu.resetNewGame();
            menu.returnToMainMenu();
            menu.setMenuType(Menu.MenuType.HIGHSCORES_MENU);
        }

        /// <summary>
        /// Picks one view from the same flags as Update: the opening screen, the loading screen,
        /// the menu, or the level with its overlays. Once past the opening screen, the load and
        /// save indicators are drawn on top, and base.Draw then draws the components.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            if (openingMenu)
            {
                showOpeningMenu(gameTime);
            }
            else
            {
                // functioning, beautiful as hell 
                if (loadingTimer > 0)
                {
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    spriteBatch.Draw(loadingPic, loadingPos, Color.White);
                    // Only one stage is drawn per frame, chosen by 200 ms windows of the
                    // countdown. At 1500 ms the first stage shows at a Y of 485, at 700 ms the
                    // second at 395, and at 100 ms the fifth at 125.
                    if (loadingTimer < 200)
                    {
                        spriteBatch.Draw(loadingTextureList[4], loadingTexturePos5, Color.White);
                    }
                    if (loadingTimer >= 200 && loadingTimer < 400)
                    {
                        spriteBatch.Draw(loadingTextureList[3], loadingTexturePos4, Color.White);
                    }
                    if (loadingTimer >= 400 && loadingTimer < 600)
                    {
                        spriteBatch.Draw(loadingTextureList[2], loadingTexturePos3, Color.White);
                    }
                    if (loadingTimer >= 600 && loadingTimer < 800)
                    {
                        spriteBatch.Draw(loadingTextureList[1], loadingTexturePos2, Color.White);
                    }
                    if (loadingTimer >= 800)
                    {
                        spriteBatch.Draw(loadingTextureList[0], loadingTexturePos1, Color.White);
                    }
                    spriteBatch.End();
                }
                else
                {
                    if (menu.getActive())
                    {
                        // Settings draws before the menu, so the menu lies over it.
                        settings.Draw(spriteBatch);
                        menu.Draw(spriteBatch);
                    }
                    else
                    {
                        level.Draw(spriteBatch, gameTime);
                        // The pause overlay is left out once the level reports the trial limit,
                        // and the end-of-trial screen below takes its place in trial mode.
                        if (pause && !level.isEndOfTrialMode(gameTime))
                        {
                            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
                            spriteBatch.Draw(fontBackground, fontBackgroundPosition, Color.White);
                            spriteBatch.End();

                            textWriter.setColor(Color.White);
                            
                            textWriter.WriteMenuText(400, 200, 0.5f, "GAME PAUSED", this.spriteBatch, TextAlign.center);
                            if (!menu.getIsPlayingWithKeyboard())
                            {
                                // XBOX - Using Xbox Spritefont for Controller
                                textWriter.WriteMenuText(400, 280, 0.5f, "PRESS       TO CONTINUE", this.spriteBatch, TextAlign.center);
                                // The blanks left in the sentence are filled by single characters
                                // drawn separately, right-aligned at fixed X positions, so moving
                                // the sentence means moving these too.
                                textWriter.WriteMenuText(350, 280, 0.5f, "%", this.spriteBatch, TextAlign.right);

                                textWriter.WriteMenuText(400, 370, 0.45f, "PRESS        TO RETURN TO MENU", this.spriteBatch, TextAlign.center);
                                textWriter.WriteMenuText(310, 370, 0.5f, "#", this.spriteBatch, TextAlign.right);

                                textWriter.WriteMenuText(400, 400, 0.45f, "(You will not achieve a highscore)", this.spriteBatch, TextAlign.center);
                            }
                            // If we play with Keyboard
                            else
                            {
                                textWriter.WriteMenuText(400, 280, 0.5f, "PRESS ESCAPE TO CONTINUE", this.spriteBatch, TextAlign.center);
                                textWriter.WriteMenuText(400, 370, 0.45f, "PRESS ENTER TO RETURN TO MENU", this.spriteBatch, TextAlign.center);
                                textWriter.WriteMenuText(400, 400, 0.45f, "(You will not achieve a highscore)", this.spriteBatch, TextAlign.center);
                            }
                        }
                        // XBOX 360 - END OF TRIAL TEXTURE
                        if (Guide.IsTrialMode && level.isEndOfTrialMode(gameTime))
                        {
                            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
                            spriteBatch.Draw(endOfTrialTexture, Vector2.Zero, Color.White);
                            spriteBatch.End();

                            textWriter.setColor(Color.White);

                            textWriter.WriteMenuText(570, 300, 0.6f, "Press       to buy", this.spriteBatch, TextAlign.center);
                            textWriter.WriteMenuText(570, 350, 0.6f, "the full version", this.spriteBatch, TextAlign.center);
                            textWriter.WriteMenuText(585, 510, 0.6f, "Return to menu", this.spriteBatch, TextAlign.center);
                            
                            textWriter.setColor(Color.White);
                            // As on the pause screen, the single characters fill the blanks in the
                            // centered lines above and must move with them.
                            textWriter.WriteMenuText(560, 300, 0.5f, "(", this.spriteBatch, TextAlign.right);
                            textWriter.WriteMenuText(575, 480, 0.5f, "#", this.spriteBatch, TextAlign.right);

                            if (showNotAllowedToBuyWindowBool)
                            {
                                menu.showNotAllowedToBuyWindow(spriteBatch);
                            }
                        }
                        // Settings draws after the level and its overlays, so its output lies on
                        // top of the game view.
                        settings.Draw(spriteBatch);
                    }
                }

                // The load and save indicators appear only while saving is enabled, both at one
                // spot. If both flags are set, the save sign is drawn last and covers the load
                // sign.
                if (!settings.getSavingDisabledBool())
                {
                    // Draw "LOAD"-Texture
                    textWriter.setColor(Color.GhostWhite);
                    if (settings.isLoading())
                    {
                        spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
                        spriteBatch.Draw(loadingTexture, loadSavePosition, Color.White);
                        spriteBatch.End();
                    }

                    // Draw "SAVE"-Texture
                    if (settings.isSaving())
                    {
                        spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.Opaque);
                        spriteBatch.Draw(savingTexture, loadSavePosition, Color.White);
                        spriteBatch.End();
                    }
                }
            }
            base.Draw(gameTime);
        }


        // XBOX 360
        private void SignedInGamer_SignedIn(Object sender, SignedInEventArgs e)
        {
        }

        /// <summary>
        /// If the pad that left the opening screen signs out, the game goes back to the opening
        /// screen and tells the storage device. If only the current controlling pad signs out, the
        /// game goes to the menu instead. Both cases clear the local pause flag.
        /// </summary>
        private void SignedInGamer_SignedOut(Object sender, SignedOutEventArgs e)
        {
            // startupPlayer Signed out. Opening Menu
            if (gamers[startUpPlayer] == null)
            {
                openingMenu = true;
                menu.setActive(false);
                menu.returnToMainMenu();
                pause = false;
                altaniaStorageDevice.playerDisconnected();
            }
            // Signed out if you are playing
            else if( gamers[controllingPlayer] == null )
            {
                menu.setActive(true);
                menu.returnToMainMenu();
                pause = false;
            }
        }
    }
}
