/*
 * Saves a highscore and settings through the running game, then reads them back with fresh
 * Highscore and Settings objects that share the game's storage device. It also checks the device's
 * own stream calls. Every file lands under the temporary StorageRoot that GameDriver sets through
 * STORAGE_ROOT.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Asphalt_Jungle;
using GalteNix.Storage;
using Xunit;

namespace AsphaltJungle.Tests
{
    public class StorageTests
    {
        [Fact]
        public void HighscoreAndSettingsAreSavedAndLoadedAgainThroughTheStorageDevice()
        {
            using (GameDriver driver = new GameDriver())
            {
                Menu menu = driver.EnterMenu();
                // These are the game's own device and settings, read from private fields of Game1.
                ALTANIA_StorageDevice device = GameDriver.Field<ALTANIA_StorageDevice>(driver.Game, "altaniaStorageDevice");
                Settings settings = GameDriver.Field<Settings>(driver.Game, "settings");

                menu.testHighscore("Tester", 30000, 7, 2);
                settings.setForceFeedback(false);
                // Five frames give the game time to write both save files.
                driver.Frames(5);

                Assert.True(File.Exists(Path.Combine(driver.StorageRoot, "Asphalt Jungle 2 Highscores", "AsphaltJungle2Highscores.sav")));
                Assert.True(File.Exists(Path.Combine(driver.StorageRoot, "Asphalt Jungle 2 Settings", "AsphaltJungle2.sav")));

                Highscore highscore = new Highscore();
                highscore.setStorageDevice(device);
                highscore.Initialize(driver.Game);
                // Update loads the saved list; it holds 10 entries with the new score first.
                highscore.Update();
                List<Highscore.HighscoreData> list = GameDriver.Field<List<Highscore.HighscoreData>>(highscore, "highscoreList");
                Assert.Equal("Tester", list[0].name);
                Assert.Equal(30000, list[0].score);
                Assert.Equal(10, list.Count);

                Settings loaded = new Settings();
                loaded.setDeviceAndResult(device);
                loaded.Initialize(driver.Game);
                // A fresh Settings reports force feedback on until Update loads the saved value of
                // off.
                Assert.True(loaded.getForceFeedback());
                loaded.Update(new GameTime());
                Assert.False(loaded.getForceFeedback());

                // The game asked for no trial, but nobody can buy here.
                Assert.False(Guide.SimulateTrialMode);
                Assert.True(Guide.IsTrialMode);
            }
        }

        [Fact]
        public void StorageDeviceConnectsOnceAndReportsMissingFiles()
        {
            using (GameDriver driver = new GameDriver())
            {
                ALTANIA_StorageDevice device = new ALTANIA_StorageDevice();
                device.Initialize(driver.Game);
                // Only the first connection attempt returns true.
                Assert.True(device.tryToConnectStorageDevice(PlayerIndex.One));
                Assert.False(device.tryToConnectStorageDevice(PlayerIndex.One));

                // A missing file throws FileNotFoundException instead of returning an empty
                // stream.
                Assert.Throws<FileNotFoundException>(() => device.OpenStreamRead("Box", "missing.sav"));

                Stream write = device.OpenStreamWrite("Box", "data.sav");
                write.WriteByte(42);
                device.CloseStream(write);
                Stream read = device.OpenStreamRead("Box", "data.sav");
                Assert.Equal(42, read.ReadByte());
                // A stream opened for reading rejects writes with NotSupportedException.
                Assert.Throws<System.NotSupportedException>(() => read.WriteByte(1));
                device.CloseStream(read);
                Assert.True(File.Exists(Path.Combine(driver.StorageRoot, "Box", "data.sav")));
            }
        }
    }
}
