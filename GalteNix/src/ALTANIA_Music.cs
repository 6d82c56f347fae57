/*
 * Plays songs loaded from content through the static MediaPlayer and rotates them at random.
 * Initialize must run before addMusic, which loads each song into a list. playRandomMusic is then
 * called every frame and starts firstMusicNr on its first call. After that, whenever nothing is
 * playing, it waits timeBetweenTwoMusicTitles and picks a different random song. Calls that play,
 * stop or query the player are gated on GameHasControl, and disableMusic stops playback and blocks
 * further random picks.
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

namespace GalteNix
{
    public class ALTANIA_Music
    {
        private Game myGame;
        private Random random;

        private bool disableMusic;
        private int firstMusicNr;
        private double startNewMusicTimer;
        private float oldMusicVolume;
        private bool firstStartMusic = true;
        private List<Song> songList;
        /// <summary>
        /// Pause between titles in milliseconds, counted down by playRandomMusic.
        /// </summary>
        private double timeBetweenTwoMusicTitles = 300;
        private bool waitingForMusic = true;
        private int activeMusicNr = 3;

        public void Initialize(Game g)
        {
            myGame = g;
            random = new Random();
            songList = new List<Song>();
        }

        public void addMusic(string name)
        {
            songList.Add(myGame.Content.Load<Song>(name));
        }

        public void setDisableMusic(bool b)
        {
            disableMusic = b;

            // Enabling music again does not restart playback; the next playRandomMusic call
            // resumes the rotation.
            if (disableMusic)
            {
                stopMusic();
            }
        }

        public void PlayMusic(int nr)
        {
            if (songList.Count <= 0)
            {
                return;
            }

            // An index past the end falls back to the first song.
            if (nr >= songList.Count)
            {
                nr = 0;
            }

            if (MediaPlayer.GameHasControl)
            {
                MediaPlayer.Play(songList[nr]);
            }
        }

        public void playRandomMusic(GameTime gameTime, float volume, bool playNewSongEvenIfAlreadyPlaying)
        {
            // GameHasControl is false when the player's own music is active, and the method then
            // returns before touching volume or songs.
            if (!MediaPlayer.GameHasControl)
            {
                stopMusic();
                return;
            }

            if (disableMusic)
            {
                return;
            }

            MediaPlayer.Volume = volume;

            if (firstStartMusic)
            {
                firstStartMusic = false;
                PlayMusic(firstMusicNr);
                activeMusicNr = firstMusicNr;
                waitingForMusic = false;
            }

            // When playNewSongEvenIfAlreadyPlaying is set, this branch runs on every call, so a
            // new song starts after each wait even while one is playing.
            if (playNewSongEvenIfAlreadyPlaying || !isMusicPlaying()) // wenne Dach vorbei, starte neuen Song!
            {
                if (!waitingForMusic)
                {
                    startNewMusicTimer = timeBetweenTwoMusicTitles;
                    waitingForMusic = true;
                }

                if (startNewMusicTimer > 0)
                {
                    // Uses the Milliseconds component of the frame time. At about 16 ms per frame,
                    // the 300 ms pause lasts around 19 frames. The pick happens on the first call
                    // after the timer reaches zero or below.
                    startNewMusicTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    return;
                }

                int nr = random.Next(0, songList.Count);
                // With two or more songs, the draw repeats until it differs from activeMusicNr, so
                // the same song is not picked twice in a row. With one song, that song is
                // replayed.
                if (songList.Count > 1)
                {
                    while (nr == activeMusicNr)
                    {
                        nr = random.Next(0, songList.Count);
                    }
                }

                PlayMusic(nr);
                activeMusicNr = nr;
                waitingForMusic = false;
            }
        }

        public void stopMusic()
        {
            if (MediaPlayer.GameHasControl)
            {
                if (MediaPlayer.State == MediaState.Playing)
                {
                    MediaPlayer.Stop();
                }
            }
        }

        public bool isMusicPlaying()
        {
            if (MediaPlayer.GameHasControl)
            {
                if (MediaPlayer.State == MediaState.Playing)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
