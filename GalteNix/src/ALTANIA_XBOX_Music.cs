using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;


namespace GalteNix
{
    /// <summary>
    /// The ALTANIA_XBOX_Music lib makes it possible, 
    /// to play all your songs on your XBOX360 while playing your game.
    /// The song choice is totally random.
    /// </summary>
    public class ALTANIA_XBOX_Music
    {

        /// <summary>
        /// Playback state. The three lists below stay index-aligned: entry i of nrOfSongs and
        /// nrOfAlbums describes sampleMediaLibrary[i].
        /// </summary>
        Game myGame;
        List<MediaLibrary> sampleMediaLibrary;               // Media Library
        Random rand;
        bool gameIsPlayingMusic;
        bool gameIsAllowedToPlayMusic;
        int actualAlbum;
        int actualSong;
        int actualLibrary;
        double activeSongMiliseconds;
        double playedSongMiliseconds;
        List<int> nrOfSongs;
        List<int> nrOfAlbums;
        int sumOfSongsAvailable;
        bool libraryInitialized;

        // Initialize the whole music lib
        public void Initialize(Game g)
        {
            // The lists are created before the scan, so if the scan throws they are left empty.
            // The play methods then see Count 0 and return without touching MediaPlayer.
            myGame = g;
            sampleMediaLibrary = new List<MediaLibrary>();
            nrOfSongs = new List<int>();
            nrOfAlbums = new List<int>();
            try
            {
                initSampleMediaLibrary();
            }
            catch (Exception e)
            {
                // Error initializing the library
                libraryInitialized = false;
            }
            // The starting volume is 0.2 on the 0 to 1 scale. It is set here on every Initialize
            // call and overrides whatever level the player had before.
            rand = new Random();
            MediaPlayer.Volume = 0.2f;
            // Repeat stays off so each song ends on its own; Update then notices the end and picks
            // the next random song.
            MediaPlayer.IsRepeating = false;
        }

        /// <summary>
        /// Search for all available MediaLibraries and add some counter variables to them.
        /// </summary>
        public void initSampleMediaLibrary()
        {
            // On a rescan the old libraries are disposed, and the entries and the total are
            // cleared first. Otherwise the song count would be added on top of the previous total.
            if (sampleMediaLibrary.Count > 0)
            {
                for (int i = 0; i < sampleMediaLibrary.Count; i++)
                {
                    sampleMediaLibrary[i].Dispose();
                }
                sampleMediaLibrary.Clear();
                nrOfAlbums.Clear();
                nrOfSongs.Clear();
                sumOfSongsAvailable = 0;
            }
            // Only local-device sources are kept. Each kept library has its song and album counts
            // recorded at the same index.
            for (int i = 0; i < MediaSource.GetAvailableMediaSources().Count; i++)
            {
                if (MediaSource.GetAvailableMediaSources()[i].MediaSourceType == MediaSourceType.LocalDevice)
                {
                    sampleMediaLibrary.Add(new MediaLibrary(MediaSource.GetAvailableMediaSources()[i])); // Load the MediaLibrary
                    nrOfSongs.Add(sampleMediaLibrary[sampleMediaLibrary.Count - 1].Songs.Count); // how many songs in Library                    
                    nrOfAlbums.Add(sampleMediaLibrary[sampleMediaLibrary.Count - 1].Albums.Count);
                }
            }

            for (int i = 0; i < sampleMediaLibrary.Count; i++)
            {
                if (sampleMediaLibrary[i].Songs.Count <= 0)
                {
                    sampleMediaLibrary[i].Dispose();
                    sampleMediaLibrary.RemoveAt(i);
                    nrOfAlbums.RemoveAt(i);
                    nrOfSongs.RemoveAt(i);
                    i--;
                }
            }
            // The total counts only the libraries still in the list.
            for (int i = 0; i < sampleMediaLibrary.Count; i++)
            {
                sumOfSongsAvailable += nrOfSongs[i];
            }
            // 3000 ms is a default duration until Update reads the real length of the active song.
            activeSongMiliseconds = 3000;
            // With no songs, stop here so gameIsPlayingMusic is false and Update does not wait on
            // a song that never started.
            if (sumOfSongsAvailable <= 0)
            {
                stopPlaying();
            }
            libraryInitialized = true;
        }

        /// <summary>
        /// Returns the total number of the songs available
        /// </summary>
        /// <returns></returns>
        public int getNrOfTitlesAvailable()
        {
            return sumOfSongsAvailable;
        }

        /// <summary>
        /// Which Mediaplayer you want to use? The provided int needs to be between 0 and
        /// MediaSource.GetAvailableMediaSources().Count()
        /// GetAvailableMediaSources() tests all MediaLibraries that are available
        /// </summary>
        /// <param name="randomNr"></param>
        public void chooseActualLibrary(int randomNr)
        {
            // An index past the end falls back to library 0.
            if (randomNr >= sampleMediaLibrary.Count)
            {
                randomNr = 0;
            }
            if (nrOfSongs[randomNr] <= 0)
            {
                switch (sampleMediaLibrary.Count)
                {
                    case 0: actualLibrary = 0; return;
                    case 1: { if (randomNr == 0) { actualLibrary = 1; } else actualLibrary = 0; return; }
                    case 2: { if (randomNr == 0) { actualLibrary = 1; } else if (randomNr == 1) { actualLibrary = 2; } else actualLibrary = 0; return; }
                    case 3: { if (randomNr == 0) { actualLibrary = 1; } else if (randomNr == 1) { actualLibrary = 2; }
                        else if (randomNr == 2) { actualLibrary = 3; } else actualLibrary = 0; return; }
                }
            }
            else
            {
                // The chosen library has songs, so it is used as given.
                actualLibrary = randomNr;
            }
        }

         /// <summary>
        /// This functio forces a new song to be played.
        /// Use it if you have updated your selection of songs.
        /// </summary>
        public void playNewRandomSongEvenIfAlreadyPlaying()
        {
            if (sampleMediaLibrary.Count <= 0)
            {
                activeSongMiliseconds = 0;
                return;
            }
            if (sumOfSongsAvailable <= 0)
            {
                activeSongMiliseconds = 0;
                return;
            }
            // GameHasControl is false while the player runs their own music, and the game must not
            // replace it.
            if (MediaPlayer.GameHasControl == false)    // check whether gamer is playing his own music or not
            {
                return;                                 // if so, quit method here
            }
            if (gameIsAllowedToPlayMusic == false)
            {
                return;
            }
            // The flag is set before Play. If Play throws, the flag stays true, and Update waits
            // out the last known duration before trying again.
            gameIsPlayingMusic = true;
            try
            {
                chooseActualLibrary(rand.Next(sampleMediaLibrary.Count));   // Chooses MediaLibrary from which the next song is taken
                actualAlbum = rand.Next(0, sampleMediaLibrary[actualLibrary].Albums.Count); // Albums
                actualSong = rand.Next(0, sampleMediaLibrary[actualLibrary].Albums[actualAlbum].Songs.Count); // Songs
                MediaPlayer.Play(sampleMediaLibrary[actualLibrary].Albums[actualAlbum].Songs[actualSong]);
            }
            catch (Exception exeption)
            {
                // A failed play triggers a rescan, because the sources may have changed. If the
                // rescan also fails, the library is marked not initialized.
                try
                {
                    initSampleMediaLibrary();
                }
                catch (Exception exeption2)
                {
                    libraryInitialized = false;
                }
                return;
            }
            // The played-time counter is reset only after a successful Play.
            playedSongMiliseconds = 0;
        }


        /// <summary>
        /// Let the next song be played
        /// </summary>
        public void playRandomSong()
        {
            if (sampleMediaLibrary.Count <= 0)
            {
                activeSongMiliseconds = 0;
                return;
            }
            if (sumOfSongsAvailable <= 0)
            {
                activeSongMiliseconds = 0;
                return;
            }
            if (MediaPlayer.GameHasControl == false)    // check whether gamer is playing his own music or not
            {
                return; // if so, quit method here
            }
            // Unlike the forced variant, this one does nothing while a song is marked as playing.
            if (gameIsPlayingMusic == true)             // If music is playing quit
            {
                return;
            }

            // Calling this also re-enables music, so a paused game that calls it directly resumes
            // playback.
            gameIsAllowedToPlayMusic = true;
            gameIsPlayingMusic = true;
            try
            {
                chooseActualLibrary(rand.Next(sampleMediaLibrary.Count));   // Chooses MediaLibrary from which the next song is taken
                actualAlbum = rand.Next(0, sampleMediaLibrary[actualLibrary].Albums.Count); // Albums
                actualSong = rand.Next(0, sampleMediaLibrary[actualLibrary].Albums[actualAlbum].Songs.Count); // Songs
                MediaPlayer.Play(sampleMediaLibrary[actualLibrary].Albums[actualAlbum].Songs[actualSong]);
            }
            catch (Exception exeption)
            {
                try
                {
                    initSampleMediaLibrary();
                }
                catch (Exception exeption2)
                {
                    libraryInitialized = false;
                }
                return;
            }
            playedSongMiliseconds = 0;
        }

        /// <summary>
        /// Set whether the game should play the next song or not
        /// Variable needed for game is paused etc.
        /// </summary>
        /// <param name="b"></param>
        public void setGameIsAllowedToPlayMusic(bool b)
        {
            gameIsAllowedToPlayMusic = b;
        }

        /// <summary>
        /// Stop the Mediaengine
        /// </summary>
        public void stopPlaying()
        {
            MediaPlayer.Stop();
            gameIsPlayingMusic = false;
        }

        /// <summary>
        /// Add some more volume
        /// </summary>
        public void setVolumeUp()
        {
            MediaPlayer.Volume += 0.05f;
        }

        /// <summary>
        /// Set some volume back
        /// </summary>
        public void setVolumeDown()
        {
            // At exactly full volume the step down goes to 0.96 instead of 0.95.
            if (MediaPlayer.Volume == 1)
            {
                MediaPlayer.Volume = 0.96f;
            }
            else
            {
                MediaPlayer.Volume -= 0.05f;
            }
        }

        /// <summary>
        /// The total volume available. Values are from 0 to 1
        /// </summary>
        /// <returns></returns>
        public float getVolume()
        {
            return MediaPlayer.Volume;
        }

        /// <summary>
        /// Update the Music. Here the library keeps track about played time of the song until away.
        /// If a new song has to be started this is also important in here.
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            if (MediaPlayer.GameHasControl == true)
            {
                if (MediaPlayer.Queue.ActiveSong != null )
                {
                    // The duration is refreshed every frame from the song actually in the queue.
                    activeSongMiliseconds = MediaPlayer.Queue.ActiveSong.Duration.TotalMilliseconds;
                }
           
                if (gameIsPlayingMusic == true)
                {
                    playedSongMiliseconds += gameTime.ElapsedGameTime.TotalMilliseconds;
                    // A song counts as finished 1500 ms of game time after its duration. For
                    // example, a 180000 ms song ends here after 181500 ms have been accumulated.
                    if (playedSongMiliseconds - 1500 >= activeSongMiliseconds)
                    {
                        playedSongMiliseconds = 0;
                        gameIsPlayingMusic = false;
                    }
                    // Disallowing music stops playback immediately, even in the middle of a song.
                    if (gameIsAllowedToPlayMusic == false)
                    {
                        stopPlaying();
                    }
                }
                else
                {
                    if (gameIsAllowedToPlayMusic == true)
                    {
                        playRandomSong();
                    }
                }
            }
            else
            {
                // While the player owns the media player, the flag is cleared, so a new song
                // starts once control returns and music is allowed.
                gameIsPlayingMusic = false;
            }
        }
    }
}
