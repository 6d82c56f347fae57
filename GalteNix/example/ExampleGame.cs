/*
 * Each Update reads the pad, keyboard and mouse, keeping last frame's readings beside this
 * frame's. It feeds them to the control to rebuild two text lines: one shows what is held now, the
 * other counts presses that are new this frame. A left click that is new this frame flips the
 * button's picture if hasBeenClicked accepts the point. Draw shows the frame, the button, the
 * three text lines and the timing figures, which cover everything Update does.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GalteNix.Example
{
    /// <summary>
    /// Shows the library's input, button, safe-area and timing helpers: an ALTANIA_Control with two
    /// actions, a button that switches its picture when clicked, the safe-area frame, and a
    /// stopwatch and memory counter timing this game's own Update.
    /// </summary>
    public class ExampleGame : Game
    {
        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        ALTANIA_Control control;
        ALTANIA_TouchUIButton button;
        ALTANIA_SafeArea safeArea;
        ALTANIA_Stopwatch stopwatch;
        ALTANIA_Memorycount memorycount;
        ALTANIA_XNA_TTF textWriter;
        /// <summary>
        /// Only help stays fixed; directions and presses are rewritten in place on every Update
        /// through Set and Append instead of being built anew.
        /// </summary>
        ALTANIA_StringBuilder help = new ALTANIA_StringBuilder("Arrows or D-pad move, Space or A jumps, Enter or B fires");
        ALTANIA_StringBuilder directions = new ALTANIA_StringBuilder("Held: ", 64);
        ALTANIA_StringBuilder presses = new ALTANIA_StringBuilder("Newly pressed: ", 64);

        /// <summary>
        /// Each pair holds this frame's and last frame's reading; on the first Update the previous
        /// reading is the type's default value.
        /// </summary>
        GamePadState currentState, previousState;
        KeyboardState currentKeyboardState, previousKeyboardState;
        MouseState currentMouseState, previousMouseState;
        /// <summary>
        /// Running totals of new presses since start; nothing resets them.
        /// </summary>
        int jumps, fires;

        public ExampleGame()
        {
            this.graphics = new GraphicsDeviceManager(this);
            this.graphics.PreferredBackBufferWidth = 800;
            this.graphics.PreferredBackBufferHeight = 600;
            this.Content.RootDirectory = "Content";
            this.IsMouseVisible = true;
            this.Window.Title = "GalteNix example";
        }

        protected override void LoadContent()
        {
            this.spriteBatch = new SpriteBatch(this.GraphicsDevice);
            this.textWriter = new ALTANIA_XNA_TTF(this, "Font1");

            // Action 0 is A or Space, action 1 is B or Enter.
            this.control = new ALTANIA_Control();
            this.control.buttons.Add(new ALTANIA_ControlAction(Buttons.A, Keys.Space, "jump"));
            this.control.buttons.Add(new ALTANIA_ControlAction(Buttons.B, Keys.Enter, "fire"));

            this.button = new ALTANIA_TouchUIButton();
            this.button.Initialize(this, "graphics/background_score", 300, 380);
            this.button.loadAlternateTexture("graphics/menu/menu_saving");
            this.button.setButtonText("Click me", 40, 5, 0.5f);

            this.safeArea = new ALTANIA_SafeArea();
            this.safeArea.Initialize(this);

            // The label says "mean of 30", matching the last argument, so change the two together.
            this.stopwatch = new ALTANIA_Stopwatch(this, "Update (ticks, mean of 30): ", 100, 450, 30);
            this.stopwatch.setDrawingColor(Color.White);
            this.memorycount = new ALTANIA_Memorycount(this, "Update ", 100, 480);
        }

        protected override void Update(GameTime gameTime)
        {
            // Both counters start before any input is read and stop after base.Update, in reverse
            // order, so the span they measure is the whole of Update.
            this.stopwatch.Start();
            this.memorycount.Start();

            // The old reading must be saved before the new one overwrites it; in the other order
            // both would be equal and no press would ever look new.
            this.previousState = this.currentState;
            this.currentState = GamePad.GetState(PlayerIndex.One);
            this.previousKeyboardState = this.currentKeyboardState;
            this.currentKeyboardState = Keyboard.GetState();
            this.previousMouseState = this.currentMouseState;
            this.currentMouseState = Mouse.GetState();

            // The control gets this frame's states before its left, right, up and down fields are
            // read just below.
            this.control.Update(this.currentState, this.currentKeyboardState);
            this.directions.Set("Held: ");
            if (this.control.left) { this.directions.Append("left "); }
            if (this.control.right) { this.directions.Append("right "); }
            if (this.control.up) { this.directions.Append("up "); }
            if (this.control.down) { this.directions.Append("down "); }
            // These calls get only this frame's states and feed the "Held" line; the calls below
            // also get last frame's states and feed the press counters.
            if (this.control.isButtonPressed(0, this.currentState, this.currentKeyboardState)) { this.directions.Append("jump "); }
            if (this.control.isButtonPressed(1, this.currentState, this.currentKeyboardState)) { this.directions.Append("fire "); }

            if (this.control.isButtonPressed(0, this.currentState, this.previousState, this.currentKeyboardState, this.previousKeyboardState)) { this.jumps++; }
            if (this.control.isButtonPressed(1, this.currentState, this.previousState, this.currentKeyboardState, this.previousKeyboardState)) { this.fires++; }
            // For example, after three jumps and one fire the line reads "Newly pressed: jump 3,
            // fire 1".
            this.presses.Set("Newly pressed: jump ", this.jumps);
            this.presses.Append(", fire ");
            this.presses.Append(this.fires);

            // Only a Released-to-Pressed change counts, so holding the button down flips the
            // picture once rather than on every frame; the hit test runs last.
            if (this.currentMouseState.LeftButton == ButtonState.Pressed && this.previousMouseState.LeftButton == ButtonState.Released &&
                this.button.hasBeenClicked(this.currentMouseState.X, this.currentMouseState.Y))
            {
                this.button.switchButtonGraphic();
            }

            // Inside the measured span, so the updates of any added components are timed as well.
            base.Update(gameTime);

            this.memorycount.Stop();
            this.stopwatch.Stop();
        }

        protected override void Draw(GameTime gameTime)
        {
            this.GraphicsDevice.Clear(Color.DarkSlateGray);

            this.safeArea.Draw(this.spriteBatch);
            this.button.Draw(this.spriteBatch);

            this.textWriter.setColor(Color.White);
            this.textWriter.WriteText(100, 80, 1.2f, this.help, this.spriteBatch);
            this.textWriter.WriteText(100, 150, 1.5f, this.directions, this.spriteBatch);
            this.textWriter.WriteText(100, 200, 1.5f, this.presses, this.spriteBatch);

            this.stopwatch.Draw(this.spriteBatch);
            this.memorycount.Draw(this.spriteBatch);
            // The heap figure goes at (100, 560), below the memory count drawn at (100, 480).
            this.memorycount.DrawHeap(this.spriteBatch, 100, 560);

            base.Draw(gameTime);
        }

        static void Main(string[] args)
        {
            // The using block disposes the game once Run returns.
            using (ExampleGame game = new ExampleGame())
            {
                game.Run();
            }
        }
    }
}
