/*
 * Times a stretch of code with System.Diagnostics.Stopwatch and draws the result as text at a
 * fixed position. Start creates a fresh running watch, and Stop reads it into time in ticks or
 * milliseconds. With a positive iteration count, Stop also keeps readings in a fixed-size ring and
 * recomputes their integer mean. Draw prints the name followed by either the single reading or
 * that mean.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace GalteNix
{
    public class ALTANIA_Stopwatch
    {
        private Game myGame;
        public string name = "";
        private ALTANIA_StringBuilder stringBuilder;
        private ALTANIA_XNA_TTF textWriter;
        private Stopwatch stopWatch;
        public long time;
        private int posX;
        private int posY;
        private int nrOfIterations; // if set to 0: deactivated, else == "measure loops in avg"
        public bool ticksOrMiliseconds = true; //true == ticks, false == miliseconds
        /// <summary>
        /// Ring of readings. It is created only by the five-argument constructor, which is also the
        /// only one that sets nrOfIterations.
        /// </summary>
        private List<long> timeList;
        private int activeIteration;
        public long timeOverMultipleIterations;
        private long averageTime;
        private Color color = Color.Black;

        public ALTANIA_Stopwatch(Game g, string _name, int _posX, int _posY)
        {
            myGame = g;
            this.stringBuilder = new ALTANIA_StringBuilder(_name);
            this.name = _name;
            this.textWriter = new ALTANIA_XNA_TTF(myGame, "Font1");
            this.posX = _posX;
            this.posY = _posY;
        }

        public ALTANIA_Stopwatch(Game g, string _name, int _posX, int _posY, int _nrOfIterations)
        {
            myGame = g;
            this.stringBuilder = new ALTANIA_StringBuilder(_name);
            this.name = _name;
            this.textWriter = new ALTANIA_XNA_TTF(myGame, "Font1");
            this.posX = _posX;
            this.posY = _posY;
            this.nrOfIterations = _nrOfIterations;
            this.timeList = new List<long>();
        }

        public void Start()
        {
            // StartNew gives a new instance on each run, so no reset is needed and readings never
            // accumulate.
            stopWatch = Stopwatch.StartNew();
        }

        public void Stop()
        {
            stopWatch.Stop();
            
            // These are Stopwatch ticks, whose length depends on Stopwatch.Frequency, not TimeSpan
            // ticks.
            if (ticksOrMiliseconds == true)
            {
                time = stopWatch.ElapsedTicks;
            }
            else
            {
                time = stopWatch.ElapsedMilliseconds;
            }

            if (nrOfIterations > 0)
            {
                // Readings are appended until the ring holds nrOfIterations of them. After that,
                // each Stop first advances activeIteration, wrapping to 0 past the end, and
                // overwrites that slot, so the window stays at nrOfIterations readings.
                if (timeList.Count < nrOfIterations)
                {
                    timeList.Add(time);
                }
                else
                {
                    activeIteration++;
                    if (activeIteration >= timeList.Count)
                    {
                        activeIteration = 0;
                    }
                    timeList[activeIteration] = time;
                }

                // The integer mean. Times of 3, 4 and 6 give 13 / 3 = 4.
                averageTime = 0;
                for (int i = 0; i < timeList.Count; i++)
                {
                    averageTime += timeList[i];
                }
                averageTime = averageTime / timeList.Count;
            }
        }

        public void setDrawingColor(Color c)
        {
            color = c;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            this.stringBuilder.Set(name);

            // The mean is shown only when iterations are on; otherwise the raw last reading is
            // shown.
            if (nrOfIterations <= 0)
            {
                stringBuilder.Append(time);
            }
            else
            {
                stringBuilder.Append(averageTime);
            }

            textWriter.setColor(color);
            textWriter.WriteText(posX, posY, stringBuilder, spriteBatch, 0);
        }
    }
}
