/*
 * Runs the game's main menu: it loads its textures and fonts, reads four gamepads and the keyboard
 * each frame, and draws whichever screen is current. Initialize must run first. It fills three
 * parallel lists indexed by MenuType value and places the pointer, and setSettings must supply a
 * Settings object before setActive, Update or Draw touch it. Each frame Update finds the
 * controlling pad, tracks idle time, then turns button edges into changes of three shared values:
 * menuType (screen shown), activeMenuType (highlighted entry) and pointerPosition. Draw reads
 * those same values to choose and lay out the screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

using GalteNix;
using GalteNix.Storage;

namespace Asphalt_Jungle
{
	class Menu
	{
		
		// ----------------------------- Attributes ------------------------------ //
		
		public enum MenuType { START_CAREER, HIGHSCORES_MENU, HELP, OPTIONS, BUY_FULL_VERSION_MENU, MEDALS, CREDITS_MENU, OTHER_GAMES, EXIT, QUICKSTART };
		private Game myGame;
		bool active;
		int viewPortCenterX;
		/// <summary>
		/// Game time in milliseconds of the last accepted menu input. Update handles navigation
		/// only once more than 150 ms have passed since this value.
		/// </summary>
		double lastMenuSwitchTime;
		/// <summary>
		/// Pad whose state drives the menu. Update hands control to any acceptable pad whose state
		/// changed this frame.
		/// </summary>
		PlayerIndex controllingPlayer;

		/// <summary>
		/// Holds two fonts. Calls pass 0 as the last WriteMenuText argument for ordinary text and 1
		/// for the single-character labels.
		/// </summary>
		ALTANIA_XNA_TTF textWriter;
		Highscore highscore;
		Credits credits;
		OtherGames otherGames;

		Settings settings;

		private Texture2D background, help;
		Vector2 quickstartPicPos = new Vector2(300, 425f), quickstartTextPos = new Vector2(0, 0);
		Vector2 helpPosition = Vector2.Zero, helpPosition2 = Vector2.Zero;
		Vector2 backgroundPosition = Vector2.Zero;
		Texture2D quickstartPic, quickstartText;

		/// <summary>
		/// Y coordinate of each main-menu row, indexed by (int)MenuType. It holds nine entries, one
		/// per member from START_CAREER to EXIT, so QUICKSTART has no row.
		/// </summary>
		List<int> menuEntryPosition;
		List<string> mainElements;

		Color menuTextColor = Color.White;
		Color menuColorActive = Color.Yellow;

		private Texture2D pointerTexture;
		/// <summary>
		/// pointerPositionSave is overwritten with the current pointer position on every frame that
		/// idle time stays above 2000 ms.
		/// </summary>
		Vector2 pointerPosition = Vector2.Zero, pointerPositionSave = Vector2.Zero;
		/// <summary>
		/// Pointer X for each main-menu row, in the same index order as menuEntryPosition.
		/// </summary>
		List<int> pointerPositionsX;

		#region Level Preview Attributes

		List<Texture2D> levelPreviewList;
		List<Vector2> levelPreviewPositionList;
		bool showLevelIsLocked = false;
		bool showQuickstartGuide = true;

		#endregion

		/// <summary>
		/// One state per PlayerIndex One to Four, indexed by (int)PlayerIndex. Comparing the
		/// previous and current lists detects press and release edges.
		/// </summary>
		List<GamePadState> currentState;
		List<GamePadState> previousState;
		KeyboardState previousKeyboardState, actualKeyboardState;

		/// <summary>
		/// Help page counter. The confirm button cycles it through 0 to 3, and choosing How To Play
		/// resets it to 0.
		/// </summary>
		int helpPageNr = 0;

		/// <summary>
		/// Guard that turns every Initialize call after the first into a no-op, so the lists are
		/// filled only once.
		/// </summary>
		bool initialized;
 		Texture2D exitMenuTexture;

		// ----------------------------- Initialize ------------------------------ //
		public void Initialize( Game g, int _viewPortCenterX )
		{
			// Returning early keeps setMenuAssets from appending a second set of nine entries to
			// each list.
			if( initialized == true )
				return;
			initialized = true;

			myGame = g;
			activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK;
			viewPortCenterX = _viewPortCenterX;
			// Starting at -250 lets input through on the first frame: at time 0, -250 - 0 = -250,
			// which is below the -150 threshold in Update.
			lastMenuSwitchTime = -250.0;
			active = true;

			highscore = new Highscore();
			credits = new Credits();
			credits.Initialize( myGame );

			otherGames = new OtherGames();
			otherGames.Initialize( myGame );

			textWriter = new ALTANIA_XNA_TTF( myGame );
			// Fonts are added in this order, and later calls select them by index 0 and 1.
			textWriter.addFont( "MenuFont" );
				textWriter.addFont( "xboxControllerSpriteFont" );

			mainElements = new List<string>();
			pointerPositionsX = new List<int>();
			menuEntryPosition = new List<int>();

			// Must come before the pointer placement below, which indexes the lists that this call
			// fills.
			setMenuAssets();

			// Four car textures, indexed in Draw by (int)settings.getCarColor(), so that value has
			// to stay between 0 and 3.
			carColorList = new List<Texture2D>();
			carColorList.Add( myGame.Content.Load<Texture2D>( "graphics/Car/car_red" ) );
			carColorList.Add( myGame.Content.Load<Texture2D>( "graphics/Car/car_blue" ) );
			carColorList.Add( myGame.Content.Load<Texture2D>( "graphics/Car/car_brown" ) );
			carColorList.Add( myGame.Content.Load<Texture2D>( "graphics/Car/car_green" ) );

			carColorPos.X = 655;
			carColorPos.Y = 345;

			background = myGame.Content.Load<Texture2D>( "graphics/background_main" );
			help = myGame.Content.Load<Texture2D>( "graphics/Controller/help_steering" );
			helpPosition2.X = 80;
		
			pointerTexture = myGame.Content.Load<Texture2D>( "graphics/pointer" );
			exitMenuTexture = myGame.Content.Load<Texture2D>( "graphics/background_endOfTrial" );

			quickstartPic = myGame.Content.Load<Texture2D>( "graphics/Controller/quickstart" ); 
			quickstartText = myGame.Content.Load<Texture2D>( "graphics/Controller/quickstart_text" ); 

			menuType = MenuType.START_CAREER;
			activeMenuType = MenuType.START_CAREER;
			// Centres the pointer on the row by subtracting half its height. With a 40-pixel-high
			// pointer, the START_CAREER row at Y 105 puts the pointer at Y 85.
			pointerPosition.X = pointerPositionsX[ (int) activeMenuType ];
			pointerPosition.Y = menuEntryPosition[ (int) activeMenuType ] - (pointerTexture.Height/2);

			currentState = new List<GamePadState>();
			previousState = new List<GamePadState>();
			
			// Adds four default states so Update can index previousState and currentState by
			// PlayerIndex from its first frame.
			for( PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++ ) {
				currentState.Add( new GamePadState() );
				previousState.Add( new GamePadState() ); }

			altania_xbox_music = new ALTANIA_XBOX_Music();
			altania_xbox_music.Initialize( myGame );
		}

		/// <summary>
		/// One-shot flag read: it returns true once after X is pressed on the Options screen, then
		/// clears, so the caller reacts a single time.
		/// </summary>
		public bool getStorageDeviceDisconnectedCommand()
		{
			if( storageDeviceDisconnected == true )
			{
				storageDeviceDisconnected = false;
				return true;
			}
			return false;
		}


		// ---------------------------------- Set ---------------------------------- //

		public void setTestWindowsHighscore( int score, int numberOfPlayedLevels )
		{
			// The score details are stored only when the highscore object accepts the score;
			// otherwise only the flag is cleared.
			if( testHighscore( score ) == true )
			{
				testWindowsHighscore = true;
				menuScore = score;
				menuPlayedLevels = numberOfPlayedLevels;
				// Stores the current difficulty enum as an int.
				menuStartingLevel = (int) getDifficultySettings();
				return;
			}
			testWindowsHighscore = false;
		}

		bool savingDisabled = false;
		public bool getSavingDisabledBool(){ return savingDisabled; }
		/// <summary>
		/// Passes the flag on to the highscore object so both agree on whether saving is allowed.
		/// </summary>
		public void setSavingDisabledBool( bool b )
		{
			savingDisabled = b;
			highscore.setSavingDisabledBool( b );
		}

		public GalteNix.DifficultyLevels.DIFFICULTY getDifficultySettings()
		{
			return difficulty;
		}

		/// <summary>
		/// Returns false whatever the isPlayingWithKeyboard field that Update maintains holds.
		/// </summary>
		public bool getIsPlayingWithKeyboard()
		{
			return false;
		}

		public ALTANIA_XBOX_Music altania_xbox_music;
		bool storageDeviceDisconnected = false;
		public void initializeHighscore(){ highscore.Initialize( myGame ); }
		public void loadHighscores(){ highscore.loadHighscores(); }
		public void setDeviceAndResult( ALTANIA_StorageDevice d ){ highscore.setStorageDevice( d ); }
		public void setMenuType( MenuType m ){ menuType = m; }
		public bool isNewGame() { return newGame; }
		public void resetNewGame() { newGame = false; }
		DifficultyLevels.DIFFICULTY difficulty = DifficultyLevels.DIFFICULTY.NORMAL;
		/// <summary>
		/// When testAndMaybeAddNewHighscore returns false, the highscore screen is told to show the
		/// latest result.
		/// </summary>
		public void testHighscore( string name, int score, int nrOfLevels, int startingLevel ){ if( false == highscore.testAndMaybeAddNewHighscore( name, score, nrOfLevels, startingLevel )){ highscore.setShowLatestResult( true ); } }
		public void setControllingPlayer( PlayerIndex cp ){ controllingPlayer = cp; }
		/// <summary>
		/// Appends nine entries to each list in MenuType order, START_CAREER to EXIT, so position i
		/// in all three lists describes the same row.
		/// </summary>
		public void setMenuAssets()
		{
			pointerPositionsX.Add( 210 );
			pointerPositionsX.Add( 215 );
			pointerPositionsX.Add( 200 );
                        pointerPositionsX.Add( 255 );
			pointerPositionsX.Add( 145 );
			pointerPositionsX.Add( 270 );
			pointerPositionsX.Add( 275 );
                        pointerPositionsX.Add( 220 );
			pointerPositionsX.Add( 220 );

			menuEntryPosition.Add( 105 );
			menuEntryPosition.Add( 155 );
			menuEntryPosition.Add( 205 );
			menuEntryPosition.Add( 250 );
			menuEntryPosition.Add( 300 );
			menuEntryPosition.Add( 350 );
			menuEntryPosition.Add( 395 );
			menuEntryPosition.Add( 445 );
			menuEntryPosition.Add( 495 );

			mainElements.Add( "Start Game" );
			mainElements.Add( "Highscores" );
			mainElements.Add( "How To Play" );
			mainElements.Add( "Options" );
			mainElements.Add( "Buy Full Version" );
			mainElements.Add( "Medals" );
			mainElements.Add( "Credits" );
			mainElements.Add( "Other Games" );
			mainElements.Add( "Exit Game" );
		}

		/// <summary>
		/// Draws nothing outside trial mode. In trial mode it repaints the full background over
		/// whatever Draw has already produced, then writes the sign-in prompt on top.
		/// </summary>
		public void showNotAllowedToBuyWindow( SpriteBatch spriteBatch )
		{
			if( Guide.IsTrialMode == false )
			    return;

			spriteBatch.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
				spriteBatch.Draw( background, backgroundPosition, Color.White );
			spriteBatch.End();

			textWriter.WriteMenuText( 400, 230, 0.6f, "This profile is not allowed to purchase content", spriteBatch, 0 );
			textWriter.WriteMenuText( 400, 300, 0.6f, "Please sign in with a XBOX LIVE profile", spriteBatch, 0 );
			textWriter.WriteMenuText( 400, 370, 0.6f, "Press     to sign in with another profile", spriteBatch, 0 );
			textWriter.setColor( Color.White );
			textWriter.WriteMenuText( 220, 370, 0.45f, "(", spriteBatch, 1 );

			showBackToMainMenuButton( spriteBatch );
		}
		/// <summary>
		/// Reactivating the menu saves medals when settings reports it is initialized. The settings
		/// field has to be set beforehand, because the check dereferences it.
		/// </summary>
		public void setActive( bool a ) { active = a; if( active == true && settings.isInitialized() ) settings.saveMedals(); }
		public bool getActive() { return active; }
		public void setSettings( Settings s ) { settings = s; }

		// ---------------------------------- Get ---------------------------------- //

		enum OptionMenuOptions { FORCE_FEEDBACK, MUSIC_VOLUME }
		/// <summary>
		/// Which of the two Options rows is highlighted. Up and down toggle between them.
		/// </summary>
		OptionMenuOptions activeOptionMenuOption;

		/// <summary>
		/// menuType decides which screen Draw shows. activeMenuType is the highlighted row on the
		/// main list, or QUICKSTART after Start Game is chosen.
		/// </summary>
		MenuType menuType;
		MenuType activeMenuType = MenuType.START_CAREER;
		int activeChooseLevelNr = 0;

		bool testWindowsHighscore = false;

		public MenuType getMenuType() { return menuType; }

		bool newGame = false;

		public bool testHighscore( int score ) { return highscore.testHighscore( score ); }
		
		List<Texture2D> carColorList;
		Vector2 carColorPos = Vector2.Zero;

		bool showNotAllowedToBuyWindowBool = false;
		bool windows_showBuyFullVersionMenu = false;
		public bool getShowBuyMenu() { return windows_showBuyFullVersionMenu; }
		public void setShowBuyMenu( bool showMenu ) { windows_showBuyFullVersionMenu = showMenu; }

		/// <summary>
		/// Only the force-feedback row reacts to confirm by flipping its value. Music volume
		/// changes through left and right in Update.
		/// </summary>
		private void buttonPressedOptionsMenu()
		{
			switch( activeOptionMenuOption )
			{
				case OptionMenuOptions.FORCE_FEEDBACK:
					settings.setForceFeedback( !settings.getForceFeedback() );
					break;
			}
		}
		/// <summary>
		/// Maps the highlighted main-menu row to an action when confirm is pressed on the main
		/// screen.
		/// </summary>
		private void buttonPressedMainMenu()
		{
			switch( activeMenuType )
			{
				case MenuType.START_CAREER:
					// Both fields move to QUICKSTART, so the next confirm goes to Update's
					// QUICKSTART case, which starts the game.
					activeMenuType = MenuType.QUICKSTART;
					menuType = MenuType.QUICKSTART;
					break;
				case MenuType.QUICKSTART:
					newGame = true;
					setActive( false );
					break;
				case MenuType.HIGHSCORES_MENU:
					menuType = MenuType.HIGHSCORES_MENU;
					break;
				case MenuType.HELP:
					menuType = MenuType.HELP;
					helpPageNr = 0;
					break;
				case MenuType.OPTIONS:
					menuType = MenuType.OPTIONS;
					activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK;
					break;
				case MenuType.BUY_FULL_VERSION_MENU:
					// Opens the marketplace only for a signed-in gamer allowed to purchase
					// content; otherwise it raises the not-allowed window. Both paths return to
					// the main list.
					if( Gamer.SignedInGamers[controllingPlayer] != null && Gamer.SignedInGamers[controllingPlayer].Privileges.AllowPurchaseContent == true )
						Guide.ShowMarketplace( controllingPlayer );
					else
						showNotAllowedToBuyWindowBool = true;

					returnToMainMenu();
					break;
				case MenuType.MEDALS:
					menuType = MenuType.MEDALS;
					settings.medals.setShowMedalMenu( true );
					break;
				case MenuType.CREDITS_MENU:
					menuType = MenuType.CREDITS_MENU;
					break;
				case MenuType.OTHER_GAMES:
					menuType = MenuType.OTHER_GAMES;
					break;
				case MenuType.EXIT:
					// The full version quits immediately, while trial mode switches to the exit
					// screen that offers the purchase.
					if( Guide.IsTrialMode == false )
						myGame.Exit();
					else
						menuType = MenuType.EXIT;
					break;
			}
		}
		/// <summary>
		/// Resets the screen, the highlighted row and the pointer to the Start Game row. Update's
		/// back handling uses the same three steps.
		/// </summary>
		public void returnToMainMenu()
		{
			menuType = MenuType.START_CAREER;
			activeMenuType = MenuType.START_CAREER;
			pointerPosition.X = pointerPositionsX[ (int) activeMenuType ];
			pointerPosition.Y =  menuEntryPosition[ (int) activeMenuType ] - (pointerTexture.Height/2);
		}

		/// <summary>
		/// Milliseconds without any change on the controlling pad. It grows in Update and is read
		/// by callers through the getter.
		/// </summary>
		double timePassedWithoutInput = 0;
		bool attractMode = false;

		public double getTimePassedWithoutInput() { return timePassedWithoutInput; }
		public void setAttractMode( bool b ) { attractMode = b; }

		public PlayerIndex getControllingPlayer() { return controllingPlayer; }

		// ----------------------------- Attract Mode ---------------------------- //
		public void updateAttractMode( GameTime gameTime )
		{
			// Moves the pointer 0.25 px per call on each axis toward (700, 520) and then jitters
			// around that point. From X 210 it takes (700 - 210) / 0.25 = 1960 calls to reach X
			// 700.
			if( pointerPosition.X < 700 ) pointerPosition.X += 0.25f;
			else pointerPosition.X -= 0.25f;
			if( pointerPosition.Y < 520 ) pointerPosition.Y += 0.25f;
			else pointerPosition.Y -= 0.25f;
		}

		// ---------------------------- IsAcceptablePad -------------------------- //

		public bool IsAcceptablePad( PlayerIndex index )
		{
			// A pad qualifies when it is connected and is not a guitar, alternate guitar, dance
			// pad, drum kit or wheel. It reads currentState, so it reflects the last poll made in
			// Update.
			if( currentState[(int) index ].IsConnected == true )
				if( GamePad.GetCapabilities( index).GamePadType != GamePadType.Guitar )
					if( GamePad.GetCapabilities( index).GamePadType != GamePadType.AlternateGuitar )
						if( GamePad.GetCapabilities( index).GamePadType != GamePadType.DancePad )
							if( GamePad.GetCapabilities( index).GamePadType != GamePadType.DrumKit )
								if( GamePad.GetCapabilities( index).GamePadType != GamePadType.Wheel )
									return true;

			return false;
		}

		// ------------------------------------------------------------------------ //
		// -------------------------------- Update -------------------------------- //
		// ------------------------------------------------------------------------ //
		bool isPlayingWithKeyboard = false;
		int menuScore = 0, menuStartingLevel = 0, menuPlayedLevels = 0;

		public void Update( GameTime gameTime )
		{
			// Shifts current to previous before polling, so each frame compares against the frame
			// before. Every edge check below depends on this order.
			for( PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++ ) {
				previousState[(int) p ] = currentState[(int) p ];
				currentState[(int) p ] = GamePad.GetState( p ); }
			previousKeyboardState = actualKeyboardState;
			actualKeyboardState = Keyboard.GetState();

			for( PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++ ) {
				// On the QUICKSTART screen control stays with the current player. Elsewhere, if
				// several pads change in one frame, the highest index wins because it is assigned
				// last.
				if( menuType == MenuType.QUICKSTART || IsAcceptablePad( p ) == false ) continue;
				if( previousState[(int) p ].Equals( currentState[(int) p ] ) == false ) controllingPlayer = p;
			}

			// The highscore object updates even while the menu is inactive, before the early
			// return.
			highscore.Update();

			if( active == false ) return;

			GamePadState gamePadState = currentState[ (int) controllingPlayer ];
			GamePadThumbSticks thumbSticks = gamePadState.ThumbSticks;

			// --------------------- idle & attract mode update -------------------- //
			if( thumbSticks.Left.X == previousState[(int) controllingPlayer ].ThumbSticks.Left.X &&
			    thumbSticks.Left.Y == previousState[(int) controllingPlayer ].ThumbSticks.Left.Y &&
			    thumbSticks.Right.X == previousState[(int) controllingPlayer ].ThumbSticks.Right.X &&
			    thumbSticks.Right.Y == previousState[(int) controllingPlayer ].ThumbSticks.Right.Y &&

			    gamePadState.Buttons.A == previousState[ (int) controllingPlayer ].Buttons.A &&
			    gamePadState.Buttons.B == previousState[ (int) controllingPlayer ].Buttons.B &&
			    gamePadState.Buttons.X == previousState[ (int) controllingPlayer ].Buttons.X &&
			    gamePadState.Buttons.Y == previousState[ (int) controllingPlayer ].Buttons.Y &&

			    gamePadState.Buttons.Back == previousState[ (int) controllingPlayer ].Buttons.Back &&
			    gamePadState.Buttons.Start == previousState[ (int) controllingPlayer ].Buttons.Start &&
			    gamePadState.Triggers.Left == previousState[ (int) controllingPlayer ].Triggers.Left &&
			    gamePadState.Triggers.Right == previousState[ (int) controllingPlayer ].Triggers.Right &&

			    gamePadState.DPad.Down == previousState[ (int) controllingPlayer ].DPad.Down &&
			    gamePadState.DPad.Left == previousState[ (int) controllingPlayer ].DPad.Left &&
			    gamePadState.DPad.Right == previousState[ (int) controllingPlayer ].DPad.Right &&
			    gamePadState.DPad.Up == previousState[ (int) controllingPlayer ].DPad.Up
			  ) 
			{
				// While the Guide overlay is visible the counter restarts, so only this frame's
				// time is added.
				if( Guide.IsVisible == true ) timePassedWithoutInput = 0;

				timePassedWithoutInput += gameTime.ElapsedGameTime.TotalMilliseconds;
				if( timePassedWithoutInput > 2000 ) pointerPositionSave = pointerPosition;
			}
			else { attractMode = false; timePassedWithoutInput = 0; }
			// attractMode is switched on only through setAttractMode, and any pad change in the
			// branch above switches it off again.
			if( attractMode ) updateAttractMode( gameTime );

			// ------------------------- B-Button & escape pressed ------------------------ //
			if( ( gamePadState.Buttons.B == ButtonState.Pressed && 
				previousState[ (int) controllingPlayer ].Buttons.B == ButtonState.Released ) ||
				( actualKeyboardState.IsKeyDown( Keys.Escape ) && previousKeyboardState.IsKeyUp( Keys.Escape ) ) )
			{
				// save music at Option Menu, when Back Button is pressed //
				if( menuType == MenuType.OPTIONS ) settings.saveMusicVolume();
				// Leaving the medals screen hides the medal menu before the screen switch below.
				if( menuType == MenuType.MEDALS ) settings.medals.setShowMedalMenu( false );

				// Every screen except the main list and Other Games returns to the main list.
				// Other Games leaves only when otherGames.buttonBPressed returns true below.
				if( menuType != MenuType.START_CAREER && menuType != MenuType.OTHER_GAMES ) 
				{
					menuType = MenuType.START_CAREER;
					activeMenuType = MenuType.START_CAREER;
					pointerPosition.X = pointerPositionsX[ (int) activeMenuType ];
					pointerPosition.Y =  menuEntryPosition[ (int) activeMenuType ] - (pointerTexture.Height/2);
				}
				if( menuType == MenuType.QUICKSTART )
				{
					menuType = MenuType.START_CAREER;
					pointerPosition.X = pointerPositionsX[ (int) activeMenuType ];
					pointerPosition.Y =  menuEntryPosition[ (int) activeMenuType ] - (pointerTexture.Height/2);
				}
				if( menuType == MenuType.OTHER_GAMES && otherGames.buttonBPressed() == true )
				{
					menuType = MenuType.START_CAREER;
					activeChooseLevelNr = 0;
					activeMenuType = MenuType.START_CAREER;
					pointerPosition.X = pointerPositionsX[ (int) activeMenuType ];
					pointerPosition.Y =  menuEntryPosition[ (int) activeMenuType ] - (pointerTexture.Height/2);
				}
				// Back also dismisses the not-allowed window.
				if( showNotAllowedToBuyWindowBool == true )
					showNotAllowedToBuyWindowBool = false;

			}

			// While the window is up, only Y is handled. It opens the sign-in pane (one pane,
			// online profiles not required), and the return skips all navigation below.
			if( showNotAllowedToBuyWindowBool == true )
			{
				if( gamePadState.Buttons.Y == ButtonState.Pressed &&
				    previousState[ (int) controllingPlayer ].Buttons.Y == ButtonState.Released )
				{
					Guide.ShowSignIn( 1, false );
					showNotAllowedToBuyWindowBool = false;
				}
				return;
			}

			// ------------------------- B-Button of any player ------------------------- //
			for( PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++ )
			{
				GamePadState padState = GamePad.GetState( p );
				if( padState.Buttons.B == ButtonState.Pressed || Keyboard.GetState().IsKeyDown( Keys.Escape ) )
				{
					if( p != controllingPlayer && menuType == MenuType.OPTIONS )
						settings.saveMusicVolume();
				}
			}
			// ------------------------- Y-Button & space pressed ------------------------ //
			if( ( gamePadState.Buttons.Y == ButtonState.Pressed && 
				previousState[ (int) controllingPlayer ].Buttons.Y == ButtonState.Released ) ||
				( Keyboard.GetState().IsKeyDown( Keys.Space ) && previousKeyboardState.IsKeyUp( Keys.Space ) ) )
			{
				// Y or Space on the exit screen follows the same purchase path as the Buy Full
				// Version row.
				if( menuType == MenuType.EXIT )
				{
					if( Gamer.SignedInGamers[controllingPlayer] != null && Gamer.SignedInGamers[controllingPlayer].Privileges.AllowPurchaseContent == true )
						Guide.ShowMarketplace( controllingPlayer );
					else
						showNotAllowedToBuyWindowBool = true;

					returnToMainMenu();
				}
			}

			// ------------------------- Back-Button or ENTER pressed ----------------------- //
			
			gamePadState = GamePad.GetState( controllingPlayer );
			// && binds tighter than ||, so a held Back button counts every frame, while Enter
			// counts only on its press edge.
			if( gamePadState.Buttons.Back == ButtonState.Pressed ||
			    actualKeyboardState.IsKeyDown( Keys.Enter ) && previousKeyboardState.IsKeyUp( Keys.Enter ) )
			{
				if( menuType == MenuType.EXIT ) myGame.Exit();
			}

			// More than 150 ms must pass since the last switch. With a last switch at 1000 ms, a
			// frame at 1100 gives -100 and is skipped, while 1200 gives -200 and is processed.
			if( lastMenuSwitchTime - gameTime.TotalGameTime.TotalMilliseconds < -150 )
			{
				// X-Button //
				if( currentState[ (int) controllingPlayer ].Buttons.X == ButtonState.Pressed &&
					previousState[ (int) controllingPlayer ].Buttons.X == ButtonState.Released )
				{
					// Raises the flag that getStorageDeviceDisconnectedCommand reports to its
					// caller.
					if( getMenuType() == MenuType.OPTIONS )
						storageDeviceDisconnected = true;
				}				

				// QUICKSTART //
				if( menuType == MenuType.QUICKSTART )
				{
					gamePadState = currentState[ (int) controllingPlayer ];
					if( gamePadState.Buttons.Y == ButtonState.Pressed && previousState[ (int) controllingPlayer ].Buttons.Y == ButtonState.Released ||
					( actualKeyboardState.IsKeyDown( Keys.Space ) && previousKeyboardState.IsKeyUp( Keys.Space ) ) )
					{
						// Cycles difficulty EASY, NORMAL, HARD, IMPOSSIBLE, then back to EASY.
						switch( difficulty )
						{
							case DifficultyLevels.DIFFICULTY.EASY:
								difficulty = DifficultyLevels.DIFFICULTY.NORMAL;
								break;
							case DifficultyLevels.DIFFICULTY.NORMAL:
								difficulty = DifficultyLevels.DIFFICULTY.HARD;
								break;
							case DifficultyLevels.DIFFICULTY.HARD:
								difficulty = DifficultyLevels.DIFFICULTY.IMPOSSIBLE;
								break;
							case DifficultyLevels.DIFFICULTY.IMPOSSIBLE:
								difficulty = DifficultyLevels.DIFFICULTY.EASY;
								break;
						}
					}
				}

				gamePadState = currentState[ (int) controllingPlayer ];
				if( gamePadState.Buttons.A == ButtonState.Pressed && previousState[ (int) controllingPlayer ].Buttons.A == ButtonState.Released ||
					( actualKeyboardState.IsKeyDown( Keys.Enter ) && previousKeyboardState.IsKeyUp( Keys.Enter ) ) )
				{
			 		gamePadState = currentState[ (int) controllingPlayer ];
					// Input mode follows the device that confirmed: a held A means gamepad,
					// otherwise Enter caused it and keyboard prompts are shown.
					if( gamePadState.Buttons.A == ButtonState.Pressed )
						isPlayingWithKeyboard = false;
					else
						isPlayingWithKeyboard = true;

					// Stamping the time starts a new 150 ms debounce window.
					lastMenuSwitchTime = gameTime.TotalGameTime.TotalMilliseconds;

					switch( menuType )
					{
						// Start Career //
						case MenuType.START_CAREER:
							buttonPressedMainMenu();
							highscore.setShowLatestResult( false );
							break;
						case MenuType.QUICKSTART:
							newGame = true;
							setActive( false );
							break;
						case MenuType.OPTIONS:
							buttonPressedOptionsMenu();
							break;
						case MenuType.HELP:
							helpPageNr++;
							// Help pages wrap: after page 3 the next confirm goes back to 0.
							if( helpPageNr > 3 ) helpPageNr = 0;
							break;
						case MenuType.OTHER_GAMES:
							otherGames.buttonAPressed();
							break;
					}
					
				}
				// ------------ Left Stick/Directional Pad Left pressed, No Keyboard Button pressed ---------- //

				if( ( thumbSticks.Left.X <= -0.15 && 
					previousState[ (int) controllingPlayer ].ThumbSticks.Left.X > -0.15 ) ||
					( gamePadState.DPad.Left == ButtonState.Pressed && 
					previousState[ (int) controllingPlayer ].DPad.Left == ButtonState.Released ) )
				{
					if( menuType == MenuType.OPTIONS && activeOptionMenuOption == OptionMenuOptions.MUSIC_VOLUME )
						settings.setMusicVolume( (int) ( settings.getMusicVolume() * 100 ) - 5 );

					if( menuType == MenuType.OTHER_GAMES )
					{
						otherGames.pointerMoveLeft();
					}
				}

				// ------------ Left Stick/Directional Pad Right pressed, No Keyboard Button pressed ---------- //

				if( ( thumbSticks.Left.X >= 0.15 && 
					previousState[ (int) controllingPlayer ].ThumbSticks.Left.X < 0.15 ) ||
					( gamePadState.DPad.Right == ButtonState.Pressed && 
					previousState[ (int) controllingPlayer ].DPad.Right == ButtonState.Released ) )
				{
					if( menuType == MenuType.OPTIONS && activeOptionMenuOption == OptionMenuOptions.MUSIC_VOLUME )
						settings.setMusicVolume( (int) ( settings.getMusicVolume() * 100 ) + 5 );

					if( menuType == MenuType.OTHER_GAMES )
					{
						otherGames.pointerMoveRight();
					}
				}

				// -------- Left Stick/Directional Pad down or Keyboard Down pressed ------- //

				if( thumbSticks.Left.Y <= -0.25f || GamePad.GetState( controllingPlayer ).DPad.Down == ButtonState.Pressed || Keyboard.GetState().IsKeyDown( Keys.Down ) )
				{
					lastMenuSwitchTime = gameTime.TotalGameTime.TotalMilliseconds;

					if( menuType == MenuType.OPTIONS )
					{
						switch( activeOptionMenuOption ) {
							case OptionMenuOptions.FORCE_FEEDBACK: 
								activeOptionMenuOption = OptionMenuOptions.MUSIC_VOLUME;
								break;
							case OptionMenuOptions.MUSIC_VOLUME: 
								activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK;
								break;
						}
					}
					else {
						// In the full version the hidden Buy row is stepped over. Reaching
						// mainElements.Count (9), one past EXIT, wraps to START_CAREER.
						activeMenuType++;
						if( Guide.IsTrialMode == false && activeMenuType == MenuType.BUY_FULL_VERSION_MENU )
							activeMenuType++;
						
						if( activeMenuType >= (MenuType) mainElements.Count ) activeMenuType = MenuType.START_CAREER;

						// In the full version, rows after Buy are drawn one slot higher, so Y
						// comes from index - 1. From OPTIONS (3), down skips Buy to MEDALS (5): X
						// 270 and Y from row 4 (300) minus half the pointer height.
						if( Guide.IsTrialMode == false && activeMenuType > MenuType.BUY_FULL_VERSION_MENU ) {
							pointerPosition.X = pointerPositionsX[ (int) activeMenuType ];
							pointerPosition.Y =  menuEntryPosition[ (int) activeMenuType -1 ] - (pointerTexture.Height/2); }
						else {
							pointerPosition.X = pointerPositionsX[ (int) activeMenuType ];
							pointerPosition.Y =  menuEntryPosition[ (int) activeMenuType ] - (pointerTexture.Height/2); }
					}
				}

				// -------- Left Stick/Directional Pad up or Keyboard up pressed ------- //

				if( thumbSticks.Left.Y >= 0.25f || GamePad.GetState( controllingPlayer ).DPad.Up == ButtonState.Pressed || Keyboard.GetState().IsKeyDown( Keys.Up ) )
				{
					lastMenuSwitchTime = gameTime.TotalGameTime.TotalMilliseconds;

					if( menuType == MenuType.OPTIONS )
					{
						switch( activeOptionMenuOption ) {
							case OptionMenuOptions.FORCE_FEEDBACK: 
								activeOptionMenuOption = OptionMenuOptions.MUSIC_VOLUME;
								break;
							case OptionMenuOptions.MUSIC_VOLUME:
								activeOptionMenuOption = OptionMenuOptions.FORCE_FEEDBACK;
								break;
						}
					}
					else {
						// Same as moving down in reverse: going below 0 wraps to EXIT. From
						// START_CAREER in the full version that gives EXIT with Y from row 7
						// (445).
						activeMenuType--;

						if( Guide.IsTrialMode == false && activeMenuType == MenuType.BUY_FULL_VERSION_MENU )
							activeMenuType--;

						if( activeMenuType < 0 ) activeMenuType = MenuType.EXIT;
						if( Guide.IsTrialMode == false && activeMenuType > MenuType.BUY_FULL_VERSION_MENU ) {
							pointerPosition.X = pointerPositionsX[ (int) activeMenuType ];
							pointerPosition.Y =  menuEntryPosition[ (int) activeMenuType -1 ] - (pointerTexture.Height/2); }
						else {
							pointerPosition.X = pointerPositionsX[ (int) activeMenuType ];
							pointerPosition.Y =  menuEntryPosition[ (int) activeMenuType ] - (pointerTexture.Height/2); }
					}
				}

				// ----------------------------- X-Button or C pressed ------------------- //
				if( gamePadState.Buttons.X == ButtonState.Pressed && previousState[ (int) controllingPlayer ].Buttons.X == ButtonState.Released ||
					( actualKeyboardState.IsKeyDown( Keys.C ) && previousKeyboardState.IsKeyUp( Keys.C ) ) )
				{
			 		gamePadState = currentState[ (int) controllingPlayer ];
					if( gamePadState.Buttons.X == ButtonState.Pressed )
						isPlayingWithKeyboard = false;
					else
						isPlayingWithKeyboard = true;

					lastMenuSwitchTime = gameTime.TotalGameTime.TotalMilliseconds;

					switch( menuType )
					{
						// On the QUICKSTART screen, X or C steps the car colour drawn next to the
						// difficulty.
						case MenuType.QUICKSTART:
							settings.setNextCarColor();
							break;
					}
				}


				// ------------------------------ Left Shoulder Button pressed ------------------- //
				if( gamePadState.Buttons.LeftShoulder == ButtonState.Pressed && previousState[ (int) controllingPlayer ].Buttons.LeftShoulder == ButtonState.Released ||
					( actualKeyboardState.IsKeyDown( Keys.G ) && previousKeyboardState.IsKeyUp( Keys.G ) ) )
				{
			 		gamePadState = currentState[ (int) controllingPlayer ];
					if( gamePadState.Buttons.LeftShoulder == ButtonState.Pressed )
						isPlayingWithKeyboard = false;
					else
						isPlayingWithKeyboard = true;

					lastMenuSwitchTime = gameTime.TotalGameTime.TotalMilliseconds;
				}
			}
		}

		// ------------------------------------------------------------------------ //
		// -------------------------------- Draw     ------------------------------ //
		// ------------------------------------------------------------------------ //

		public void Draw( SpriteBatch spriteBatch )
		{
			// Each screen draws its own background and prompts. The attract-mode text and the
			// not-allowed window are drawn after the switch so they sit on top.
			switch( menuType )
			{
				// ------------------------------ Draw Start Career Menu ------------------------- //
				case MenuType.START_CAREER:
					spriteBatch.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
						spriteBatch.Draw( background, backgroundPosition, Color.White );
						spriteBatch.Draw( pointerTexture, pointerPosition, Color.White );
					spriteBatch.End();

					// The colour is chosen before the Buy row is skipped. In the full version,
					// later rows use menuEntryPosition[i - 1], matching the pointer offset in
					// Update.
					for( int i = 0; i < mainElements.Count; i++ ) {
						textWriter.setColor( menuTextColor );
						if ( i == (int) activeMenuType ) textWriter.setColor( menuColorActive );
						if( Guide.IsTrialMode == false && i == (int) MenuType.BUY_FULL_VERSION_MENU ) continue;
						if( Guide.IsTrialMode == false && i > (int) MenuType.BUY_FULL_VERSION_MENU )
						   textWriter.WriteMenuText( viewPortCenterX, menuEntryPosition[ i - 1 ], 0.7f, mainElements[ i ], spriteBatch, 0 );
						else
						   textWriter.WriteMenuText( viewPortCenterX, menuEntryPosition[ i ], 0.7f, mainElements[ i ], spriteBatch, 0 );

						// Written inside the loop, so the warning is drawn at the same spot on
						// each of the nine passes.
						if( settings.getSavingDisabledBool() == true )
						{
							textWriter.setColor( Color.Yellow );
							textWriter.WriteMenuText( 400, 520, 0.3f, "SAVING DISABLED - GO TO OPTIONS MENU TO CHOOSE A NEW STORAGE DEVICE", spriteBatch, 0 );
						}
					}
					
					break;
				// ----------------------------------- Draw Quick Start ---------------------------------- //

				case MenuType.QUICKSTART:
					spriteBatch.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
						spriteBatch.Draw( background, backgroundPosition, Color.White );
					spriteBatch.End();

					showChooseButtonSmall( spriteBatch, "START GAME", 520, 495, 73 );
					showBackToMainMenuButton( spriteBatch );

					showDifficultyButton( spriteBatch );

					textWriter.WriteMenuText( 520, 355, 0.45f, "&", spriteBatch, 1 );
					textWriter.WriteMenuText( 595, 355, 0.45f, "Car color: ", spriteBatch, 0 );


					spriteBatch.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
						spriteBatch.Draw( quickstartPic, quickstartPicPos, Color.White );
						spriteBatch.Draw( quickstartText, quickstartTextPos, Color.White );
						// Picks the car texture by colour index, which has to stay within the four
						// loaded textures.
						spriteBatch.Draw( carColorList[ (int) settings.getCarColor() ], carColorPos, Color.White );
					spriteBatch.End();

					break;

				// ------------------------------- Draw Highscore ---------------------------- //

				case MenuType.HIGHSCORES_MENU:

					highscore.Draw( spriteBatch );
					showBackToMainMenuButton( spriteBatch, 525, 523, Color.Black );

					break;

				// ------------------------------- Draw Medals ---------------------------- //

				case MenuType.MEDALS:

					showBackToMainMenuButton( spriteBatch, 500, 300, Color.White );

					break;

				// ------------------------------- Draw Credits ------------------------------ //

				case MenuType.CREDITS_MENU:

					credits.Draw( spriteBatch );
					showBackToMainMenuButton( spriteBatch, 525, 523, Color.Black );

					break;

				// ------------------------------- Draw Other Games ------------------------------ //

				case MenuType.OTHER_GAMES:

					otherGames.Draw( spriteBatch );

					break;

		// ------------------------------- Draw Help Menu ---------------------------------- //

				case MenuType.HELP:
					spriteBatch.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
						spriteBatch.Draw( background, backgroundPosition, Color.White );
						spriteBatch.Draw( help, helpPosition, Color.White );
					spriteBatch.End();

					showBackToMainMenuButton( spriteBatch );
					break;

				// --------------------------- Draw Option Menu ---------------------------- //

				case MenuType.OPTIONS:
					spriteBatch.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
						spriteBatch.Draw( background, backgroundPosition, Color.White );
					spriteBatch.End();

					textWriter.setColor( menuTextColor );
					textWriter.WriteMenuText( viewPortCenterX, 80, "OPTIONS", spriteBatch, 0 );
					textWriter.WriteMenuText( viewPortCenterX - 100, 160, 0.75f, "Force Feedback: ", spriteBatch, 0 );
					if( menuType == MenuType.OPTIONS ) {
						textWriter.setColor( menuTextColor );
						if( settings.getSavingDisabledBool() == false )
						{
							textWriter.WriteMenuText( 395, 380, 0.75f, "Press     to change storage device", spriteBatch, 0 );
							textWriter.WriteMenuText( 395, 435, 0.5f, "(Only if you have connected more than one)", spriteBatch, 0 );
							textWriter.WriteMenuText( 395, 475, 0.5f, "SAVING HAS BEEN ENABLED", spriteBatch, 0 );
						}
						else
						{
							textWriter.WriteMenuText( 395, 380, 0.75f, "Press     to choose storage device", spriteBatch, 0 );
							textWriter.WriteMenuText( 395, 435, 0.45f, "(If you have connected only one it will be auto selected)", spriteBatch, 0 );
							textWriter.WriteMenuText( 395, 475, 0.50f, "SAVING HAS BEEN DISABLED", spriteBatch, 0 );
						}
						textWriter.setColor( Color.White );
						textWriter.WriteMenuText( 220, 380, 0.45f, "&", spriteBatch, 1 );		
					}

					textWriter.setColor( menuTextColor );
					textWriter.WriteMenuText( 330, 325, 0.75f, "Music Volume: ", spriteBatch, 0 );
					if( activeOptionMenuOption == OptionMenuOptions.MUSIC_VOLUME ) textWriter.setColor( menuColorActive );
					// Shows the volume as a whole percentage, so 0.75 appears as 75.
					textWriter.WriteMenuText( 540, 325, ( (int)( settings.getMusicVolume() * 100 ) ).ToString(), spriteBatch, 0 );

					// The force-feedback value is yellow while its row is highlighted.
					if( activeOptionMenuOption == OptionMenuOptions.FORCE_FEEDBACK ) textWriter.setColor( menuColorActive ); else textWriter.setColor( menuTextColor );
					if( settings.getForceFeedback() == true ) textWriter.WriteMenuText( viewPortCenterX + 150, 160, 0.75f, "ON", spriteBatch, 0 );
					else  textWriter.WriteMenuText( viewPortCenterX + 150, 160, 0.75f, "OFF", spriteBatch, 0 );

					showBackToMainMenuButton( spriteBatch );
					showChooseButton( spriteBatch );
					break;
				case MenuType.EXIT:
					showExitMenu( spriteBatch );
					break;
			}			

			if( attractMode )
				textWriter.WriteMenuText( 350, 90, "Attract Mode Active" + (int) timePassedWithoutInput, spriteBatch, 0 );

			if( showNotAllowedToBuyWindowBool == true )
				showNotAllowedToBuyWindow( spriteBatch );
		}

		/// <summary>
		/// In gamepad mode it draws the button label at (520, 525) with its text 103 px to the
		/// right. In keyboard mode it draws fixed Escape text instead.
		/// </summary>
		public void showBackToMainMenuButton( SpriteBatch spriteBatch )
		{

			if( isPlayingWithKeyboard == false )
			{
				textWriter.setColor( Color.White );
				textWriter.WriteMenuText( 520, 525, 0.35f, ")", spriteBatch, 1 );
				textWriter.setColor( menuTextColor );
				textWriter.WriteMenuText( 623, 525, 0.35f, "Back To Main Menu", spriteBatch, 0 );
			} 
			else
			{
				textWriter.setColor( menuTextColor );
				textWriter.WriteMenuText( 650, 555, 0.45f, "ESCAPE = Main Menu", spriteBatch, 0 );
			}
		}

		/// <summary>
		/// Same as the overload above, but with caller-chosen position and text colour. The
		/// keyboard text still goes to (650, 555) whatever x and y are.
		/// </summary>
		public void showBackToMainMenuButton( SpriteBatch spriteBatch, int x, int y, Color color )
		{

			if( isPlayingWithKeyboard == false )
			{
				textWriter.setColor( Color.White );
				textWriter.WriteMenuText( x, y, 0.35f, ")", spriteBatch, 1 );
				textWriter.setColor( color );
				textWriter.WriteMenuText( x + 103, y, 0.35f, "Back To Main Menu", spriteBatch, 0 );
			} 
			else
			{
				textWriter.setColor( menuTextColor );
				textWriter.WriteMenuText( 650, 555, 0.45f, "ESCAPE = Main Menu", spriteBatch, 0 );
			}
		}

		/// <summary>
		/// Draws only while windows_showBuyFullVersionMenu is set, which setShowBuyMenu controls.
		/// </summary>
		public void showWindowsBuyFullVersion( SpriteBatch spriteBatch )
		{
			if( windows_showBuyFullVersionMenu == true )
			{
				textWriter.setColor( Color.GreenYellow );
				textWriter.WriteMenuText( 380, 210, 0.65f, "Full version only available on", spriteBatch, 0 );
				textWriter.WriteMenuText( 380, 270, 0.65f, "XBOX Live Indie Game marketplace", spriteBatch, 0 );
				textWriter.WriteMenuText( 380, 330, 0.65f, "Visit www.gamestudio.example for more information", spriteBatch, 0 );

				showBackToMainMenuButton( spriteBatch );
			}
		}

		/// <summary>
		/// The label sits plusX to the right of the button character. The QUICKSTART call puts the
		/// character at (520, 495) and the text at 593.
		/// </summary>
		public void showChooseButtonSmall( SpriteBatch spriteBatch, string output, int x, int y, int plusX )
		{
			if( isPlayingWithKeyboard == false )
			{
				textWriter.setColor( Color.White );
				textWriter.WriteMenuText( x, y, 0.35f, "'", spriteBatch, 1 );
				textWriter.setColor( menuTextColor );
				textWriter.WriteMenuText( x + plusX, y, 0.35f, output, spriteBatch, 0 );
			} 
			else
			{
				textWriter.setColor( menuTextColor );
				textWriter.WriteMenuText( x + plusX, y, 0.45f, "ENTER = " + output, spriteBatch, 0 );

			}
		}

		/// <summary>
		/// Fixed-position variant at Y 510. The keyboard text starts 40 px further right than the
		/// gamepad label.
		/// </summary>
		public void showChooseButton( SpriteBatch spriteBatch, string output, int plusX )
		{
			if( isPlayingWithKeyboard == false )
			{
				textWriter.setColor( Color.White );
				textWriter.WriteMenuText( 520, 510, 0.45f, "'", spriteBatch, 1 );
				textWriter.setColor( menuTextColor );
				textWriter.WriteMenuText( 580 + plusX, 510, 0.45f, output, spriteBatch, 0 );
			} 
			else
			{
				textWriter.setColor( menuTextColor );
				textWriter.WriteMenuText( 620+ plusX, 510, 0.45f, "ENTER = " + output, spriteBatch, 0 );

			}
		}

		/// <summary>
		/// Unlike the other variants, the gamepad label sits at Y 497 while the keyboard text sits
		/// at Y 510.
		/// </summary>
		public void showChooseButton( SpriteBatch spriteBatch )
		{
			if( isPlayingWithKeyboard == false )
			{
				textWriter.setColor( Color.White );
				textWriter.WriteMenuText( 520, 497, 0.35f, "'", spriteBatch, 1 );
				textWriter.setColor( menuTextColor );
				textWriter.WriteMenuText( 570, 497, 0.35f, "Choose", spriteBatch, 0 );
			} 
			else
			{
				textWriter.setColor( menuTextColor );
				textWriter.WriteMenuText( 650, 510, 0.45f, "ENTER to choose", spriteBatch, 0 );

			}
		}

		public void showDifficultyButton( SpriteBatch spriteBatch )
		{
			int x = 620;
			int plusX = 610;
			int buttonPosY = 395, textPosY = 435;

			if( isPlayingWithKeyboard == false )
			{
				textWriter.setColor( Color.White );
				textWriter.WriteMenuText( x - 100, buttonPosY, 0.45f, "(", spriteBatch, 1 );
			} 
			else
			{
				textWriter.setColor( menuTextColor );
				textWriter.WriteMenuText( x + 35, buttonPosY - 40, 0.45f, "SPACE = change difficulty", spriteBatch, 0 );
				x = x - 10;
				plusX = plusX + 25;
			}

			textWriter.setColor( menuTextColor );
			switch( difficulty )
			{
				case DifficultyLevels.DIFFICULTY.EASY:
					textWriter.WriteMenuText( x, buttonPosY, 0.45f, "Difficulty: Easy", spriteBatch, 0 );
					textWriter.WriteMenuText( plusX, textPosY, 0.3f, "Highscore Multiplier = 100%", spriteBatch, 0 );
					break;
				case DifficultyLevels.DIFFICULTY.NORMAL:
					textWriter.WriteMenuText( x + 18, buttonPosY, 0.45f, "Difficulty: Normal", spriteBatch, 0 );
					textWriter.WriteMenuText( plusX, textPosY, 0.3f, "Highscore Multiplier = 125%", spriteBatch, 0 );
					break;
				case DifficultyLevels.DIFFICULTY.HARD:
					textWriter.WriteMenuText( x +3, buttonPosY, 0.45f, "Difficulty: Hard", spriteBatch, 0 );
					textWriter.WriteMenuText( plusX, textPosY, 0.3f, "Highscore Multiplier = 150%", spriteBatch, 0 );
					break;
				case DifficultyLevels.DIFFICULTY.IMPOSSIBLE:
					textWriter.WriteMenuText( x + 33, buttonPosY, 0.45f, "Difficulty: Impossible", spriteBatch, 0 );
					textWriter.WriteMenuText( plusX, textPosY, 0.3f, "Highscore Multiplier = 200%", spriteBatch, 0 );
					break;
			}



		}

		/// <summary>
		/// Draws the full-screen exit texture at the origin, then the purchase and exit prompts
		/// with their two button characters.
		/// </summary>
		public void showExitMenu( SpriteBatch spriteBatch )
		{
			spriteBatch.Begin( SpriteSortMode.Deferred, BlendState.AlphaBlend );
				spriteBatch.Draw( exitMenuTexture, Vector2.Zero, Color.White );
			spriteBatch.End();

			textWriter.setColor( Color.White );
			textWriter.WriteMenuText( 585, 230, 0.6f, "Press       to buy", spriteBatch, 0 );
			textWriter.WriteMenuText( 585, 280, 0.6f, "the full version", spriteBatch, 0 );
			textWriter.WriteMenuText( 585, 510, 0.6f, "Exit Game", spriteBatch, 0 );

			textWriter.setColor( Color.White );
			textWriter.WriteMenuText( 575, 230, 0.5f, "(", spriteBatch, 1 );
			textWriter.WriteMenuText( 575, 480, 0.5f, "#", spriteBatch, 1 );
		}
	}
}
