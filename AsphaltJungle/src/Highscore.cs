/*
 * Keeps a descending top-ten score table, draws it over a grass background and stores it as XML
 * through an ALTANIA_StorageDevice. Initialize fills the table with ten default rows and queues a
 * load. loadHighscores and saveHighscores only raise request flags, and Update performs a pending
 * save and then a pending load once the device's last async result is complete and the device is
 * connected. A finished game goes through testAndMaybeAddNewHighscore, which inserts, re-sorts,
 * trims to ten and queues a save, and Draw highlights the row matching that last result.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using GalteNix.Storage;
using GalteNix;

using Microsoft.Xna.Framework.Graphics;

namespace Asphalt_Jungle
{
    public class Highscore
    {
        //Support Classes
        private static string containerName = "Asphalt Jungle 2 Highscores";
        private static string highscoreFilename = "AsphaltJungle2Highscores.sav";

        /// <summary>
        /// One table row. Because it is a struct, adding it to a list stores a copy, so the shared
        /// scratch row hd can be reused without changing earlier rows.
        /// </summary>
        public struct HighscoreData
        {
            public string name;
            public int score;
            public int nrOfLevels;
            public int startingLevel;

            public void setScore(int nr)
            {
                score = nr;
            }
        }

        /// <summary>
        /// Wrapper that XmlSerializer writes as the root, so the file holds the row list inside a
        /// HighscoreList element.
        /// </summary>
        public struct HighscoreList
        {
            public List<HighscoreData> list;
        }
        
        private Vector2 backgroundTexturePosition = Vector2.Zero;
        private ALTANIA_XNA_TTF textWriter;
        private Game myGame;
        private bool showANewHighscore; //to mark the last inserted higscore item with a color
        private HighscoreData lastRunScore;

        private PlayerIndex controllingPlayer;
        private bool HighscoreSaveRequested;
        private bool HighscoreLoadRequested;
        private IAsyncResult result;
        private bool showLatestResult;

        private List<HighscoreData> highscoreList;
        private HighscoreList hsListStruct;
        /// <summary>
        /// Scratch row reused by the add paths, by the default fill and as the swap temporary in
        /// bubbleSortHighscores.
        /// </summary>
        private HighscoreData hd;

        private bool HighscoreLoadRequestedCatched;
        private bool HighScoreSaveRequestedCatched;
        private Texture2D backgroundTexture;
        private bool initialized;
        private bool savingDisabled;

        private ALTANIA_StorageDevice device;

        /// <summary>
        /// Runs once, and later calls return at once. The default rows are in place before
        /// loadHighscores queues a read, so the table has ten rows to show while the load waits for
        /// the device.
        /// </summary>
        public void Initialize(Game g)
        {
            if (initialized)
                return;

            initialized = true;
            myGame = g;
            backgroundTexture = myGame.Content.Load<Texture2D>("graphics/background_grass");

            hd = new HighscoreData();
            hd.name = "NIXLOS";
            
            textWriter = new ALTANIA_XNA_TTF(myGame);
            textWriter.addFont("Font1");

            lastRunScore = new HighscoreData();

            highscoreList = new List<HighscoreData>();

            hsListStruct = new HighscoreList();
            hsListStruct.list = new List<HighscoreData>();

            // These 32 placeholder rows are replaced by DoSaveGame and DoLoadGame before the
            // wrapper is serialized or read.
            for (int i = 0; i < 32; i++)
            {
                hsListStruct.list.Add(new HighscoreData());
            }

            initallyFillHighscoreList();
            loadHighscores(highscoreFilename);
        }

        public bool getSavingDisabledBool()
        {
            return savingDisabled;
        }

        public void setSavingDisabledBool(bool b)
        {
            savingDisabled = b;
        }

        public void setControllingPlayer(PlayerIndex cp)
        {
            controllingPlayer = cp;
        }

        /// <summary>
        /// Compares against the last row, which after sorting holds the lowest score. A tie does
        /// not qualify: with 750 last, 750 gives false and 751 gives true. An empty table is
        /// refilled with defaults and reports false.
        /// </summary>
        public bool testHighscore(int score)
        {
            if (highscoreList.Count == 0)
            {
                initallyFillHighscoreList();
                return false;
            }

            if (score > highscoreList[highscoreList.Count - 1].score)
            {
                return true;
            }

            return false;
        }

        public void setStorageDevice(ALTANIA_StorageDevice d)
        {
            device = d;
        }

        /// <summary>
        /// Names longer than 16 characters are cut to their first 16. The result is kept in
        /// lastRunScore whether or not it qualifies, for the highlight and the result line in Draw.
        /// </summary>
        public bool testAndMaybeAddNewHighscore(string name, int score, int nrOfLevels, int startingLevel)
        {
            if (name.Length > 16)
                name = name.Remove(16, name.Length - 16);

            lastRunScore.name = name;
            lastRunScore.score = score;
            lastRunScore.nrOfLevels = nrOfLevels;
            lastRunScore.startingLevel = startingLevel;

            // An empty table takes the score directly; this path neither sorts nor queues a save.
            if (highscoreList.Count == 0)
            {
                hd.name = name;
                hd.score = score;
                hd.nrOfLevels = nrOfLevels;
                hd.startingLevel = startingLevel;
                highscoreList.Add(hd);
                return true;
            }

            // A score that beats the lowest row is appended, the table is sorted descending, and
            // the last row is dropped if there are now 11, so the old lowest row is the one
            // removed. The save is only queued here; Update writes it later.
            if (highscoreList[highscoreList.Count - 1].score < score)
            {
                hd.name = name;
                hd.score = score;
                hd.nrOfLevels = nrOfLevels;
                hd.startingLevel = startingLevel;
                highscoreList.Add(hd);
                bubbleSortHighscores();
                
                if (highscoreList.Count > 10)
                    highscoreList.RemoveAt(highscoreList.Count-1);

                saveHighscores(highscoreFilename);
                showANewHighscore = true;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Repeats passes of adjacent swaps until a pass makes none, ordering rows by score from
        /// high to low. Equal scores are never swapped, so among ties the earlier row stays first.
        /// </summary>
        public void bubbleSortHighscores()
        {
            bool gotSorted;
            do
            {
                gotSorted = true;
                for (int i = 0; i < highscoreList.Count - 1; i++)
                {
                    if (highscoreList[i].score < highscoreList[i + 1].score)
                    {
                        hd = highscoreList[i];
                        highscoreList[i] = highscoreList[i + 1];
                        highscoreList[i + 1] = hd;
                        gotSorted = false;
                    }
                }
            } while (gotSorted == false);
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Begin(SpriteSortMode.Texture, BlendState.AlphaBlend);
            spriteBatch.Draw(backgroundTexture, backgroundTexturePosition, Color.White);
            spriteBatch.End();

            int highscoreIndexNr = -1; //this will save the position, which should be marked with a color

            if (showANewHighscore)
            {
                // Only the first row equal to lastRunScore in all four fields is marked; if none
                // matches, highscoreIndexNr stays -1 and no row turns yellow.
                for (int i = 0; i < highscoreList.Count; i++)
                {
                    //if the last saved score in the highscore is the same as what is shown in the results screen, then index the field!
                    if (lastRunScore.name == highscoreList[i].name &&
                        lastRunScore.score == highscoreList[i].score &&
                        lastRunScore.nrOfLevels == highscoreList[i].nrOfLevels &&
                        lastRunScore.startingLevel == highscoreList[i].startingLevel)
                    {
                        highscoreIndexNr = i;
                        break;
                    }
                }
            }

            textWriter.setColor(Color.White);
            textWriter.WriteMenuText(180, 85, 1.2f, " NAME: ", spriteBatch);
            textWriter.WriteMenuText(360,85, 1.2f, " SCORE ", spriteBatch);
            textWriter.WriteMenuText(500,85, 1.2f, " NR. OF LEVELS ", spriteBatch);
            textWriter.WriteMenuText(665,85, 1.2f, " DIFFICULTY", spriteBatch);
			
            // Rows are 35 pixels apart starting at y = 135, so row 0 is drawn at 135 and row 9 at
            // 450.
            for(int i = 0; i < highscoreList.Count; i++)
            {
                textWriter.setColor(Color.White);
				// {00} is format item 0, so i = 2 gives "3. ".
				String descr = String.Format("{00}. ", i+1);
                // Pads the name on the right to at least 15 characters; longer names are kept
                // whole.
                String name = (string.Format("{0,-15}", highscoreList[i].name));

                if (i == highscoreIndexNr)
                    textWriter.setColor(Color.Yellow);

                textWriter.WriteMenuText(80, (35*i)+135, 1.2f, descr, spriteBatch);
                textWriter.WriteMenuText(200, (35 * i) + 135, 1.2f, name, spriteBatch);
                textWriter.WriteMenuText(360, (35 * i) + 135, 1.2f, highscoreList[i].score.ToString(), spriteBatch);
                textWriter.WriteMenuText(500, (35 * i) + 135, 1.2f, highscoreList[i].nrOfLevels.ToString(), spriteBatch);

                // startingLevel values 0 to 3 are shown with the names of
                // DifficultyLevels.DIFFICULTY in its declared order; any other value leaves the
                // column blank.
                switch(highscoreList[i].startingLevel)
                {
                    case 0:
                        textWriter.WriteMenuText(670, (35 * i) + 135, 1.2f, "EASY", spriteBatch);
                        break;

                    case 1:
                        textWriter.WriteMenuText(670, (35 * i) + 135, 1.2f, "NORMAL", spriteBatch);
                        break;

                    case 2:
                        textWriter.WriteMenuText(670, (35 * i) + 135, 1.2f, "HARD", spriteBatch);
                        break;

                    case 3:
                        textWriter.WriteMenuText(670, (35 * i) + 135, 1.2f, "IMPOSSIBLE", spriteBatch);
                        break;
                }
            }

            // The latest-result line appears only when it has been requested and saving is
            // enabled.
            if (showLatestResult && !savingDisabled)
            {
                textWriter.setColor(Color.Yellow);
                textWriter.WriteMenuText(410, 500, 1.2f, "-------------------------------------------------------------------------------------------------", spriteBatch);
                textWriter.WriteMenuText(200, 520, 1.2f, "Your Result: ", spriteBatch);
                textWriter.WriteMenuText(360, 520, 1.2f, lastRunScore.score.ToString(), spriteBatch);
                textWriter.WriteMenuText(520, 520, 1.2f, lastRunScore.nrOfLevels.ToString(), spriteBatch);
            }
        }

        public void setShowLatestResult(bool input)
        {
            showLatestResult = input;
        }

        /// <summary>
        /// Default rows used at startup, when the table is empty and when no saved file exists; the
        /// scores already run from high to low.
        /// </summary>
        string[] initNames = {"Strategy Soccer", "Astro Taxi    ", "XMAS Taxi     ", "FifaKane      ",
                                    "Asphalt Jungle", "Astro Taxi 2   ", "XMAS Taxi     ", "FifaKane      ", 
                                    "Asphalt Jungle", "Astro Taxi    "};
		int[] initScores = {25000, 20000, 10000, 7500, 5000, 4000, 3000, 1500, 750, 0};
		
        private void initallyFillHighscoreList()
        {
			highscoreList.Clear();
			
			for (int i = 0; i < 10; i++)
			{ 
                hd.name = initNames[i];
                hd.nrOfLevels = 0;
                hd.score = initScores[i];
                hd.startingLevel = 0;
				highscoreList.Add(hd);
			}
			
			bubbleSortHighscores();
        }

        public void loadHighscores()
        {
            loadHighscores(highscoreFilename);
        }

        //loadHighscores requests data, stores it temporarily in hsListStruct, then copies everything to highscoreList
        public void loadHighscores(string filename)
        {
            // Only raises the flag, and the read happens in a later Update once the device is
            // ready. Repeated calls while a load is pending collapse into one.
            if (!HighscoreLoadRequested)
            {
                HighscoreLoadRequested = true;
            }
        }

        /// <summary>
        /// With no save pending this queues one. With one pending it sets the catched flag instead,
        /// and Update calls this again each frame until the pending save has run, at which point a
        /// second save is queued, so changes made while a save waits are still written.
        /// </summary>
        private void saveHighscores(string filename)
        {
            if (!HighscoreSaveRequested)
            {
                HighscoreSaveRequested = true;
                HighScoreSaveRequestedCatched = false;
            }
            else
            {
                HighScoreSaveRequestedCatched = true;
            }
        }

        /// <summary>
        /// Saves and then loads through the device when it is present and connected, so the load
        /// reads back the file the save just wrote.
        /// </summary>
        void GetDevice(IAsyncResult result)
        {
            if (device.device != null)
                if (device.device.IsConnected)
                {
                    if (device.device != null)
                        if (device.device.IsConnected)
                        {
                            DoSaveGame(device);
                            DoLoadGame(device);
                        }
                }
        }

        /// <summary>
        /// Replaces highscoreList with the deserialized list, so the table then holds however many
        /// rows the file has. Any error is rethrown for Update to handle, and the stream is closed
        /// in every case.
        /// </summary>
        void DoLoadGame(ALTANIA_StorageDevice device)
        {
            Stream stream = null;

            try
            {
                stream = device.OpenStreamRead(containerName, highscoreFilename);
                XmlSerializer serializer = new XmlSerializer(typeof(HighscoreList));
                hsListStruct = (HighscoreList)serializer.Deserialize(stream);

                highscoreList = hsListStruct.list;
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                device.CloseStream(stream);
            }
        }

        /// <summary>
        /// setStorageDevice must have been called before this runs with saving enabled, because
        /// Initialize queues a load and the request branches read device. With saving disabled,
        /// pending requests just wait.
        /// </summary>
        public void Update()
        {
            if (savingDisabled)
                return;

            if (HighscoreLoadRequestedCatched)
            {
                HighscoreLoadRequestedCatched = false;
                loadHighscores(highscoreFilename);
            }

            if (HighScoreSaveRequestedCatched)
            {
                saveHighscores(highscoreFilename);
            }

            if (HighscoreSaveRequested) //We want to save something
            {
                if (device.result.IsCompleted) //last result has been completed
                {
                    if (device.device != null) //device is available
                    {
                        if (device.device.IsConnected)
                        {
                            try
                            {
                                // The flag is cleared before writing so that a throw in DoSaveGame
                                // can set it back, which retries the save on the next Update.
                                HighscoreSaveRequested = false;
                                DoSaveGame(device);
                            }
                            catch
                            {
                                HighscoreSaveRequested = true;
                            }
                        }
                    }
                }
            }

            if (HighscoreLoadRequested) //We want to load something
            {
                if (device.result.IsCompleted) //last result has been completed
                {
                    if (device.device != null) //device is available
                    {
                        if (device.device.IsConnected)
                        {
                            try
                            {
                                HighscoreLoadRequested = false;
                                DoLoadGame(device);
                            }
                            catch (FileNotFoundException)
                            {
                                // A missing file means no table has been saved yet: the defaults
                                // are restored and queued for writing, and the load is not
                                // retried.
                                initallyFillHighscoreList();
                                saveHighscores(highscoreFilename);
                            }
                            catch (Exception)
                            {
                                HighscoreLoadRequested = true; //if exception occured, retry on next update
                            }
                        }
                    }
                }
            }
        }

        void DoSaveGame(ALTANIA_StorageDevice device)
        {
           Stream stream = null;

           try
           {
                stream = device.OpenStreamWrite(containerName, highscoreFilename);

                // The wrapper is pointed at the live table, so the current highscoreList is what
                // gets written.
                hsListStruct.list = highscoreList;

                XmlSerializer serializer = new XmlSerializer(typeof(HighscoreList));
                serializer.Serialize(stream, hsListStruct);
           }
           catch (Exception e)
           {
               throw e;
           }
           finally
           {
               device.CloseStream(stream);
           }
        }
    }
}
