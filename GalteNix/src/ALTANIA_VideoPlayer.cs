/*
 * Plays one video from content and draws its current frame stretched over the whole viewport. Load
 * must run first, since it creates the VideoPlayer that every other method uses. Update then
 * starts playback whenever the player is stopped. Draw fetches the current frame texture and draws
 * it in its own sprite batch.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace GalteNix
{
    public class ALTANIA_VideoPlayer
    {
        private Game myGame;
        private Video video;
        private VideoPlayer player;
        private Texture2D videoTexture;

        public void Load(Game g, string videoPath)
        {
            myGame = g;
            video = myGame.Content.Load<Video>(videoPath);
            player = new VideoPlayer();
        }

        public void setLooped(bool isLooped)
        {
            player.IsLooped = isLooped;
        }

        public void Update(GameTime gameTime)
        {
            // Restarts on any stopped state, so after Stop the next Update plays the video again
            // from the start.
            if (player.State == MediaState.Stopped)
            {
                player.Play(video);
            }
        }

        public void Stop()
        {
            if (player.State != MediaState.Stopped)
            {
                player.Stop();
            }
        }

        public bool isActive()
        {
            if (player.State == MediaState.Playing)
            {
                return true;
            }
            return false;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // When the player is stopped, the last fetched frame stays in videoTexture and is
            // drawn again. Before the first fetch it is null and nothing is drawn.
            if (player.State != MediaState.Stopped)
            {
                videoTexture = player.GetTexture();
            }

            Rectangle screen = new Rectangle(myGame.GraphicsDevice.Viewport.X, myGame.GraphicsDevice.Viewport.Y, myGame.GraphicsDevice.Viewport.Width, myGame.GraphicsDevice.Viewport.Height);

            if (videoTexture != null)
            {
                spriteBatch.Begin();
                spriteBatch.Draw(videoTexture, screen, Color.White);
                spriteBatch.End();
            }
        }
    }
}
