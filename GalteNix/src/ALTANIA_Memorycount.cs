/*
 * Measures managed heap growth across a stretch of code and draws the numbers as text. Start
 * records GC.GetTotalMemory. Stop takes the difference and adds it to a running sum that becomes
 * an average every ten runs. Draw prints the name with the last difference at (x, y) and the last
 * average 40 pixels below. Start must come before each Stop.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace GalteNix
{
    public class ALTANIA_Memorycount
    {
        private ALTANIA_XNA_TTF textWriter;
        private ALTANIA_StringBuilder heap;
        private ALTANIA_StringBuilder memRun;
        private ALTANIA_StringBuilder averMemRun;
        private long difference;
        private long average;
        private long averageCount;
        private long counter;
        private long actualMemory;
        private int x;
        private int y;
        private string name;

        public ALTANIA_Memorycount(Game myGame, string _name, int _x, int _y)
        {
            textWriter = new ALTANIA_XNA_TTF(myGame);
            textWriter.addFont("Font1");
            name = _name;
            x = _x;
            y = _y;

            heap = new ALTANIA_StringBuilder("Heap: ");
            memRun = new ALTANIA_StringBuilder("Mem/Run: ");
            averMemRun = new ALTANIA_StringBuilder("Average/Run: ");
        }

        public void Start()// bezogen auf einen Beliebigen Frame bzw. eine innerhalb der Frame liegende Instanz
        {
            actualMemory = System.GC.GetTotalMemory(false);
        }

        public void Stop()// bezogen auf einen Beliebigen Frame bzw. eine innerhalb der Frame liegende Instanz
        {
            // GetTotalMemory(false) does not force a collection, so the difference can be negative
            // if a collection ran between Start and Stop.
            difference = System.GC.GetTotalMemory(false) - actualMemory;
            counter++;

            averageCount += difference;

            // The average is refreshed every tenth run; for example, ten differences summing to
            // 2400 give 240. Between refreshes the old value stays shown.
            if (counter >= 10)
            {
                average = averageCount / counter;
                counter = 0;
                averageCount = 0;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Set replaces the builder contents each frame, so the label given in the constructor
            // is overwritten by name plus the label.
            memRun.Set(name);
            memRun.Append("Mem/Run: ");
            memRun.Append(difference);

            averMemRun.Set(name);
            averMemRun.Append("Average/Run: ");
            averMemRun.Append(average);

            textWriter.WriteText(x, y, memRun, spriteBatch, 0);
            textWriter.WriteText(x, y + 40, averMemRun, spriteBatch, 0);
        }

        public void DrawHeap(SpriteBatch spriteBatch, int _x, int _y)
        {
            heap.Set("Heap: ");
            // Shows the value taken at the last Start, not a fresh reading.
            heap.Append(actualMemory);

            textWriter.WriteText(_x, _y, heap, spriteBatch, 0);
        }
    }
}
