/*
 * Wraps a System.Text.StringBuilder so callers can rebuild a text in place each frame. Set clears
 * and refills it, and the Append overloads add strings and numbers. ALTANIA_XNA_TTF draws the
 * wrapped sb directly.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Text;

namespace GalteNix
{
    public class ALTANIA_StringBuilder
    {
        public StringBuilder sb;
        public int lastAppendedInt;

        public ALTANIA_StringBuilder (string s)
        {
            sb = new StringBuilder(s);
        }

        public ALTANIA_StringBuilder(string s, int capacity)
        {
            sb = new StringBuilder(s, capacity);
        }

        public void Set(string s)
        {
            // Clearing with Remove keeps the same builder object, which ALTANIA_XNA_TTF reads
            // through sb.
            this.sb.Remove(0, sb.Length);
            this.sb.Append(s);
        }

        public void Set(string s, int i)
        {
            this.Set(s);
            this.Append(i);
        }

        /// <summary>
        /// Numbers are appended with no separator: Set("a", 1, 23) yields "a123", and
        /// lastAppendedInt ends as 23.
        /// </summary>
        public void Set(string s, int i, int i2)
        {
            this.Set(s);
            this.Append(i);
            this.Append(i2);
        }

        public void Append(string s)
        {
            sb.Append(s);
        }

        /// <summary>
        /// Only the int overload records lastAppendedInt, so long and float values are not kept in
        /// it.
        /// </summary>
        public void Append(int i)
        {
            sb.Append(i);
            this.lastAppendedInt = i;
        }

        public void Append(long l)
        {
            sb.Append(l);
        }

        public void Append(float f)
        {
            sb.Append(f);
        }
    }
}
