/*
 * Defines a SystemException subtype whose text constructor keeps its argument only in the public
 * _exceptionText field, not in the base exception's message.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace GalteNix.Storage
{
    public class ALTANIA_StorageDeviceNotFoundException : SystemException
    {
        public string _exceptionText;

        public ALTANIA_StorageDeviceNotFoundException()
        {
        }

        public ALTANIA_StorageDeviceNotFoundException(string text)
        {
            _exceptionText = text;
        }
    }
}
