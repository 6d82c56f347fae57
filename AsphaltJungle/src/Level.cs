/*
 * Runs one level of the tile puzzle and moves on from level to level. Each frame, Update reads the
 * controlling gamepad to move the selection over the field array, rotate tiles and toggle fast
 * forward. It then ticks the refill, play-time and border-change timers, passes the car new
 * headings from the tile it is on, and updates the car and the field. A level is finished once the
 * car has crashed with points at or above the goal, and the game is over if it crashes below the
 * goal. startNextLevel and reset choose the difficulty step and the goal, and Draw shows the
 * field, the car and the score panels. Initialize must run first, and setSettings must run before
 * any unpaused Update.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;

using GalteNix;

namespace Asphalt_Jungle
{
    public class Level
    {

        private Game myGame;
        
        //drawing
        private ALTANIA_XNA_TTF textWriter;

        private Settings settings;
        public FieldArray fieldArray;

        /// <summary>
        /// Cooldown in ms between two car moves across a field border. startNextLevel and reset set
        /// borderChangeTimer back to this value.
        /// </summary>
        private static double borderChangeStartTime = 100;

        //gameover
        private bool gameOver = false;

        //levelfinished
        private bool levelFinished = false;

        //controlling player
        private PlayerIndex controllingPlayer;

        /// <summary>
        /// Starts true, so Update on a new Level gets no further than the input and finish checks
        /// until setPause(false) is called. startNextLevel unpauses, but reset does not.
        /// </summary>
        public bool pause = true;


        //level scoring
        private int activeLevelNr = 1;
        /// <summary>
        /// Base countdown in ms before the field is refilled. refillTimer is the running countdown;
        /// after each refill it is rebuilt as this base plus increaseTimePerRefill for every refill
        /// so far.
        /// </summary>
        private double refillStartTimer = 40000;
        private double refillTimer = 40000;
        private int increaseTimePerRefill = 5000;
        private int nrOfRefillsInThisLevel = 0;
        private double borderChangeTimer = borderChangeStartTime;
        /// <summary>
        /// Points needed to finish level 1. Later goals are the points held at the level change
        /// plus levelGoalIncreaser.
        /// </summary>
        private int levelGoal = 1000;
        private int levelGoalIncreaser = 1250;

        private double timeSinceLastRectangleMove = 0f;
        /// <summary>
        /// Minimum time in ms between two selection moves while a direction is held.
        /// </summary>
        private static double rectangleMovementTime = 200f;

        public Puzzle_Car car;

        private Texture2D fontBackground;
        private Vector2 fontBackgroundPosition;

        private bool goBackToMenu = false;

        /// <summary>
        /// Levels 1 to 3 stay playable in trial mode. isEndOfTrialMode and changeLevelTo compare
        /// against this value.
        /// </summary>
        private static int numberOfTrialLevels = 3;

        private ALTANIA_StringBuilder sb_level = new ALTANIA_StringBuilder("LEVEL: ");
        private ALTANIA_StringBuilder sb_score = new ALTANIA_StringBuilder("SCORE: ");
        private ALTANIA_StringBuilder sb_goal = new ALTANIA_StringBuilder("GOAL: ");
        private ALTANIA_StringBuilder sb_fieldRefill = new ALTANIA_StringBuilder("Refill timer: ");
        private ALTANIA_StringBuilder sb_carStartsIn = new ALTANIA_StringBuilder("CAR STARTS IN ");
        private ALTANIA_StringBuilder sb_fastForward = new ALTANIA_StringBuilder("Fast Forward");

        private bool isPlayingWithKeyboard = false;

        private GalteNix.DifficultyLevels difficultyLevels;
        private int actualDifficultyLevel = 0;

        private bool fastForward = false;
        /// <summary>
        /// Scales elapsed time for the play-time and refill counters while the right trigger is
        /// held, so a 16 ms frame counts as 40 ms.
        /// </summary>
        private float fastForwardMultiplier = 2.5f;
        private double levelPlayTime = 0;

        public enum buttonNames
        {
            FAST_FORWARD,
            MENU,
            NEXT_LEVEL,
            PAUSE,
            CONTINUE,
            SOUND_ON_OFF,
            ERROR
        }

        //members to return to main menu
        public bool returnToMainMenu = false;
        public bool isInitialized = false;

        //trial 
        private bool endOfTrialMode = false;
        private Texture2D trialTexture;

        //XBOX 360 Construction
        GamePadState currentState, previousState;
        /// <summary>
        /// False after a reset or a level start. The first A press only sets it, so that press does
        /// not rotate a tile.
        /// </summary>
        private bool initiallyClicked = false;



        //Backgrounds
        private Texture2D background_levelNr;
        private Vector2 background_levelNr_Pos;

        private Texture2D background_score;
        private Vector2 background_score_Pos;

        private Texture2D background_levelGoal;
        private Vector2 background_levelGoal_Pos;

        private Texture2D background_refill;
        private Vector2 background_refill_Pos;

        private Texture2D background_fastForward;
        private Vector2 background_fastForward_Pos;

        /// <summary>
        /// Builds the field array and car and loads the assets once. A repeated call returns at
        /// once and keeps the existing objects and progress.
        /// </summary>
        public void Initialize(Game g)
        {
            //already initialized, then do not repeat the initialization process
            if (isInitialized)
            {
                return;
            }
            isInitialized = true;

            myGame = g;

            textWriter = new ALTANIA_XNA_TTF(myGame);
            textWriter.addFont("MenuFont");

            //level game over background
            fontBackground = myGame.Content.Load<Texture2D>("graphics/font_background2");
            fontBackgroundPosition.X = 245f;
            fontBackgroundPosition.Y = 250f;

            fieldArray = new FieldArray();
            fieldArray.Initialize(myGame);

            car = new Puzzle_Car();
            car.Initialize(myGame);

            myGame.IsMouseVisible = true;

            //load the difficulty configuration XML
            difficultyLevels = new GalteNix.DifficultyLevels();
            //set the difficulty according to the current level
            setDifficultySettings(actualDifficultyLevel);

            //set the starting difficulty mode
            difficultyLevels.setStartingDifficulty(GalteNix.DifficultyLevels.DIFFICULTY.EASY);

            trialTexture = myGame.Content.Load<Texture2D>("graphics/background_endOfTrial");

            //Backgrounds
            background_levelNr = myGame.Content.Load<Texture2D>("graphics/background_levelNr");
            background_levelNr_Pos = new Vector2(90, 85);

            background_score = myGame.Content.Load<Texture2D>("graphics/background_score");
            background_score_Pos = new Vector2(280, 110);

            // The goal, refill and fast-forward panels reuse the score panel texture, each at its
            // own position.
            background_levelGoal = myGame.Content.Load<Texture2D>("graphics/background_score");
            background_levelGoal_Pos = new Vector2(280, 60);

            background_refill = myGame.Content.Load<Texture2D>("graphics/background_score");
            background_refill_Pos = new Vector2(500, 60);

            background_fastForward = myGame.Content.Load<Texture2D>("graphics/background_score");
            background_fastForward_Pos = new Vector2(500, 110);
        }

        /// <summary>
        /// Reapplies the current difficulty step so the new starting offset reaches the car and the
        /// field at once.
        /// </summary>
        public void setStartingDifficulty(GalteNix.DifficultyLevels.DIFFICULTY d)
        {
            difficultyLevels.setStartingDifficulty(d);
            setDifficultySettings(actualDifficultyLevel);
        }
        public int getStartingDifficulty()
        {
            return (int)difficultyLevels.getStartingDifficulty();
        }

        /// <summary>
        /// Turns a difficulty step into a car speed and tile percentages. The starting difficulty
        /// adds an offset (HARD +1, IMPOSSIBLE +2, none otherwise), and the result is clamped to
        /// the maximum step. For example, step 9 on IMPOSSIBLE becomes 11, or the maximum if that
        /// is lower.
        /// </summary>
        public void setDifficultySettings(int difficulty)
        {
            switch (difficultyLevels.getStartingDifficulty())
            {
                case GalteNix.DifficultyLevels.DIFFICULTY.HARD:
                    difficulty += 1;
                    break;
                case GalteNix.DifficultyLevels.DIFFICULTY.IMPOSSIBLE:
                    difficulty += 2;
                    break;
                default:
                    break;
            }

            if (difficulty > difficultyLevels.getMaxDifficulty())
                difficulty = difficultyLevels.getMaxDifficulty();

            // This replaces any speed the car has gained from refills.
            car.setSpeed(difficultyLevels.getCarSpeed(difficulty));

            fieldArray.setCrossingPercentageMax(difficultyLevels.getCrossingPercentage(difficulty));
            fieldArray.setDecoPercentageMax(difficultyLevels.getDecorationsPercentage(difficulty));
            fieldArray.setStraightPercentageMax(difficultyLevels.getStraightPercentage(difficulty));
            fieldArray.setCurvePercentageMax(difficultyLevels.getCurvePercentage(difficulty));

        }

        /// <summary>
        /// Update reads settings on every unpaused frame, so this must be set before play starts.
        /// </summary>
        public void setSettings(Settings s)
        {
            settings = s;
            car.setSettings(settings);
        }

        public void setControllingPlayer(PlayerIndex p)
        {
            controllingPlayer = p;
            car.setControllingPlayer(p);
        }

        public void setIsPlayingWithKeyboard(bool b)
        {
            isPlayingWithKeyboard = b;
            fieldArray.setIsPlayingWithKeyboard(isPlayingWithKeyboard);
        }

        public bool getGameOver()
        {
            return gameOver;
        }

        public bool getPause()
        {
            return pause;
        }

        /// <summary>
        /// Pausing is refused once the level is finished, but unpausing always goes through. The
        /// flag is passed to the car and the field so all three stay in step.
        /// </summary>
        public void setPause(bool p)
        {
            //no pausing if level finished
            if (levelFinished && p == true)
                return;

            pause = p;
            car.setPause(pause);
            fieldArray.setPause(pause);
        }

        public bool isFinished()
        {
            return levelFinished;
        }

        /// <summary>
        /// Scales the field points by the starting difficulty and truncates the result. For
        /// example, 1001 points give 1001 on EASY, 1251 on NORMAL, 1501 on HARD and 2002 on
        /// IMPOSSIBLE.
        /// </summary>
        public int getScore()
        {
            switch (difficultyLevels.getStartingDifficulty())
            {
                case GalteNix.DifficultyLevels.DIFFICULTY.EASY:
                    return fieldArray.getPoints();
                case GalteNix.DifficultyLevels.DIFFICULTY.NORMAL:
                    return (int)(fieldArray.getPoints() * 1.25f);
                case GalteNix.DifficultyLevels.DIFFICULTY.HARD:
                    return (int)(fieldArray.getPoints() * 1.5f);
                case GalteNix.DifficultyLevels.DIFFICULTY.IMPOSSIBLE:
                    return fieldArray.getPoints() * 2;
                default:
                    return fieldArray.getPoints();
            }
        }

        public int getNrOfPlayedLevels()
        {
            return activeLevelNr;
        }

        /// <summary>
        /// Levels 1 to 3 never end the trial. Beyond them, the result follows Guide.IsTrialMode, is
        /// rechecked on every call and is stored in endOfTrialMode.
        /// </summary>
        public bool isEndOfTrialMode(GameTime gameTime)
        {
            //still in playable demo mode
            if (activeLevelNr <= numberOfTrialLevels)
            {
                return false;
            }


            if (Guide.IsTrialMode)
            {
                endOfTrialMode = true;
            }
            else
            {
                endOfTrialMode = false;
            }

            return endOfTrialMode;
        }

        /// <summary>
        /// The pad states are rotated first, so every edge check below compares this frame against
        /// the last one.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            previousState = currentState;
            currentState = GamePad.GetState(controllingPlayer);


            //movement of the field array
            timeSinceLastRectangleMove += gameTime.ElapsedGameTime.TotalMilliseconds;
            // Each direction is tested on its own, so a diagonal stick moves the selection on both
            // axes in one frame. Any move restarts the 200 ms wait, and a stick value beyond 0.25
            // counts as pressed.
            if (timeSinceLastRectangleMove >= rectangleMovementTime)
            {
                //XBOX 360 - MOVING THE RECTANGLES UP/DOWN/LEFT/RIGHT
                if (currentState.DPad.Up == ButtonState.Pressed || currentState.ThumbSticks.Left.Y > 0.25f)
                {
                    fieldArray.moveUp();
                    timeSinceLastRectangleMove = 0f;
                }
                if (currentState.DPad.Down == ButtonState.Pressed || currentState.ThumbSticks.Left.Y < -0.25f)
                {
                    fieldArray.moveDown();
                    timeSinceLastRectangleMove = 0f;
                }

                if (currentState.DPad.Right == ButtonState.Pressed || currentState.ThumbSticks.Left.X > 0.25f)
                {
                    fieldArray.moveRight();
                    timeSinceLastRectangleMove = 0f;
                }
                if (currentState.DPad.Left == ButtonState.Pressed || currentState.ThumbSticks.Left.X < -0.25f)
                {
                    fieldArray.moveLeft();
                    timeSinceLastRectangleMove = 0f;
                }
            }

            // The play time and refill timer below use the trigger of this frame; the car and
            // the field get the same flag further down.
            fastForward = currentState.Triggers.Right >= 0.2f;
            // Both are cleared before the pause return, so while the level is paused the car and
            // the field run at normal speed.
            car.setFastForward(false);
            fieldArray.setFastForward(false);

            //level can be finished, if the field is crashed and also the goal reached
            if (car.isCrashed() == true && fieldArray.getPoints() >= levelGoal)
            {
                levelFinished = true;
            }

            if (pause == true)
                return;

            if (fastForward == true)
            {
                levelPlayTime += gameTime.ElapsedGameTime.TotalMilliseconds * fastForwardMultiplier;
            }
            else
            {
                levelPlayTime += gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            // Whole seconds move into the absolute play time one per frame. At 1000.5 ms, one
            // second is added and 0.5 ms is carried over.
            if (levelPlayTime > 1000.0)
            {
                settings.increaseAbsolutePlayTime(1);
                levelPlayTime -= 1000.0;
            }
            // Medal checks run on every unpaused frame with the scaled score, the level, the
            // starting difficulty and the play-time counters.
            settings.medals.testForNewMedals(getScore(), activeLevelNr, (int)difficultyLevels.getStartingDifficulty(), fieldArray.getBonusCount(), fieldArray.getMalusCount(), levelPlayTime, gameTime, settings.getAbsolutePlayTime());


            //game not over, field array still used
            if (car.isCrashed() == false)
            {

                //update both timers
                if (car.getStartingTimer() <= 0)
                    fieldArray.startGamePlay();

                // When the countdown runs out, the field is refilled and the next countdown is
                // made longer. After the third refill it is 40000 + 3 × 5000 = 55000 ms, and from
                // the twelfth refill on it stays at the 100000 ms cap. Each refill also adds 0.002
                // to the car speed.
                if (refillTimer > 0)
                {
                    if (fastForward == true)
                    {
                        refillTimer -= gameTime.ElapsedGameTime.TotalMilliseconds * fastForwardMultiplier;
                    }
                    else
                    {
                        refillTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
                    }
                }
                else
                {
                    fieldArray.refillField();
                    nrOfRefillsInThisLevel++;
                    refillTimer = refillStartTimer + (nrOfRefillsInThisLevel * increaseTimePerRefill);
                    if (refillTimer > 100000)
                        refillTimer = 100000;
                    car.setSpeed(car.getSpeed() + 0.002f);
                }


            }
            else
            {
                // A crash below the goal ends the game. At or above the goal, the finish check
                // near the top of Update handles it.
                if (fieldArray.getPoints() < levelGoal)
                {
                    gameOver = true;
                }
            }

            timeSinceLastRectangleMove += gameTime.ElapsedGameTime.TotalMilliseconds;
            // The first A press after a start only sets initiallyClicked. Later presses rotate the
            // selected tile left while the level is running. Before the car starts moving, the car
            // turns with the tile, but only if the field reports that the rotation happened.
            if (currentState.Buttons.A == ButtonState.Pressed && previousState.Buttons.A == ButtonState.Released)
            {
                if (initiallyClicked)
                {
                    if ((car.isCrashed() == false || fieldArray.getPoints() < levelGoal)
                        && levelFinished == false)
                    {
                        if (fieldArray.rotateLeft())
                        {
                            if (car.getStartingTimer() > 0)
                            {
                                car.rotateLeft();
                            }
                        }
                    }
                }
                else
                {
                    initiallyClicked = true;
                }
            }
            // X ends the level early once the goal is reached. setPause runs before levelFinished
            // is set, because setPause refuses to pause a finished level.
            if ((currentState.Buttons.X == ButtonState.Pressed && previousState.Buttons.X == ButtonState.Released)&&fieldArray.getPoints() >= levelGoal)
            {
                setPause(true);
                levelFinished = true;
            }

            if (fastForward)
            {
                fieldArray.setFastForward(true);
                car.setFastForward(true);
            }
            else
            {
                fieldArray.setFastForward(false);
                car.setFastForward(false);
            }


            // Index of the field under the car. After a border change, the car is placed on this
            // field.
            int fieldId = fieldArray.findField(car.getPosition());

            // This cooldown counts down in real time and is not scaled by fast forward.
            borderChangeTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
            // After a border crossing, once the cooldown is over, the car is placed near the far
            // side of its field and keeps its other coordinate. TOP puts it 10 px above the
            // field's bottom edge, LEFT 10 px inside the right edge, RIGHT 5 px inside the left
            // edge and DOWN 10 px below the top edge. For example, a field of size 64 at Y 200
            // gives Y 254 for TOP.
            if (fieldArray.isBorderChange() && (borderChangeTimer <= 0))
            {
                borderChangeTimer = borderChangeStartTime;
                fieldArray.resetBorderChange();

                Vector2 fieldPosition = fieldArray.fieldArray[fieldId].getPosition();
                Vector2 carPosition = car.getPosition();

                switch (fieldArray.borderChangeType)
                {
                    case FieldArray.BorderChangeType.TOP:
                        fieldPosition.Y += fieldArray.getFieldSize() - 10;
                        car.setPosition((int)carPosition.X, (int)fieldPosition.Y);
                        break;
                    case FieldArray.BorderChangeType.LEFT:
                        fieldPosition.X += fieldArray.getFieldSize() - 10;
                        car.setPosition((int)fieldPosition.X, (int)carPosition.Y);
                        break;
                    case FieldArray.BorderChangeType.RIGHT:
                        fieldPosition.X += 5;
                        car.setPosition((int)fieldPosition.X, (int)carPosition.Y);
                        break;
                    case FieldArray.BorderChangeType.DOWN:
                        fieldPosition.Y += 10;
                        car.setPosition((int)carPosition.X, (int)fieldPosition.Y);
                        break;
                }


                // The heading comes from the tile at the new position. If it changes, the car gets
                // a delayed turn with true and the frame ends here, which skips the Back check and
                // the car and field updates for this frame.
                Field.TargetRotation fieldTargetRot = fieldArray.getTargetRotation(car.getPosition(), convertAvatarRotationToTargetRotation(car.getRotation()));
                if (fieldTargetRot != Field.TargetRotation.UNCHANGED)
                {
                    car.setDelayedRotation(convertTargetRotationToAvatarRotation(fieldTargetRot), true);
                    return;
                }
            }
            else
            {
                // Without a border change, the tile's heading is passed with false and the frame
                // goes on.
                Field.TargetRotation fieldTargetRot = fieldArray.getTargetRotation(car.getPosition(), convertAvatarRotationToTargetRotation(car.getRotation()));
                if (fieldTargetRot != Field.TargetRotation.UNCHANGED)
                {
                    car.setDelayedRotation(convertTargetRotationToAvatarRotation(fieldTargetRot), false);
                }
            }


            // Back, on its press edge, starts the next level once the car has crashed or the level
            // has finished with the goal reached.
            if (car.isCrashed() == true || levelFinished == true)
            {
                if (fieldArray.getPoints() >= levelGoal)
                {
                    if (currentState.Buttons.Back == ButtonState.Pressed)
                    {
                        if (previousState.Buttons.Back == ButtonState.Released)
                            startNextLevel(gameTime);
                    }
                }
            }


            // The car and the field advance last, after all input and timers for this frame.
            car.Update(gameTime);
            fieldArray.Update(gameTime);
        }

        /// <summary>
        /// Maps the car's movement to a tile direction. STAND means no change, and any other
        /// unmapped value is reported as invalid.
        /// </summary>
        public Field.TargetRotation convertAvatarRotationToTargetRotation(Puzzle_Car.MovementType rot)
        {
            //calculate the correct target tile rotation from the avatar rotation
            switch (rot)
            {
                case Puzzle_Car.MovementType.WALKUP:
                    return Field.TargetRotation.UP;


                case Puzzle_Car.MovementType.WALKRIGHT:
                    return Field.TargetRotation.RIGHT;


                case Puzzle_Car.MovementType.WALKLEFT:
                    return Field.TargetRotation.LEFT;


                case Puzzle_Car.MovementType.WALKDOWN:
                    return Field.TargetRotation.DOWN;

                case Puzzle_Car.MovementType.STAND:
                    return Field.TargetRotation.UNCHANGED;

                default:
                    return Field.TargetRotation.INVALID_MOVEMENT;
            }
        }

        /// <summary>
        /// The reverse mapping: INVALID_MOVEMENT, UNCHANGED and any other value give STAND.
        /// </summary>
        public Puzzle_Car.MovementType convertTargetRotationToAvatarRotation(Field.TargetRotation rot)
        {
            //calculate the avatar rotation from the target tile rotation
            switch (rot)
            {
                case Field.TargetRotation.UP:
                    return Puzzle_Car.MovementType.WALKUP;


                case Field.TargetRotation.LEFT:
                    return Puzzle_Car.MovementType.WALKLEFT;


                case Field.TargetRotation.RIGHT:
                    return Puzzle_Car.MovementType.WALKRIGHT;


                case Field.TargetRotation.DOWN:
                    return Puzzle_Car.MovementType.WALKDOWN;

                case Field.TargetRotation.INVALID_MOVEMENT:
                    return Puzzle_Car.MovementType.STAND;

                default:
                    return Puzzle_Car.MovementType.STAND;
            }
        }

        public bool getBackToMenu()
        {
            return goBackToMenu;
        }

        /// <summary>
        /// Does nothing if the level is already active. Otherwise it sets the level and recomputes
        /// the trial flag, so in trial mode moving to level 4 sets it.
        /// </summary>
        public void changeLevelTo(int levelNr, GameTime gameTime)
        {
            if (levelNr == activeLevelNr)
                return;

            activeLevelNr = levelNr;

            //if the level number is bigger than the number of trial levels and the player
            // is really in trial mode, then set end of trial mode to true
            if (levelNr > numberOfTrialLevels && Guide.IsTrialMode)
                endOfTrialMode = true;
            else
                endOfTrialMode = false;
        }

        /// <summary>
        /// changeLevelTo runs first so the steps below see the new level number.
        /// </summary>
        public void startNextLevel(GameTime gameTime)
        {
            changeLevelTo(activeLevelNr + 1, gameTime);
            levelPlayTime = 0;

            // The difficulty step is the level divided by 3, capped at 9: levels 1–2 give 0, 3–5
            // give 1, 7 gives 2, and 27 or more give 9.
            if (activeLevelNr < 3)
                actualDifficultyLevel = 0;
            if (activeLevelNr >= 3)
                actualDifficultyLevel = 1;
            if (activeLevelNr >= 6)
                actualDifficultyLevel = 2;
            if (activeLevelNr >= 9)
                actualDifficultyLevel = 3;
            if (activeLevelNr >= 12)
                actualDifficultyLevel = 4;
            if (activeLevelNr >= 15)
                actualDifficultyLevel = 5;
            if (activeLevelNr >= 18)
                actualDifficultyLevel = 6;
            if (activeLevelNr >= 21)
                actualDifficultyLevel = 7;
            if (activeLevelNr >= 24)
                actualDifficultyLevel = 8;
            if (activeLevelNr >= 27)
                actualDifficultyLevel = 9;

            setDifficultySettings(actualDifficultyLevel);
            // The goal is measured from the points held now, so 1340 points give a goal of 2590.
            levelGoal = fieldArray.getPoints() + levelGoalIncreaser;
            // On EASY, levels 1 and 2 pass false to the field's next-level call, and every other
            // case passes true.
            if (difficultyLevels.getStartingDifficulty() == GalteNix.DifficultyLevels.DIFFICULTY.EASY && activeLevelNr <= 2)
            {
                fieldArray.nextLevel(false);
            }
            else
            {
                fieldArray.nextLevel(true);
            }

            car.reset();
            refillTimer = refillStartTimer;
            nrOfRefillsInThisLevel = 0;

            borderChangeTimer = borderChangeStartTime;

            levelFinished = false;
            // The new level starts unpaused, and its first A press is swallowed again.
            setPause(false);

            initiallyClicked = false;

            sb_level.Set("Level: ", activeLevelNr);
            sb_goal.Set("Goal: ", levelGoal);
            GC.Collect();
        }

        /// <summary>
        /// Starts a fresh run at level 1 with goal 1000 and the first difficulty step. HARD and
        /// IMPOSSIBLE pass true to the field reset.
        /// </summary>
        public void reset()
        {
            actualDifficultyLevel = 0;
            setDifficultySettings(actualDifficultyLevel);
            returnToMainMenu = false;

            endOfTrialMode = false;

            if (difficultyLevels.getStartingDifficulty() == GalteNix.DifficultyLevels.DIFFICULTY.HARD || difficultyLevels.getStartingDifficulty() == GalteNix.DifficultyLevels.DIFFICULTY.IMPOSSIBLE)
                fieldArray.reset(true);
            else
                fieldArray.reset(false);
            // Unlike startNextLevel, reset leaves the pause flag unchanged, so the caller decides
            // when play resumes.
            car.reset();

            activeLevelNr = 1;
            gameOver = false;
            goBackToMenu = false;

            refillTimer = refillStartTimer;
            nrOfRefillsInThisLevel = 0;

            levelGoal = 1000;

            borderChangeTimer = borderChangeStartTime;

            levelFinished = false;

            levelPlayTime = 0;

            initiallyClicked = false;

            sb_level.Set("Level: ", activeLevelNr);
            sb_goal.Set("Goal: ", levelGoal);
            GC.Collect();
        }
        /// <summary>
        /// Past the trial limit in trial mode, the end-of-trial screen replaces the whole level.
        /// Otherwise the field and car are drawn first, so the panels and text land on top of them.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (isEndOfTrialMode(gameTime))
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                spriteBatch.Draw(trialTexture, Vector2.Zero, Color.White);
                spriteBatch.End();
                return;
            }
            fieldArray.Draw(spriteBatch);
            car.Draw(spriteBatch);

            //draw the background textures
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(background_levelNr, background_levelNr_Pos, Color.White);
            spriteBatch.Draw(background_score, background_score_Pos, Color.White);
            // The goal panel is tinted salmon while the points are below the goal and green once
            // the goal is reached.
            if(fieldArray.getPoints() < levelGoal)
                spriteBatch.Draw(background_levelGoal, background_levelGoal_Pos, Color.LightSalmon);
            else
                spriteBatch.Draw(background_levelGoal, background_levelGoal_Pos, Color.LightGreen);
            spriteBatch.Draw(background_refill, background_refill_Pos, Color.White);
            
            
            spriteBatch.End();


            //load the correct score text
            sb_score.Set("Score: ", fieldArray.getPoints());

            textWriter.setColor(Color.White);
            textWriter.WriteText(123, 93, 0.4f, sb_level, spriteBatch);
            textWriter.WriteText(315, 68, 0.4f, sb_goal, spriteBatch);

            textWriter.setColor(Color.White);
            textWriter.WriteText(315, 118, 0.4f, sb_score, spriteBatch);

            // Shown in whole seconds: the timer is cast to int before dividing, so 39999 ms shows
            // 39.
            sb_fieldRefill.Set("Refill timer: ", (int)refillTimer / 1000);
            textWriter.WriteText(530, 68, 0.4f, sb_fieldRefill, spriteBatch);

            textWriter.setColor(Color.White);
            // The countdown shows only above 50 ms. 2500 ms shows 2, and 51 to 999 ms show 0.
            if (car.getStartingTimer() > 50)
            {
                sb_carStartsIn.Set("CAR STARTS IN ", (int)car.getStartingTimer() / 1000);
                textWriter.WriteText(230, 170, 0.8f, sb_carStartsIn, spriteBatch);
            }

            // After a crash or finish, the overlay shows either game over (below the goal) or that
            // the goal was reached.
            if (car.isCrashed() == true || levelFinished == true)
            {
                if (fieldArray.getPoints() < levelGoal)
                {
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    spriteBatch.Draw(fontBackground, fontBackgroundPosition, Color.White);
                    spriteBatch.End();

                    textWriter.setColor(Color.White);
                    textWriter.WriteMenuText((int)fontBackgroundPosition.X + 195, (int)fontBackgroundPosition.Y + 35, 0.6f, "Game Over", spriteBatch);
                    textWriter.WriteMenuText((int)fontBackgroundPosition.X + 195, (int)fontBackgroundPosition.Y + 100, 0.6f, "Press Start to continue", spriteBatch);
                }
                else
                {
                    spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                    spriteBatch.Draw(fontBackground, fontBackgroundPosition, Color.White);
                    spriteBatch.End();

                    textWriter.setColor(Color.White);
                    textWriter.WriteMenuText((int)fontBackgroundPosition.X + 205, (int)fontBackgroundPosition.Y + 35, 0.6f, "You reached the goal", spriteBatch);
                    textWriter.WriteMenuText((int)fontBackgroundPosition.X + 205, (int)fontBackgroundPosition.Y + 95, 0.6f, "Press A to continue", spriteBatch);
                }
            }
            // The fast-forward label shows only while the trigger is held and the level is
            // unpaused.
            if (fastForward == true && pause == false)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
                spriteBatch.Draw(background_fastForward, background_fastForward_Pos, Color.White);
                spriteBatch.End();
                textWriter.setColor(Color.White);
                textWriter.WriteText(530, 118, 0.4f, sb_fastForward, spriteBatch);
            }
        }
    }
}
