/*
 * Holds player options, medal flags and play statistics in one SettingsData struct and stores it
 * as XML through an ALTANIA_StorageDevice, while owning the ALTANIA_Medals object it feeds.
 * Initialize sets defaults, creates the medals and queues a load. load and save only raise flags,
 * and Update performs a pending save and then a pending load once the device's last async result
 * is complete and the device is connected. After each load attempt, Update copies the stored medal
 * flags and play time into the medals object once.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.IO;
using System.Xml.Serialization;
using GalteNix;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GalteNix.Storage;

namespace Asphalt_Jungle
{
    public class Settings
    {
        /// <summary>
        /// Cycled by setNextCarColor and kept only in memory, outside SettingsData, so each run
        /// starts at RED, the first value.
        /// </summary>
        public enum CarColor {RED, BLUE, YELLOW, GREEN};
        
        //Support Classes
        private static string containerName = "Asphalt Jungle 2 Settings";
        private static string filename = "AsphaltJungle2.sav";

        /// <summary>
        /// Serialized whole as the XML root, so a successful load replaces every field at once.
        /// </summary>
        public struct SettingsData
        {
            public Boolean forceFeedBack;
            public Boolean showRaster;
            
            public Boolean playRandomMusic;
            public int musicVolume;

            public Boolean medal_1;
            public Boolean medal_2;
            public Boolean medal_3;
            public Boolean medal_4;
            public Boolean medal_5;
            public Boolean medal_6;
            public Boolean medal_7;
            public Boolean medal_8;

            public int absolutePlayTimeSeconds;
            public int absoluteNrOfGoals;
            public int absoluteNrOfYellowCards;
            public int absoluteNrOfRedCards;
            public int absoluteNrOfTurns;
            public int absoluteNrOfPlayedGames;
        }

        private SettingsData settings;
        private ALTANIA_XNA_TTF textWriter;
        private Game myGame;

        public ALTANIA_Medals medals;
        private PlayerIndex controllingPlayer;

        private Boolean saveRequested;
        private Boolean loadRequested;
        private IAsyncResult result;

        private Boolean loadRequestedCatched;
        private Boolean saveRequestedCatched;
        private Boolean savingDisabled;

        /// <summary>
        /// Set by every load attempt, whether it succeeds or fails, and cleared by Update after it
        /// pushes the medal flags and play time into medals.
        /// </summary>
        private Boolean initialLoadingDone;
        private int nrOfLevels;
        private Boolean initialized;

        private CarColor color;

        private ALTANIA_StorageDevice device;

        /// <summary>
        /// Runs once. The defaults set here stay in effect until the queued load completes, and the
        /// medals are created before the load so that Update can feed them afterwards.
        /// </summary>
        public void Initialize(Game g)
        {
            if (initialized)
                return;

            initialized = true;
            
            myGame = g;

            textWriter = new ALTANIA_XNA_TTF(myGame);
            textWriter.addFont("Font1");

            settings.absolutePlayTimeSeconds = 0;
            settings.absoluteNrOfGoals = 0;
            settings.absoluteNrOfRedCards = 0;
            settings.absoluteNrOfTurns = 0;
            settings.absoluteNrOfYellowCards = 0;
            settings.absoluteNrOfPlayedGames = 0;

            settings.forceFeedBack = true;
            settings.showRaster = false;
            settings.medal_1 = false;
            settings.medal_2 = false;
            settings.medal_3 = false;
            settings.medal_4 = false;
            settings.medal_5 = false;
            settings.medal_6 = false;
            settings.medal_7 = false;
            settings.medal_8 = false;

            medals = new ALTANIA_Medals();
            medals.Initialize(myGame);

            // The music volume is a percentage from 0 to 100; getMusicVolume scales it to 0 to 1.
            settings.musicVolume = 30;

            load(filename);
        }

        public Boolean isInitialized()
        {
            return initialized;
        }

        public Boolean getSavingDisabledBool()
        {
            return savingDisabled;
        }

        public void setSavingDisabledBool(Boolean b)
        {
            savingDisabled = b;
        }

        /// <summary>
        /// Must be called before Update runs with saving enabled, because Initialize has already
        /// queued a load and Update reads device.
        /// </summary>
        public void setDeviceAndResult(ALTANIA_StorageDevice d)
        {
            device = d;
        }

        public void setControllingPlayer(PlayerIndex cp)
        {
            controllingPlayer = cp;
        }

        public int getNrOfLevels()
        {
            return nrOfLevels;
        }

        /// <summary>
        /// Cycles RED, BLUE, YELLOW, GREEN and back to RED.
        /// </summary>
        public void setNextCarColor()
        {
            switch (color)
            {
                case CarColor.RED:
                    color = CarColor.BLUE;
                    break;

                case CarColor.BLUE:
                    color = CarColor.YELLOW;
                    break;

                case CarColor.YELLOW:
                    color = CarColor.GREEN;
                    break;

                case CarColor.GREEN:
                    color = CarColor.RED;
                    break;
            }
        }

        public CarColor getCarColor()
        {
            return color;
        }

        public void setForceFeedback(Boolean ff)
        {
            settings.forceFeedBack = ff;
            save(filename);
        }

        /// <summary>
        /// Medal indexes 0 to 7 map to medal_1 through medal_8, and the save is only queued.
        /// </summary>
        public void saveMedals()
        {
            settings.medal_1 = medals.hasEarned(0);
            settings.medal_2 = medals.hasEarned(1);
            settings.medal_3 = medals.hasEarned(2);
            settings.medal_4 = medals.hasEarned(3);
            settings.medal_5 = medals.hasEarned(4);
            settings.medal_6 = medals.hasEarned(5);
            settings.medal_7 = medals.hasEarned(6);
            settings.medal_8 = medals.hasEarned(7);
            save(filename);
        }

        public int getAbsolutePlayTime()
        {
            return settings.absolutePlayTimeSeconds;
        }

        /// <summary>
        /// Not saved here; the new total is written with the next save.
        /// </summary>
        public void increaseAbsolutePlayTime(int addTime)
        {
            settings.absolutePlayTimeSeconds += addTime;
        }

        public Boolean getForceFeedback()
        {
            return settings.forceFeedBack;
        }

        public Boolean getRandomMusicBool()
        {
            return settings.playRandomMusic;
        }

        public void changeRandomMusicValue()
        {
            settings.playRandomMusic = !settings.playRandomMusic;
            save(filename);
        }

        /// <summary>
        /// e.g. a stored 30 returns 0.3.
        /// </summary>
        public float getMusicVolume()
        {
            float vol = (float)settings.musicVolume;
            return vol / 100;
        }

        public void saveMusicVolume()
        {
            save(filename);
        }

        /// <summary>
        /// Clamps to 0 to 100, e.g. 150 becomes 100 and -5 becomes 0, without saving;
        /// saveMusicVolume persists the value.
        /// </summary>
        public void setMusicVolume(int vol)
        {
            if (vol > 100)
                vol = 100;
            if (vol < 0)
                vol = 0;
            settings.musicVolume = vol;
        }

        /// <summary>
        /// Resets only the four option fields, and medal flags and counters keep their current
        /// values. Volume becomes 20 here, while Initialize starts it at 30.
        /// </summary>
        public void initallyFillSettings()
        {
            settings.forceFeedBack = true;
            settings.showRaster = false;
            settings.playRandomMusic = true;
            settings.musicVolume = 20;
        }

        public void load()
        {
            load(filename);
        }

        /// <summary>
        /// Only raises the flag; repeated calls while a load is pending collapse into one.
        /// </summary>
        public void load(String filename)
        {
            if (!loadRequested)
            {
                loadRequested = true;
            }
        }

        /// <summary>
        /// Only queues the write; if a save is already pending, saveRequestedCatched is set rather
        /// than a second request.
        /// </summary>
        private void save(String filename)
        {
            if (!saveRequested)
            {
                saveRequested = true;
                saveRequestedCatched = false;
            }
            else
            {
                saveRequestedCatched = true;
            }
        }

        /// <summary>
        /// Saves and then loads when the device is present and connected, so the load reads back
        /// what was just written.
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
        /// On any error the four options are reset to defaults before the exception passes on to
        /// Update, and all other fields keep their values because the assignment never ran. The
        /// finally block sets initialLoadingDone on success and failure alike, so the medals are
        /// fed either way.
        /// </summary>
        void DoLoadGame(ALTANIA_StorageDevice device)
        {
            Stream stream = null;

            try
            {
                stream = device.OpenStreamRead(containerName, filename);

                XmlSerializer serializer = new XmlSerializer(typeof(SettingsData));
                settings = (SettingsData)serializer.Deserialize(stream);
            }
            catch (Exception e)
            {
                initallyFillSettings();
                throw e;
            }
            finally
            {
                initialLoadingDone = true;
                device.CloseStream(stream);
            }
        }

        public Boolean isSaving()
        {
            if (saveRequested)
                return true;
            else
                return false;
        }

        public Boolean isLoading()
        {
            if(loadRequested)
                return true;
            else
                return false;
        }

        /// <summary>
        /// With saving disabled this returns before medals.Update, so the medals are not updated
        /// and pending requests wait.
        /// </summary>
        public void Update(GameTime gameTime)
        {
            if (savingDisabled)
                return;

            if (initialized)
            {
                medals.Update(gameTime);
            }

            // Runs once for each load attempt, then clears the flag.
            if (initialLoadingDone)
            {
                medals.loadMedal(0, settings.medal_1);
                medals.loadMedal(1, settings.medal_2);
                medals.loadMedal(2, settings.medal_3);
                medals.loadMedal(3, settings.medal_4);
                medals.loadMedal(4, settings.medal_5);
                medals.loadMedal(5, settings.medal_6);
                medals.loadMedal(6, settings.medal_7);
                medals.loadMedal(7, settings.medal_8);
                medals.setAbsolutePlayTime(settings.absolutePlayTimeSeconds);

                initialLoadingDone = false;
            }


            if (loadRequestedCatched)
            {
                loadRequestedCatched = false;
                load(filename);
            }


            if (saveRequested) //We want to save something
            {
                if (device.result.IsCompleted) //last result has been completed
                {
                    if (device.device != null) //device is available
                    {
                        if (device.device.IsConnected)
                        {
                            try
                            {
                                // Cleared before the write so that a failure, caught below, can
                                // queue it again.
                                saveRequested = false;
                                DoSaveGame(device);
                            }
                            catch (Exception e)
                            {
                                // Any error in DoSaveGame, opening, writing or closing, queues the
                                // save again for the next Update.
                                e.ToString();
                                saveRequested = true;
                            }
                        }
                    }
                }
            }

            if (loadRequested) //We want to load something
            {
                if (device.result.IsCompleted) //last result has been completed
                {
                    if (device.device != null) //device is available
                    {
                        if (device.device.IsConnected)
                        {
                            try
                            {
                                loadRequested = false;
                                DoLoadGame(device);
                            }
                            catch (FileNotFoundException)
                            {
                                // A missing file leaves the defaults in place and, unlike other
                                // errors, is not retried; nothing is written until a setter queues
                                // a save.
                                initallyFillSettings();
                            }
                            catch (Exception e)
                            {
                                e.ToString();
                                loadRequested = true; //if exception occured, retry on next update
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
                stream = device.OpenStreamWrite(containerName, filename);

                XmlSerializer serializer = new XmlSerializer(typeof(SettingsData));
                // Writes the whole struct, including counters changed since the last save.
                serializer.Serialize(stream, settings);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                device.CloseStream(stream);
            }
        }

        /// <summary>
        /// Medals are drawn only after Initialize has created them.
        /// </summary>
        public void Draw(SpriteBatch spriteBatch)
        {
            if (initialized)
            {
                medals.Draw(spriteBatch);
            }
        }
    }
}
