/*
 * Holds two pieces of game content. SoundFx loads sound effects by content asset name and keeps,
 * for each, the name, the loaded effect and one reusable instance in three lists that share
 * indices; playSound and stopSound find a sound by name and drive its instance. Because a sound
 * has a single instance, a request to play it while it is playing is ignored rather than layered.
 * OtherGames draws a selection screen: a row of box images with a frame around the chosen one,
 * which the pointer moves shift within the enum's range, plus a description of the chosen entry.
 * Initialize must run before adding, playing or drawing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;


namespace GalteNix
{
    /// <summary>
    /// This class loads all the sound effects of the game and plays it whenever needed.
    /// </summary>
    public class SoundFx
    {
        /// <summary>
        /// Its Content manager loads every effect in addSoundEffect.
        /// </summary>
        Game myGame;
        #region Sound Effect
        /// <summary>
        /// Three parallel lists: entry i of name, effectList and effectInstList describe the same
        /// sound. addSoundEffect is the only method that appends, one item to each list, so they
        /// stay the same length and an index from searchSoundEffect is valid in all three.
        /// </summary>
        struct SoundEffectStruct
        {
            public List<string> name;
            public List<SoundEffect> effectList;
            public List<SoundEffectInstance> effectInstList;
        }
        ALTANIA_XNA_TTF textWriter;
        SoundEffectStruct effectStruct;

        /// <summary>
        /// Creates fresh, empty lists; until this runs they are null and addSoundEffect, playSound
        /// or stopSound would fail. Calling it again forgets every sound registered before.
        /// </summary>
        public void Initialize(Game g)
        {
            myGame = g;
            textWriter = new ALTANIA_XNA_TTF(myGame, "Font1");
            effectStruct = new SoundEffectStruct();
            effectStruct.name = new List<string>();
            effectStruct.effectList = new List<SoundEffect>();
            effectStruct.effectInstList = new List<SoundEffectInstance>();
        }

        /// <summary>
        /// The name is both the content asset to load and the key for later lookups, e.g.
        /// addSoundEffect("sfx/hit") then playSound("sfx/hit"). Adding a name twice appends a
        /// second entry that searchSoundEffect never reaches, since it returns the first match.
        /// </summary>
        public void addSoundEffect(string name)
        {
            effectStruct.name.Add(name);
            effectStruct.effectList.Add(myGame.Content.Load<SoundEffect>(name));
            // One instance per effect, reused on every play; this is what keeps a sound from
            // overlapping itself.
            effectStruct.effectInstList.Add(effectStruct.effectList[effectStruct.effectList.Count - 1].CreateInstance());
            
        }

        /// <summary>
        /// Linear scan with string.Equals, which is ordinal and case-sensitive: with hit and jump
        /// registered, "jump" returns 1, while "Jump" and null return -1.
        /// </summary>
        public int searchSoundEffect(string name)
        {
            for (int i = 0; i < effectStruct.name.Count; i++)
            {
                if (effectStruct.name[i].Equals (name) == true)
                {
                    return i;
                }
            }
            return -1;
        }

        public void playSound(string name)
        {
            playSound(name, 1);
        }

        /// <summary>
        /// An unknown name does nothing. If the instance is already playing, the whole call is
        /// ignored, volume included: playSound("hit", 0.3f) during a full-volume hit leaves it at 1
        /// until it ends, and only a later call starts it again at 0.3. The volume is meant for the
        /// 0 to 1 range of SoundEffectInstance.Volume.
        /// </summary>
        public void playSound(string name, float volume)
        {
            int _index = searchSoundEffect(name);
            if (_index > -1)
            {
                // Any state other than Playing, whether stopped or paused, passes this check.
                if (effectStruct.effectInstList[_index].State != SoundState.Playing)
                {
                    effectStruct.effectInstList[_index].Volume = volume;
                    effectStruct.effectInstList[_index].Play();
                }
            }
        }

        /// <summary>
        /// Only a playing instance is stopped; a paused one, or an unknown name, is left as it is.
        /// </summary>
        public void stopSound(string name)
        {
            int _index = searchSoundEffect(name);
            if (_index > -1)
            {
                if (effectStruct.effectInstList[_index].State == SoundState.Playing)
                {
                    effectStruct.effectInstList[_index].Stop();
                }
            }
        }

        #endregion

        public void Update()
        {
        }

        public void Draw(SpriteBatch spriteBatch)
        {
        }
    }

    /// <summary>
    /// Screen listing the members of OtherGamesNumerator; a member's value doubles as the index
    /// into gameBoxTextures and previewTexturePosition, and pointerNumerator is the only selection
    /// state.
    /// </summary>
    public class OtherGames
    {
        /// <summary>
        /// Member order fixes the left-to-right order on screen and must match the order textures
        /// are loaded in Initialize. A new entry needs a texture, a case in Draw and, if appended
        /// at the end, an updated lastGame.
        /// </summary>
        public enum OtherGamesNumerator
        {
            A_LOT_OF_BALLS, ARE_YOU_FAST_ENOUGH, ASPHALT_JUNGLE, ASTRO_TAXI,
            ASTRO_TAXI2, AVATAR_CALENDAR, STRATEGY_SOCCER, XMAS_TAXI
        };
        /// <summary>
        /// Bounds for the pointer and for the position loop; the loop assumes members are numbered
        /// consecutively from 0, which default enum numbering gives.
        /// </summary>
        static OtherGamesNumerator firstGame = OtherGamesNumerator.A_LOT_OF_BALLS;
        static OtherGamesNumerator lastGame = OtherGamesNumerator.XMAS_TAXI;

        /// <summary>
        /// Tile size in pixels; with the 10-pixel gap each tile starts 81 pixels right of the
        /// previous one.
        /// </summary>
        static int graphicsX = 71;
        static int graphicsY = 90;
        static int spaceBetweenGraphics = 10;
        /// <summary>
        /// Frame rectangle: the selected tile grown by 3 pixels on every side, so a 71 by 90 tile
        /// at (80, 150) gets a 77 by 96 frame at (77, 147).
        /// </summary>
        Rectangle otherGamesPointerPos = Rectangle.Empty;

        Vector2 backgroundTexturePosition = Vector2.Zero;
        Color textColor = Color.LightCyan;
        Color nameColor = Color.Silver;
        ALTANIA_XNA_TTF textWriter;

        Game myGame;
        Texture2D background;
        Texture2D otherGamesPointer;
        List<Texture2D> gameBoxTextures;
        List<Rectangle> previewTexturePosition;
        /// <summary>
        /// Defaults to the first member (value 0). Initialize does not assign it and only places
        /// the frame on tile 0.
        /// </summary>
        OtherGamesNumerator pointerNumerator;

        public void Initialize(Game g)
        {
            myGame = g; 
            textWriter = new ALTANIA_XNA_TTF(myGame, "Font1");
            textWriter.addFont("xboxControllerSpriteFont");
            background = myGame.Content.Load<Texture2D>("graphics/OtherGames/otherBackground");
            otherGamesPointer = myGame.Content.Load<Texture2D>("graphics/OtherGames/otherGamesPointer");

            gameBoxTextures = new List<Texture2D>();
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/ALotOfBallsGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/AreYouFastEnoughGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/AsphaltJungleGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/AstroTaxiGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/AstroTaxi2Gamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/AvatarCalendarGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/StrategySoccerGamebox"));
            gameBoxTextures.Add(myGame.Content.Load<Texture2D>("graphics/OtherGames/XMASTaxiGamebox"));

            previewTexturePosition = new List<Rectangle>();
            previewTexturePosition.Add(new Rectangle(80, 150, graphicsX, graphicsY));
            // The loop runs from firstGame up to but not including lastGame, adding each tile 81
            // pixels right of tile i, so the eight tiles start at x = 80, 161, 242, 323, 404, 485,
            // 566 and 647, all at y = 150.
            for (int i = (int)firstGame; i < (int)lastGame; i++)
            {
                previewTexturePosition.Add(new Rectangle(previewTexturePosition[i].X + spaceBetweenGraphics + graphicsX, 150, graphicsX, graphicsY));
            }
            
            otherGamesPointerPos = previewTexturePosition[0];
            otherGamesPointerPos.X = otherGamesPointerPos.X - 3;
            otherGamesPointerPos.Y = otherGamesPointerPos.Y - 3;
            otherGamesPointerPos.Width = otherGamesPointerPos.Width + 6;
            otherGamesPointerPos.Height = otherGamesPointerPos.Height + 6;
        }

        public void buttonAPressed()
        {
        }

        public bool buttonBPressed()
        {
            return true;
        }

        /// <summary>
        /// Enum arithmetic: steps back one member unless already at firstGame. The frame is rebuilt
        /// from the tile rectangle either way, so a press at the left end just redraws it in place.
        /// </summary>
        public void pointerMoveLeft()
        {          
            if (pointerNumerator > firstGame) pointerNumerator = pointerNumerator - 1;
            otherGamesPointerPos = previewTexturePosition[(int)pointerNumerator];
            otherGamesPointerPos.X = otherGamesPointerPos.X - 3;
            otherGamesPointerPos.Y = otherGamesPointerPos.Y - 3;
            otherGamesPointerPos.Width = otherGamesPointerPos.Width + 6;
            otherGamesPointerPos.Height = otherGamesPointerPos.Height + 6;
        }

        public void pointerMoveRight()
        {
            // At the last member (value 7) the test is 8 <= 7, false, so the pointer stays on the
            // last tile.
            if (pointerNumerator + 1 <= lastGame) pointerNumerator = pointerNumerator + 1;
            otherGamesPointerPos = previewTexturePosition[(int)pointerNumerator];
            otherGamesPointerPos.X = otherGamesPointerPos.X - 3;
            otherGamesPointerPos.Y = otherGamesPointerPos.Y - 3;
            otherGamesPointerPos.Width = otherGamesPointerPos.Width + 6;
            otherGamesPointerPos.Height = otherGamesPointerPos.Height + 6;
        }

        /// <summary>
        /// Opens and closes its own batch, so call it outside any open Begin/End on the same
        /// SpriteBatch; text is written after End. In Deferred mode sprites draw in call order:
        /// background, then tiles, then the frame on top.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            spriteBatch.Draw(background, Vector2.Zero, Color.White);
            // One tile per loaded texture; previewTexturePosition holds the same count, as both
            // follow the enum.
            for (int i = 0; i < gameBoxTextures.Count; i++)
            {
                spriteBatch.Draw(gameBoxTextures[i], previewTexturePosition[i], Color.White);
            }
            spriteBatch.Draw(otherGamesPointer, otherGamesPointerPos, Color.White);
            spriteBatch.End();
            textWriter.setColor(textColor);
            textWriter.WriteMenuText(400, 100, 1.25f, "Games by Rennelin - www.Rennelin.example", spriteBatch);
            // Picks the description of the selected entry: title at y = 310 with scale 1.5, then
            // body lines from y = 360 in 30-pixel steps at scale 1.1.
            switch (pointerNumerator)
            {
                case OtherGamesNumerator.A_LOT_OF_BALLS:
                    textWriter.setColor(nameColor);
                    textWriter.WriteMenuText(400, 310, 1.5f, "A lot of balls", spriteBatch);
                    textWriter.setColor(textColor);
                    textWriter.WriteMenuText(400, 360, 1.1f, "Do you feel lucky? Try your luck and beat your friends. ", spriteBatch);
                    textWriter.WriteMenuText(400, 390, 1.1f, "Up to four players can fill out tickets and then feel ", spriteBatch);
                    textWriter.WriteMenuText(400, 420, 1.1f, "the electrifying suspense of the drawing.", spriteBatch);                    
                    break;
                case OtherGamesNumerator.ARE_YOU_FAST_ENOUGH:
                    textWriter.setColor(nameColor);
                    textWriter.WriteMenuText(400, 310, 1.5f, "Are you fast enough?", spriteBatch);
                    textWriter.setColor(textColor);
                    textWriter.WriteMenuText(400, 360, 1.1f, "'Are you fast enough?' will challenge your reactions.", spriteBatch);
                    textWriter.WriteMenuText(400, 390, 1.1f, "Build one line after another to reach the specified height.", spriteBatch);                    
                    break;
                case OtherGamesNumerator.ASPHALT_JUNGLE:
                    textWriter.setColor(nameColor);
                    textWriter.WriteMenuText(410, 310, 1.5f, "Asphalt Jungle", spriteBatch);
                    textWriter.setColor(textColor);
                    textWriter.WriteMenuText(400, 360, 1.1f, "In Asphalt Jungle you have to build a solid road for a car ", spriteBatch);
                    textWriter.WriteMenuText(400, 390, 1.1f, "by rotating existing road fields. Your goal is to let ", spriteBatch);
                    textWriter.WriteMenuText(400, 420, 1.1f, "the car drive along the road as long as possible.", spriteBatch);
                    textWriter.WriteMenuText(400, 450, 1.1f, "Play thousands of random levels and master all difficulty", spriteBatch);
                    textWriter.WriteMenuText(400, 480, 1.1f, "levels from easy to impossible", spriteBatch);                    
                    break;
                case OtherGamesNumerator.ASTRO_TAXI:
                    textWriter.setColor(nameColor);
                    textWriter.WriteMenuText(410, 310, 1.5f, "Astro Taxi", spriteBatch);
                    textWriter.setColor(textColor);
                    textWriter.WriteMenuText(400, 360, 1.1f, "Astro Taxi is a 2D flying game. You have been engaged as", spriteBatch);
                    textWriter.WriteMenuText(400, 390, 1.1f, "the first pilot of the brand-new and experimental Astro Taxi (YEAH!).", spriteBatch);
                    textWriter.WriteMenuText(400, 420, 1.1f, "Bring all your passengers to their destinations and prove that", spriteBatch);
                    textWriter.WriteMenuText(400, 450, 1.1f, "travelling with an Astro Taxi is the fastest and most secure", spriteBatch);
                    textWriter.WriteMenuText(400, 480, 1.1f, "possibility to travel.", spriteBatch);                    
                    break;
                case OtherGamesNumerator.ASTRO_TAXI2:
                    textWriter.setColor(nameColor);
                    textWriter.WriteMenuText(410, 310, 1.5f, "Astro Taxi 2", spriteBatch);
                    textWriter.setColor(textColor);
                    textWriter.WriteMenuText(400, 360, 1.1f, "Astro Taxi 2 introduces the feature you could not even imagine", spriteBatch);
                    textWriter.WriteMenuText(400, 390, 1.1f, "in your wildest dreams: Multiplayer!!! Play the new duel mode", spriteBatch);
                    textWriter.WriteMenuText(400, 420, 1.1f, "and beat your friends or play the party mode with up to", spriteBatch);
                    textWriter.WriteMenuText(400, 450, 1.1f, "8 Players and be the king of your Astro Taxi party.", spriteBatch);                    
                    break;
                case OtherGamesNumerator.AVATAR_CALENDAR:
                    textWriter.setColor(nameColor);
                    textWriter.WriteMenuText(420, 310, 1.5f, "Avatar Calendar", spriteBatch);
                    textWriter.setColor(textColor);
                    textWriter.WriteMenuText(400, 360, 1.1f, "Do you always forget your friends birthday?", spriteBatch);
                    textWriter.WriteMenuText(400, 390, 1.1f, "Or did you ever miss an appointment?", spriteBatch);
                    textWriter.WriteMenuText(400, 420, 1.1f, "Now you can organize all your dates on your Xbox", spriteBatch);
                    textWriter.WriteMenuText(400, 450, 1.1f, "with Avatar Calendar", spriteBatch);                    
                    break;
                case OtherGamesNumerator.STRATEGY_SOCCER:
                    textWriter.setColor(nameColor);
                    textWriter.WriteMenuText(420, 310, 1.5f, "Strategy Soccer", spriteBatch);
                    textWriter.setColor(textColor);
                    textWriter.WriteMenuText(400, 360, 1.1f, "Defeat your friends in a soccer game like you have ", spriteBatch);
                    textWriter.WriteMenuText(400, 390, 1.1f, "never done before ... TURN-BASED!!!", spriteBatch);
                    textWriter.WriteMenuText(400, 420, 1.1f, "Select your favorite nation from MORE THAN 36 Teams ", spriteBatch);
                    textWriter.WriteMenuText(400, 450, 1.1f, "from all over the World (37 Teams to be precise ;)", spriteBatch);                    
                    break;
                case OtherGamesNumerator.XMAS_TAXI:
                    textWriter.setColor(nameColor);
                    textWriter.WriteMenuText(410, 310, 1.5f, "XMAS Taxi", spriteBatch);
                    textWriter.setColor(textColor);
                    textWriter.WriteMenuText(400, 360, 1.1f, "XMAS Taxi is the sequel to Astro Taxi.", spriteBatch);
                    textWriter.WriteMenuText(400, 390, 1.1f, "XMAS Taxi brings you 24 new christmas themed levels, ", spriteBatch);
                    textWriter.WriteMenuText(400, 420, 1.1f, "a wicked XMAS cap and the challenge to bring your customers", spriteBatch);
                    textWriter.WriteMenuText(400, 450, 1.1f, "right on time to their XMAS party", spriteBatch);
                    break;
            }
            showBackToMainMenuButton(spriteBatch);
        }

        /// <summary>
        /// Draws a one-character glyph at (520, 505) through the WriteMenuText overload with a
        /// trailing integer argument, then the label at (625, 505), both in white.
        /// </summary>
        public void showBackToMainMenuButton(SpriteBatch spriteBatch)
        {
            textWriter.setColor(Color.White);
            textWriter.WriteMenuText(520, 505, 0.4f, ")", spriteBatch, 1);
            textWriter.WriteMenuText(625, 505, 1f, "Back To Main Menu", spriteBatch);
        }
    }
}
