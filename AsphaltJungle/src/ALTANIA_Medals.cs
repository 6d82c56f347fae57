/*
 * Tracks eight achievement medals: whether each is earned, a timed popup when one is earned, and a
 * full-screen menu that lists them with the total playing time. Initialize loads textures, font
 * and sound, then fills medal_List and medalMenuPos in the same order, so index i in either list
 * is medal number i+1. Saved status comes in through loadMedal. testForNewMedals checks one
 * level's results and calls newMedalEarned, which marks the medal, starts the popup timer and
 * raises the flag that gotANewMedalInTheLastGame reads. Update hides the popup after
 * medalShowTime, and Draw renders the popup and, when enabled, the menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    /// <summary>
    /// Every method after Initialize indexes medal_List directly, so Initialize must run before any
    /// of them.
    /// </summary>
    public class ALTANIA_Medals
    {
        private Game myGame = null;
        private ALTANIA_XNA_TTF textWriter = null;
        private SoundFx soundFx = null;

        private Vector2 medalPos = Vector2.Zero;
        private Vector2 medalInMedalPopupPos = Vector2.Zero;
        private Texture2D background = null;
        private Texture2D dummyMedal = null;
        private Texture2D medalPopup = null;
        private List<Vector2> medalMenuPos = null;

        /// <summary>
        /// Index of the medal whose popup is showing, or -1 when none is; Update and Draw both test
        /// it with &gt;= 0.
        /// </summary>
        private int medalEarnedNr = -1;
        /// <summary>
        /// TotalGameTime in milliseconds when the last medal was earned; Update adds medalShowTime
        /// to it to find when the popup ends.
        /// </summary>
        private double medalEarnedTime = 0;
        private double medalShowTime = 3500;//how long to display popup window - in milliseconds
        private bool showMedalMenu = false;

        /// <summary>
        /// Set by newMedalEarned and cleared by the first gotANewMedalInTheLastGame call that sees
        /// it.
        /// </summary>
        private bool earnedANewMedal = false;
        /// <summary>
        /// Seconds of total play shown in the menu; both setAbsolutePlayTime and each
        /// testForNewMedals call write it.
        /// </summary>
        private int absolutePlayTimeSeconds = 0;

        /// <summary>
        /// Medal is a struct, so the list holds copies: changing an entry means reading it out,
        /// changing the copy and storing it back.
        /// </summary>
        private List<Medal> medal_List = null;

        #region Initialize

        public void Initialize(Game g)
        {
            myGame = g;

            medal_List = new List<Medal>();

            background = myGame.Content.Load<Texture2D>("graphics/menu/medals/background_medals");
            dummyMedal = myGame.Content.Load<Texture2D>("graphics/menu/medals/dummyMedal");
            medalPopup = myGame.Content.Load<Texture2D>("graphics/menu/medals/medal_popup");

            medalMenuPos = new List<Vector2>();

            //medal popup animation
            medalPos.X = 200;
            // Top-left of the popup window. The medal icon sits 5 px inside it, and the caption
            // starts 220 px right and 30 px down, at (420, 95).
            medalPos.Y = 65;
            medalInMedalPopupPos.X = 205;
            medalInMedalPopupPos.Y = 70;

            textWriter = new ALTANIA_XNA_TTF(myGame);
            textWriter.addFont("MenuFont");

            soundFx = new SoundFx();
            soundFx.Initialize(myGame);
            soundFx.addSoundEffect("Audio/badgeEarned");

            // Runs last because it needs myGame for loading and needs both lists created above.
            initMedals();
        }

        public void setAbsolutePlayTime(int t)
        {
            // Only updates the time the menu shows; no medal is checked here, so the play-time
            // medal waits for the next testForNewMedals call.
            absolutePlayTimeSeconds = t;
        }

        #endregion


        /*
           medal nr. 1 - Make your first step - Finish Level 1

           medal nr. 2 - The journey continues - Reach level 5

           medal nr. 3 - Unstoppable - Reach Level 15

           medal nr. 4 - Bonus Hunter - Collect 3 positive boni - collect 3 bonus fields in one level

           medal nr. 5 - Bad Day - Collect 3 negative boni - collect 3 negative fields in one level

           medal nr. 6 - Survivor - Survive a level for more than 5 minutes

           medal nr. 7 - Highscore Hero - Score more than 100.000 points

           medal nr. 8 - Asphaltaholic - Play more than 2 hours
        */
        #region medal arrangement section

        public void initMedals() //caution, id's must be paired with right medal popup in Campaign.cs
        {
            // One struct variable is reused for all eight medals. Since List.Add stores a copy,
            // each entry keeps the values set just before its Add, and every field is reassigned
            // before the next Add.
            Medal m = new Medal();
            
            m.setName("Make your first step");
            m.setDescription(" - Finish Level 1");
            m.setDescriptionPos(340);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/menu/medals/medal_1"));
            medal_List.Add(m);
            // Menu slots run down one column in 58 px steps, from y 70 to y 476. The text for each
            // row is drawn at the x from setDescriptionPos, 25 px below the slot's y.
            medalMenuPos.Add(new Vector2(100, 70));

            m.setName("The journey continues");
            m.setDescription(" - Reach Level 5");
            m.setDescriptionPos(350);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/menu/medals/medal_2"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 128));

            m.setName("Unstoppable");
            m.setDescription(" - Reach Level 15");
            m.setDescriptionPos(313);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/menu/medals/medal_3"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 186));

            m.setName("Bonus Hunter");
            m.setDescription(" - Collect 3 bonus fields in a single level");
            m.setDescriptionPos(428);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/menu/medals/medal_4"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 244));

            m.setName("Bad Day");
            m.setDescription(" - Collect 3 negative fields in a single level");
            m.setDescriptionPos(414);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/menu/medals/medal_5"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 302));            

            m.setName("Survivor");
            m.setDescription(" - Survive a level for more than 5 minutes");
            m.setDescriptionPos(410);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/menu/medals/medal_6"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 360));            

            m.setName("Highscore Hero");
            m.setDescription(" - Score more than 100000 points");
            m.setDescriptionPos(407);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/menu/medals/medal_7"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 418));            

            m.setName("Asphaltaholic");
            m.setDescription(" - Play more than 2 Hours (playing time)");
            m.setDescriptionPos(435);
            m.setEarned(false);
            m.setTexture(myGame.Content.Load<Texture2D>("graphics/menu/medals/medal_8"));
            medal_List.Add(m);
            medalMenuPos.Add(new Vector2(100, 476));
        }

        //Load earned/not earned status from ALTANIA_Profile
        public void loadMedal(int nr, bool b)
        {                        
            // Read-modify-write is needed because the indexer returns a copy; calling setEarned on
            // medal_List[nr] directly would change only that copy. nr must lie in 0–7, or the
            // indexer throws.
            Medal m = medal_List[nr];
            m.setEarned(b);
            medal_List[nr] = m;            
        }

        public bool hasEarned(int medalNr)
        {
            // Numbers past the last medal report not earned instead of throwing.
            if (medalNr >= medal_List.Count)
                return false;

            if (medal_List[medalNr].earned)
                return true;
            else
                return false;
        }

        public bool gotANewMedalInTheLastGame()
        {
            // Reading the flag clears it, so a second call returns false until another medal is
            // earned.
            if (earnedANewMedal)
            {
                earnedANewMedal = false;
                return true;
            }
            else
                return false;
        }
        #endregion


        public void setShowMedalMenu(bool b)
        {
            showMedalMenu = b;
        }

        /// <summary>
        /// Marks medal nr as earned and makes it the popup medal. If several medals are earned in
        /// one testForNewMedals call, each one plays the sound, but only the last one's popup
        /// shows, and the timer restarts from that call.
        /// </summary>
        public void newMedalEarned(int nr, GameTime gameTime)
        {
            medalEarnedTime = gameTime.TotalGameTime.TotalMilliseconds;

            medalEarnedNr = nr;
            Medal m = medal_List[nr];
            m.setEarned(true);
            medal_List[nr] = m;
            earnedANewMedal = true;

            soundFx.playSound("Audio/badgeEarned");
        }

        /// <summary>
        /// Checks each unearned medal against one level's results; earned medals are skipped, so
        /// none is awarded twice. Thresholds: levelNr above 1, at least 5, at least 15; 3 or more
        /// positive or negative fields; levelTime at least 300000; score strictly above 100000;
        /// play time strictly above 7200 seconds, so exactly 2 hours does not count.
        /// </summary>
        public void testForNewMedals(int scoreIncludingDifficultyMultiplier, int levelNr, int difficulty, int nrOfPositiveBoni, int nrOfnegativeBoni, double levelTime, GameTime gameTime, int absolutePlayTime)
        {
            absolutePlayTimeSeconds = absolutePlayTime;
            //medal nr. 1 - Make your first step

            if (levelNr > 1)
            {
                // A level number above 1 counts as having finished level 1. The level 5 check is
                // nested inside this block, which any levelNr of 5 or more already satisfies.
                if (!medal_List[0].earned)
                {
                    newMedalEarned(0, gameTime);
                }

                /*           medal nr. 2 - The journey continues - Reach level 5           */
                if (medal_List[1].earned == false && levelNr >= 5)
                {
                    newMedalEarned(1, gameTime);
                }
            }

            /*           medal nr. 3 - Unstoppable - Reach Level 15           */
            if (levelNr >= 15 && medal_List[2].earned == false)
            {
                newMedalEarned(2, gameTime);
            }

            /*           medal nr. 4 - Bonus Hunter - Collect 3 positive boni - collect 3 bonus fields            */
            if (medal_List[3].earned == false && nrOfPositiveBoni >= 3)
            {
                newMedalEarned(3, gameTime);
            }

            /*           medal nr. 5 - Bad Day - Collect 3 negative boni   */
            if (medal_List[4].earned == false && nrOfnegativeBoni >= 3)
            {
                newMedalEarned(4, gameTime);
            }

             /*           medal nr. 6 - Survivor - Survive a level for more than 5 minutes           */
            if (medal_List[5].earned == false && levelTime >= 300000)
            {
                // 300000 matches the five minutes of the description when levelTime counts
                // milliseconds.
                newMedalEarned(5, gameTime);
            }

            /*           medal nr. 7 - Highscore Hero - Score more than 100.000 points
             * I want the difficulty multiplier to count here! For example on difficulty 2 you HAVE to score extra 
             * points because you HAVE to play faster! and its much harder to get boni fields!
            */
            if (medal_List[6].earned == false && scoreIncludingDifficultyMultiplier > 100000)
            {
                newMedalEarned(6, gameTime);
            }

            /*           medal nr. 8 - Asphaltaholic - Play more than 2 Hours           */
            if (medal_List[7].earned == false && absolutePlayTime > 7200)
            {
                // 7200 seconds is 2 hours; the parameter is the same value just stored in
                // absolutePlayTimeSeconds.
                newMedalEarned(7, gameTime);
            }

        }

        public void Update(GameTime gameTime)
        {
            if (medalEarnedNr >= 0)
            {
                // Example: a medal earned at 10000 ms is cleared on the first Update whose total
                // time passes 13500 ms.
                if (medalEarnedTime + medalShowTime < gameTime.TotalGameTime.TotalMilliseconds)
                {
                    medalEarnedNr = -1;
                }
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            if (medalEarnedNr >= 0)
            {
                // The popup gets its own Begin/End pair. The caption is written only after End,
                // with the same spriteBatch passed in.
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                spriteBatch.Draw(medalPopup, medalPos, Color.White);
                // The earned medal's icon is drawn after the frame; Deferred mode keeps call
                // order, so the icon lands on top of the frame.
                spriteBatch.Draw(medal_List[medalEarnedNr].texture, medalInMedalPopupPos, Color.White);

                spriteBatch.End();

                textWriter.setColor(Color.Black);
                textWriter.WriteMenuText((int)medalPos.X + 220, (int)medalPos.Y + 30, 0.3f, "Badge earned - " + medal_List[medalEarnedNr].name, spriteBatch);
            }

            // Checked independently of the popup, so both can be drawn in one frame, with the menu
            // drawn after the popup.
            if (showMedalMenu)
            {
                spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);

                spriteBatch.Draw(background, Vector2.Zero, Color.White);

                for (int i = 0; i < medal_List.Count; i++)
                {
                    // Unearned medals show the shared dummy texture in the same slot, so the
                    // layout stays fixed.
                    if (medal_List[i].earned == true)
                    {
                        spriteBatch.Draw(medal_List[i].texture, medalMenuPos[i], Color.White);
                    }
                    else
                    {
                        spriteBatch.Draw(dummyMedal, medalMenuPos[i], Color.White);
                    }                        
                }

                spriteBatch.End();

                textWriter.setColor(Color.White);
                // Name and description are joined into one line; each description begins with " -
                // ", which separates it from the name.
                for (int i = 0; i < medal_List.Count; i++)
                {
                    textWriter.WriteMenuText(medal_List[i].medalDescriptionPos, (int)medalMenuPos[i].Y + 25, 0.4f, medal_List[i].name + medal_List[i].description, spriteBatch);
                }

                // Splits the seconds into hours, minutes and seconds. For example, 45 gives 0
                // hours, 0 minutes, 45 seconds, and 125 gives 0 hours, 2 minutes, 5 seconds.
                if (absolutePlayTimeSeconds < 60)
                    textWriter.WriteMenuText(370, 525, 0.3f, "Total playing time = 0 hours, 0 minutes, " + absolutePlayTimeSeconds + " seconds", spriteBatch);
                else if (absolutePlayTimeSeconds < 3600)
                {
                    int minutes = absolutePlayTimeSeconds / 60;
                    int seconds = absolutePlayTimeSeconds - (minutes * 60);
                    string text = "Total playing time = 0 hours, " + minutes + " minutes, " + seconds + " seconds";
                    textWriter.WriteMenuText(370, 525, 0.3f, text, spriteBatch);

                }
                else
                {
                    // Example: 3725 s gives hours 1, minutes (3725 - 3600) / 60 = 2, and seconds
                    // 3725 - (120 + 3600) = 5.
                    int hours = absolutePlayTimeSeconds / 3600;
                    int minutes = (absolutePlayTimeSeconds - (hours * 3600)) / 60;
                    int seconds = absolutePlayTimeSeconds - (minutes * 60 + hours * 3600);
                    string text = "Total playing time = " + hours + " hours, " + minutes + " minutes, " + seconds + " seconds";
                    textWriter.WriteMenuText(370, 525, 0.3f, text, spriteBatch);
                }
            }
        }

        #region struct definition
        /// <summary>
        /// A value type: copies are independent, so the set methods change only the instance they
        /// are called on. That is why callers store the result back into the list.
        /// </summary>
        public struct Medal
        {
            public string name;
            public string description;
            public bool earned;
            public Texture2D texture;
            /// <summary>
            /// X coordinate in pixels where the menu starts this medal's name and description line.
            /// </summary>
            public int medalDescriptionPos;

            public void setName(string n)
            {
                name = n;
            }

            public void setEarned(bool b)
            {
                earned = b;
            }

            public void setTexture(Texture2D t)
            {
                texture = t;
            }

            public void setDescription(string d)
            {
                description = d;
            }

            public void setDescriptionPos(int x)
            {
                medalDescriptionPos = x;
            }
        }
        #endregion
    }
}
