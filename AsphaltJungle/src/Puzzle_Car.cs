/*
 * Moves the player's car across the screen in one of four facings after a start countdown, and
 * handles turns, crashes and gamepad rumble. Initialize loads the default textures and sounds
 * once. setSettings must then be called before reset, which reloads the textures for the chosen
 * colour and restores the start state. Each Update decays and resends the vibration, then either
 * counts down the start timer or moves the car at speed pixels per millisecond. Turns are applied
 * at once by setInstantRotation or queued by setDelayedRotation, which sets how many pixels to
 * drive before Update applies nextMovementType; asking for STAND makes the car crash and stop.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using GalteNix;

namespace Asphalt_Jungle
{        
    public class Puzzle_Car
    {
        private Game myGame = null;
        private SoundFx soundFX = null;
        private Texture2D carTextureUp = null;
        private Texture2D carTextureRight = null;
        private Texture2D carTextureDown = null;
        private Texture2D carTextureLeft = null;
        // The car's own content, so that its textures are shared with no other user.
        private ContentManager content = null;
        private Settings settings = null;

        /// <summary>
        /// The move switch does nothing for STAND; setInstantRotation treats it as a crash request
        /// rather than a facing.
        /// </summary>
        public enum MovementType { WALKUP, WALKRIGHT, WALKDOWN, WALKLEFT, STAND };
        /// <summary>
        /// Facing in use now; Update moves the car this way and Draw picks the texture from it.
        /// </summary>
        public MovementType movementType = MovementType.WALKUP;
        /// <summary>
        /// Facing that replaces movementType once pixelsUntilMovementChange runs out.
        /// </summary>
        public MovementType nextMovementType = MovementType.WALKUP;

        private bool crashed = false;
        private bool engineStarted = false;
        private bool pause = false;
        /// <summary>
        /// Pixels left to drive before nextMovementType takes over; it drops by exactly the
        /// distance the car moves each Update.
        /// </summary>
        private float pixelsUntilMovementChange = 0;
        /// <summary>
        /// Guards Initialize, so a second call keeps the textures and sounds already loaded.
        /// </summary>
        private bool isInitialized = false;

        private PlayerIndex controllingPlayer;
        /// <summary>
        /// Rumble strengths for the two gamepad motors, resent to controllingPlayer on every
        /// unpaused Update.
        /// </summary>
        private float gamePadVibration1 = 0;
        private float gamePadVibration2 = 0;


        #region Initialize

        public void Initialize(Game g)
        {
            if (isInitialized)
                return;
            isInitialized = true;

            myGame = g;
            content = new ContentManager(myGame.Services, myGame.Content.RootDirectory);
            carTextureUp = content.Load<Texture2D>("graphics/Car/car_up");
            carTextureRight = content.Load<Texture2D>("graphics/Car/car_right");
            carTextureDown = content.Load<Texture2D>("graphics/Car/car_down");
            carTextureLeft = content.Load<Texture2D>("graphics/Car/car_left");
            
            // carStartX and carStartY are declared further down, but field initializers run at
            // construction, so here they already hold 430 and 365.
            carPos.X = carStartX;
            carPos.Y = carStartY;

            soundFX = new SoundFx();
            soundFX.Initialize(myGame);
            soundFX.addSoundEffect("Audio/crash01");
            soundFX.addSoundEffect("Audio/car_starting");
        }

        public void setSettings(Settings s)
        {
            settings = s;
            // Copies the current force-feedback choice. settings is also kept for reset, which
            // reads the car colour from it, so this call must come before reset.
            forceFeedback = settings.getForceFeedback();
        }

        #endregion

        private Vector2 carPos = Vector2.Zero;
        private int carStartX = 430;
        private int carStartY = 365;
        /// <summary>
        /// Start countdown in milliseconds: 5500 ms at normal speed, or about 2200 ms of real time
        /// with fast forward, since the timer then drops 2.5 times as fast.
        /// </summary>
        private static double staticStartingTimer = 5500;
        private double startingTimer = staticStartingTimer;
        private bool fastForward = false;
        /// <summary>
        /// Scales movement, the start countdown and the turn counter alike, so fast forward does
        /// not change where turns happen.
        /// </summary>
        private float fastForwardMultiplier = 2.5f;
        private bool forceFeedback = true;

        /// <summary>
        /// Pixels per millisecond: 0.03 gives 30 px per second, or 75 px per second with fast
        /// forward.
        /// </summary>
        private float speed = 0.03f;

        public void setFastForward(bool b)
        {
            fastForward = b;
        }

        public void setPause(bool b)
        {
            pause = b;
        }

        public void setForceFeedback(bool b)
        {
            forceFeedback = b;
        }

        public void setControllingPlayer(PlayerIndex p)
        {
            controllingPlayer = p;
        }

        /// <summary>
        /// Screen Y grows downwards, so moving up subtracts. Uses the Milliseconds component (an
        /// int from 0 to 999) of the elapsed time; a 16 ms frame moves 0.03 × 16 = 0.48 px, or 1.2
        /// px with fast forward.
        /// </summary>
        public void moveUp(GameTime gameTime)
        {
            if (fastForward)
                carPos.Y = carPos.Y - speed * gameTime.ElapsedGameTime.Milliseconds * fastForwardMultiplier;
            else
                carPos.Y = carPos.Y - speed * gameTime.ElapsedGameTime.Milliseconds;
        }

        public void moveDown(GameTime gameTime)
        {
            if (fastForward)
                carPos.Y = carPos.Y + speed * gameTime.ElapsedGameTime.Milliseconds * fastForwardMultiplier;
            else
                carPos.Y = carPos.Y + speed * gameTime.ElapsedGameTime.Milliseconds;
        }

        /// <summary>
        /// Left subtracts from X, with the same scaling as moveUp; moveRight and moveDown add
        /// instead.
        /// </summary>
        public void moveLeft(GameTime gameTime)
        {
            if (fastForward)
                carPos.X = carPos.X - speed * gameTime.ElapsedGameTime.Milliseconds * fastForwardMultiplier;
            else
                carPos.X = carPos.X - speed * gameTime.ElapsedGameTime.Milliseconds;
        }

        public void moveRight(GameTime gameTime)
        {
            if (fastForward)
                carPos.X = carPos.X + speed * gameTime.ElapsedGameTime.Milliseconds * fastForwardMultiplier;
            else
                carPos.X = carPos.X + speed * gameTime.ElapsedGameTime.Milliseconds;
        }

        public void setSpeed(float s)
        {
            speed = s;
        }

        public float getSpeed()
        {
            return speed;
        }

        public MovementType getRotation()
        {
            return movementType;
        }

        /// <summary>
        /// Turns the car a quarter to the driver's left (down becomes right, up becomes left, left
        /// becomes down, right becomes up). It places the car at a fixed offset from the start
        /// point, not relative to its current spot, so each facing's sprite has its own start
        /// placement. STAND matches no case and is left unchanged.
        /// </summary>
        public void rotateLeft() //used by right analog stick
        {            
            switch (movementType)
            {
                case MovementType.WALKDOWN:
                    {
                        carPos.Y = carStartY + 15;
                        carPos.X = carStartX - 22;
                        setInstantRotation(MovementType.WALKRIGHT);
                        break;
                    }
                case MovementType.WALKUP:
                    {
                        carPos.Y = carStartY - 6;
                        carPos.X = carStartX - 12;
                        setInstantRotation(MovementType.WALKLEFT);
                        break;
                    }
                case MovementType.WALKLEFT:
                    {
                        carPos.Y = carStartY - 7;
                        carPos.X = carStartX - 18;
                        setInstantRotation(MovementType.WALKDOWN);
                        break;
                    }
                case MovementType.WALKRIGHT:
                    {
                        // Turning back to up restores the plain start position with no offset.
                        carPos.Y = carStartY;
                        carPos.X = carStartX;
                        setInstantRotation(MovementType.WALKUP);
                        break;
                    }
            }
        }

        /// <summary>
        /// Zeroes the fields as well, so the next Update does not resend the old rumble.
        /// </summary>
        public void stopForceFeedback()
        {
            gamePadVibration1 = 0;
            gamePadVibration2 = 0;
            GamePad.SetVibration(controllingPlayer, gamePadVibration1, gamePadVibration2);
        }

        public void setInstantRotation(MovementType rot)
        {
            // STAND marks a crash: movementType and the queued turn stay as they were, so Draw
            // keeps the last facing while Update stops moving the car.
            if (rot == MovementType.STAND)
            {
                crashed = true;

                soundFX.playSound("Audio/crash01", 0.6f);
                if (forceFeedback)
                {
                    // Sets both motors to 0.6. Update lowers each by 0.005 per call, so the rumble
                    // fades over about 120 updates, roughly 2 s at 60 updates per second.
                    gamePadVibration1 = 0.6f;
                    gamePadVibration2 = 0.6f;
                    GamePad.SetVibration(controllingPlayer, gamePadVibration1, gamePadVibration2);
                }
            }
            else
            {
                movementType = rot;
                // Zero means the counter is already spent, so each moving Update reapplies
                // nextMovementType, which now equals rot, until a new delayed turn is queued.
                pixelsUntilMovementChange = 0;
                nextMovementType = rot;                
            }
        }

        /// <summary>
        /// Queues a turn. nextMovementType is stored at once, and the distance to drive first
        /// depends on the pair of new and current facing; borderChange picks the shorter distance
        /// in every listed pair. Pairs not listed, including same-direction ones, keep the old
        /// counter, so if it is already spent the turn applies on the next moving Update.
        /// </summary>
        public void setDelayedRotation(MovementType rot, bool borderChange)
        {
            if (rot != MovementType.STAND)
            {
                nextMovementType = rot;
                switch (nextMovementType)
                {
                    case MovementType.WALKUP:
                        switch (movementType)
                        {
                            case MovementType.WALKDOWN:
                                //u-turn, should not be posssible
                                break;
                            case MovementType.WALKLEFT:
                                if (borderChange)
                                    pixelsUntilMovementChange = 15;
                                else
                                    pixelsUntilMovementChange = 28;
                                break;
                            case MovementType.WALKRIGHT:
                                // Example: heading right and asked to go up, the car drives 34 px
                                // first, or 30 at a border; at 0.03 px/ms that is about 1133 ms at
                                // normal speed.
                                if (borderChange)
                                    pixelsUntilMovementChange = 30;
                                else
                                    pixelsUntilMovementChange = 34;
                                break;
                        }
                        break;
                    case MovementType.WALKRIGHT:
                        switch (movementType)
                        {
                            case MovementType.WALKRIGHT:
                                //u-turn, should not be posssible
                                break;
                            case MovementType.WALKUP:
                                if (borderChange)
                                    pixelsUntilMovementChange = 15;
                                else
                                    pixelsUntilMovementChange = 30;
                                break;
                            case MovementType.WALKDOWN:
                                if (borderChange)
                                    pixelsUntilMovementChange = 27;
                                else
                                    pixelsUntilMovementChange = 34;
                                break;
                        }
                        break;
                    case MovementType.WALKDOWN:
                        switch (movementType)
                        {
                            case MovementType.WALKDOWN:
                                //u-turn, should not be posssible
                                break;
                            case MovementType.WALKLEFT:
                                if (borderChange)
                                    pixelsUntilMovementChange = 33;
                                else
                                    pixelsUntilMovementChange = 45;
                                break;
                            case MovementType.WALKRIGHT:
                                if (borderChange)
                                    pixelsUntilMovementChange = 8;
                                else
                                    pixelsUntilMovementChange = 15;
                                break;
                        }
                        break;
                    case MovementType.WALKLEFT:
                        switch (movementType)
                        {
                            case MovementType.WALKRIGHT:
                                //u-turn, should not be posssible
                                break;
                            case MovementType.WALKUP:
                                if (borderChange)
                                    pixelsUntilMovementChange = 33;
                                else
                                    pixelsUntilMovementChange = 45;
                                break;
                            case MovementType.WALKDOWN:
                                // At a border, a turn from down to left gets a distance of 0, so
                                // it happens on the next moving Update.
                                if (borderChange)
                                    pixelsUntilMovementChange = 0;
                                else
                                    pixelsUntilMovementChange = 15;
                                break;
                        }
                        break;
                }
            }
            else
                setInstantRotation(MovementType.STAND);                   
        }

        public void setPosition(int x, int y)
        {
            carPos.X = x;
            carPos.Y = y;
        }

        public void setPosition(Vector2 pos)
        {
            carPos = pos;
        }

        public Vector2 getPosition()
        {
            return carPos;
        }

        /// <summary>
        /// Milliseconds left of the start countdown; zero or below means the car is driving.
        /// </summary>
        public double getStartingTimer()
        {
            return startingTimer;
        }

        public void Update(GameTime gameTime)
        {
            // While paused, the motors are stopped but the stored strengths are kept, so the
            // rumble resumes and keeps fading after unpausing. The countdown and movement stay
            // frozen.
            if (pause)
            {
                GamePad.SetVibration(controllingPlayer, 0, 0);
                return;
            }
            //vibration is canceled after a few seconds
            if (gamePadVibration1 > 0)
                gamePadVibration1 -= 0.005f;
            if (gamePadVibration2 > 0)
                gamePadVibration2 -= 0.005f;
            // Subtracting 0.005 can take a value below zero; when either motor goes negative, both
            // are zeroed together.
            if (gamePadVibration1 < 0 || gamePadVibration2 < 0)
            {
                gamePadVibration1 = 0;
                gamePadVibration2 = 0;
            }

            // Sent on every unpaused frame, so the motors follow the fading values.
            GamePad.SetVibration(controllingPlayer, gamePadVibration1, gamePadVibration2);

            if (startingTimer > 0)
            {
                // The engine sound plays once, when 1300 ms of the countdown remain (4200 ms in at
                // normal speed); engineStarted keeps it from repeating.
                if (startingTimer <= 1300 && engineStarted == false)
                {
                    soundFX.playSound("Audio/car_starting", 0.5f);
                    engineStarted = true;
                }
                // The countdown uses TotalMilliseconds, a double, while movement and the turn
                // counter use the int Milliseconds component.
                if (fastForward)
                {
                    startingTimer -= gameTime.ElapsedGameTime.TotalMilliseconds * fastForwardMultiplier;
                }
                else
                    startingTimer -= gameTime.ElapsedGameTime.TotalMilliseconds;
            }
            else if (crashed == false)
            {
                // Movement starts only after the countdown reaches zero, and it stops once the car
                // has crashed, until reset is called.
                switch (movementType)
                {
                    case MovementType.WALKUP:
                        moveUp(gameTime);
                        break;
                    case MovementType.WALKRIGHT:
                        moveRight(gameTime);
                        break;
                    case MovementType.WALKLEFT:
                        moveLeft(gameTime);
                        break;
                    case MovementType.WALKDOWN:
                        moveDown(gameTime);
                        break;
                    case MovementType.STAND:
                        break;
                }
                //change-rotation-counter
                if (fastForward)
                    pixelsUntilMovementChange -= (speed * gameTime.ElapsedGameTime.Milliseconds) * fastForwardMultiplier;
                else
                    pixelsUntilMovementChange -= speed * gameTime.ElapsedGameTime.Milliseconds;

                // The counter has just dropped by the distance moved, so the queued facing takes
                // over after that many pixels; setInstantRotation then sets the counter back to 0.
                if (pixelsUntilMovementChange <= 0)
                    setInstantRotation(nextMovementType);
            }
        }

        public bool isCrashed()
        {
            return crashed;
        }

        public void reset()
        {
            // settings must be set before this runs. ContentManager.Load returns its cached
            // texture for an asset it has loaded before, so switching back to an earlier colour
            // does not load it again.
            switch (settings.getCarColor())
            {
                case Settings.CarColor.RED:
                    carTextureUp = content.Load<Texture2D>("graphics/Car/car_up");
                    carTextureRight = content.Load<Texture2D>("graphics/Car/car_right");
                    carTextureDown = content.Load<Texture2D>("graphics/Car/car_down");
                    carTextureLeft = content.Load<Texture2D>("graphics/Car/car_left");
                    break;
                case Settings.CarColor.BLUE:
                    carTextureUp = content.Load<Texture2D>("graphics/Car/car_up_blue");
                    carTextureRight = content.Load<Texture2D>("graphics/Car/car_right_blue");
                    carTextureDown = content.Load<Texture2D>("graphics/Car/car_down_blue");
                    carTextureLeft = content.Load<Texture2D>("graphics/Car/car_left_blue");
                    break;
                case Settings.CarColor.YELLOW:
                    carTextureUp = content.Load<Texture2D>("graphics/Car/car_up_brown");
                    carTextureRight = content.Load<Texture2D>("graphics/Car/car_right_brown");
                    carTextureDown = content.Load<Texture2D>("graphics/Car/car_down_brown");
                    carTextureLeft = content.Load<Texture2D>("graphics/Car/car_left_brown");
                    break;
                case Settings.CarColor.GREEN:
                    carTextureUp = content.Load<Texture2D>("graphics/Car/car_up_green");
                    carTextureRight = content.Load<Texture2D>("graphics/Car/car_right_green");
                    carTextureDown = content.Load<Texture2D>("graphics/Car/car_down_green");
                    carTextureLeft = content.Load<Texture2D>("graphics/Car/car_left_green");
                    break;
            }
            
            // Restores the start state; pause, fastForward, speed and controllingPlayer are left
            // as they are.
            carPos.X = carStartX;
            carPos.Y = carStartY;
            pixelsUntilMovementChange = 0;
            startingTimer = staticStartingTimer;
            crashed = false;
            engineStarted = false;

            // Zeroed here but not sent; the next unpaused Update sends the zeros to the gamepad.
            gamePadVibration1 = 0;
            gamePadVibration2 = 0;

            movementType = MovementType.WALKUP;
            nextMovementType = MovementType.WALKUP;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Once the finalizer has disposed the textures, nothing is drawn; carTextureDown is
            // one of the four it disposes.
            if (carTextureDown.IsDisposed)
                return;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            switch (movementType)
            {
                case MovementType.WALKDOWN:
                    spriteBatch.Draw(carTextureDown, carPos, Color.White);
                    spriteBatch.End();
                    break;
                case MovementType.WALKLEFT:
                    spriteBatch.Draw(carTextureLeft, carPos, Color.White);
                    spriteBatch.End();
                    break;
                case MovementType.WALKRIGHT:
                    spriteBatch.Draw(carTextureRight, carPos, Color.White);
                    spriteBatch.End();
                    break;
                case MovementType.WALKUP:
                    spriteBatch.Draw(carTextureUp, carPos, Color.White);
                    spriteBatch.End();
                    break;
                case MovementType.STAND:
                    // STAND is drawn with the up-facing texture.
                    spriteBatch.Draw(carTextureUp, carPos, Color.White);
                    spriteBatch.End();
                    break;
            }
        }

        /// <summary>
        /// Disposes the car textures when the object is finalized. They come from the car's own
        /// ContentManager, so no other user of the same assets loses them.
        /// </summary>
        ~Puzzle_Car()
        {
            carTextureUp.Dispose();
            carTextureRight.Dispose();
            carTextureDown.Dispose();
            carTextureLeft.Dispose();
        }
    }
}
