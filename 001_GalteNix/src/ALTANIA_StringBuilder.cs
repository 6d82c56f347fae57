using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Text;

namespace GalteNix
{
    public class ALTANIA_StringBuilder
    {
        public StringBuilder sb;
        public int value1;

        public ALTANIA_StringBuilder (string s)
        {
            sb = new StringBuilder(s);
        }

        public ALTANIA_StringBuilder(string s, int capacity)
        {
            sb = new StringBuilder(s, capacity);
        }

        /// <summary>
        /// Clears in place, keeping the buffer's capacity so that reuse each frame does not
        /// allocate.
        /// </summary>
        public void Set(string s)
        {
            this.sb.Remove(0, sb.Length);
            this.sb.Append(s);
        }

        public void Set(string s, int i)
        {
            this.Set(s);
            this.Append(i);
        }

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
        /// Only the int overload records value1, so it keeps the last int appended and not long or
        /// float values.
        /// </summary>
        public void Append(int i)
        {
            sb.Append(i);
            this.value1 = i;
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
