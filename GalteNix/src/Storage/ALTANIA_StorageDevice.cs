using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using System.IO;

namespace GalteNix.Storage
{
    public class ALTANIA_StorageDevice
    {
        #region Properties
        private Game myGame;
        public StorageDevice device;
        public IAsyncResult result;
        private bool storageDeviceSelected = false;
        private bool storageDeviceWasDisconnected = false;
        private bool initialSelectionOfStorageDevice = true;
        private int abortCount = 0;
        private bool savingDisabled = false;
        private bool userWantsToSaveToDeviceAgain = false;
        private StorageContainer container;
        #endregion

        //******************************************************************************
        #region Public Methods
        public void Initialize(Game g)
        {
            myGame = g;
        }

        public StorageDevice getDevice()
        {
            return device;
        }

        public IAsyncResult getResult()
        {
            return result;
        }

        public void storageDeviceDisconnected()
        {
            device = null;
            storageDeviceSelected = false;
            storageDeviceWasDisconnected = true;
            abortCount = 0;
            result = null;
            // Unlike playerDisconnected, this lets the selector be shown again even after the
            // initial selection.
            userWantsToSaveToDeviceAgain = true; //if device gets plugged in, this gets set to false.
        }

        public void playerDisconnected()
        {
            device = null;
            storageDeviceSelected = false;
            storageDeviceWasDisconnected = true;
            abortCount = 0;
            result = null;
        }

        public bool getStorageDeviceWasDisconnected()
        {
            return storageDeviceWasDisconnected;
        }

        public bool getSavingDisabledBool()
        {
            return savingDisabled;
        }

        public void setSavingDisabledBool(bool b)
        {
            savingDisabled = b;
        }

        public void setStorageDeviceWasDisconnected(bool b)
        {
            storageDeviceWasDisconnected = b;
        }

        //set up so players can test the message they get when the storage device is removed
        //and they don't replace it
        public void simulateMURemovalAndNotSelectingNewDevice()
        {
            // Does nothing before a device has been picked once, so the first selection is never
            // skipped.
            if (!initialSelectionOfStorageDevice)
            {
                device = null;
                storageDeviceSelected = false;
                storageDeviceWasDisconnected = true;
                //abortCount want this so that the code thinks the player has chosen NO STORAGE DEVICE on the menu.
                abortCount = 2;
            }
        }

        /// <summary>
        /// Returns true only on the call where a connected device is newly obtained; a device
        /// already held returns false.
        /// </summary>
        public bool tryToConnectStorageDevice(PlayerIndex startUpPlayer)
        {
            //if they've disconnected, plug back in
            if (userWantsToSaveToDeviceAgain && device != null && device.IsConnected)//if they select save again from menu, and plug MU back in.
            {
                savingDisabled = false;
                userWantsToSaveToDeviceAgain = false;
            }

            if (device != null && device.IsConnected)
            {
                //we already have a working device, so we don't need to do anything else.
                return false;
            }

            // Once abortCount is above 1 the selector is never shown again until a disconnect
            // resets the count to zero.
            if (abortCount > 1)
            {
                //then they've disconnected the storage device and said they don't want to pick another.
                //so.....do nothing
                savingDisabled = true;
                return false;
            }

            //uh oh, we lost it.  Must've been disconnected.  Be sure to set to null.
            if (device != null && !device.IsConnected)
            {
                device = null;
                storageDeviceSelected = false;
                storageDeviceWasDisconnected = true;
                savingDisabled = true;
            }

            //if this is still null, we'll need to show the selector.  I split it up so that we don't constantly call it
            //after they press YES from the guide and come back to the game.
            if (device == null && storageDeviceSelected == false)
            {
                try
                {
                    if (initialSelectionOfStorageDevice || userWantsToSaveToDeviceAgain)//if they select save again from menu, and plug MU back in.....call this
                    {
                        storageDeviceSelected = true;
                        result = StorageDevice.BeginShowSelector(null, null);
                    }
                }
                catch
                {
                    // The selector was not shown, so a later call may show it again.
                    storageDeviceSelected = false;
                }
            }

            // EndShowSelector is called only once the async result has completed, so this method
            // is meant to be polled each frame rather than blocking.
            if (storageDeviceSelected == true && result != null && result.IsCompleted)
            {
                //and make your other calls on a new frame.
                try
                {
                    // Cleared before EndShowSelector so that a throw or a cancel still lets a
                    // later call show the selector again.
                    storageDeviceSelected = false;
                    device = StorageDevice.EndShowSelector(result);

                    // Cancels during the first selection are not counted; after two cancels on
                    // later tries abortCount passes 1 and saving is turned off.
                    if (device == null && !initialSelectionOfStorageDevice)//a 2nd try they canceled, add1 to abortCount so we can tell them they don't have a storage device
                    {
                        abortCount++;
                    }

                    if (device != null && device.IsConnected)
                    {
                        initialSelectionOfStorageDevice = false;
                        //all is good!
                        return true;
                    }
                    else
                    {
                        return false;
                        //user was not happy with storage device selections.....play without saving.
                    }
                }
                catch
                {
                    return false;
                }
            }

            return false;
        }

        //opens an existing file in the container for reading
        public Stream OpenStreamRead(string containerName, string filename)
        {
            if (device == null || !device.IsConnected)
            {
                throw new ALTANIA_StorageDeviceNotFoundException("Could not open device");
            }

            // Only the latest container is kept; opening a second stream before CloseStream leaves
            // the earlier container without a reference here.
            container = OpenContainer(device, containerName);
            if (!container.FileExists(filename))
            {
                throw new FileNotFoundException("File not found" + filename);
            }
            return container.OpenFile(filename, FileMode.Open, FileAccess.Read);
        }

        //opens the file in the container for writing, replacing any existing file
        public Stream OpenStreamWrite(string containerName, string filename)
        {
            if (device == null || !device.IsConnected)
            {
                throw new ALTANIA_StorageDeviceNotFoundException("Could not open device");
            }

            container = OpenContainer(device, containerName);
            // FileMode.Create truncates an existing file of the same name.
            return container.OpenFile(filename, FileMode.Create);
        }

        //close the stream,
        public void CloseStream(Stream stream)
        {
            if (stream != null)
            {
                stream.Close();
            }
            if (container != null)
            {
                container.Dispose();
            }
        }
        #endregion
        #region internal methods

        /// <summary>
        /// Blocks the calling thread until the container opens; the wait handle is closed after
        /// EndOpenContainer has used the result.
        /// </summary>
        private static StorageContainer OpenContainer(StorageDevice storageDevice, string saveGameName)
        {
            IAsyncResult async = storageDevice.BeginOpenContainer(
                    saveGameName, null, null);
            async.AsyncWaitHandle.WaitOne();
            StorageContainer ret = storageDevice.EndOpenContainer(async);
            async.AsyncWaitHandle.Close();
            return ret;
        }
        #endregion
    }
}
