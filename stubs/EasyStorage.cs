/*
 * Stand-in for EasyStorage, the small library that let a game pick a storage device and save to
 * it. The device here is this machine's disk (see Storage.cs), which is always there: asking for a
 * device selects it at the next update, and it is never cancelled or disconnected. Files are read
 * and written through the stream callbacks that the game hands in.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace EasyStorage
{
    public enum Language
    {
        English
    }

    public static class EasyStorageSettings
    {
        /// <summary>
        /// The device needs no prompts here, so there is no text to translate.
        /// </summary>
        public static void SetSupportedLanguages(params Language[] languages)
        {
        }
    }

    public delegate void FileAction(Stream stream);

    public interface ISaveDevice
    {
        bool FileExists(string containerName, string fileName);
        bool Save(string containerName, string fileName, FileAction saveAction);
        bool Load(string containerName, string fileName, FileAction loadAction);
        bool Delete(string containerName, string fileName);
    }

    public enum SaveDeviceEventResponse
    {
        Nothing,
        Prompt,
        Force
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public class SharedSaveDevice : ISaveDevice, IGameComponent, IUpdateable
    {
        bool promptRequested;

        public event EventHandler DeviceSelected;
        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        public event EventHandler<SaveDeviceEventArgs> DeviceReselectPromptClosed;
        public event EventHandler<EventArgs> EnabledChanged;
        public event EventHandler<EventArgs> UpdateOrderChanged;

        public bool Enabled
        {
            get { return true; }
        }

        public int UpdateOrder
        {
            get { return 0; }
        }

        public void Initialize()
        {
        }

        public void PromptForDevice()
        {
            promptRequested = true;
        }

        public void Update(GameTime gameTime)
        {
            if (promptRequested)
            {
                promptRequested = false;
                if (DeviceSelected != null)
                    DeviceSelected(this, EventArgs.Empty);
            }
        }

        public bool FileExists(string containerName, string fileName)
        {
            return new StorageContainer(containerName).FileExists(fileName);
        }

        public bool Save(string containerName, string fileName, FileAction saveAction)
        {
            using (Stream stream = new StorageContainer(containerName).OpenFile(fileName, FileMode.Create))
                saveAction(stream);
            return true;
        }

        public bool Load(string containerName, string fileName, FileAction loadAction)
        {
            StorageContainer container = new StorageContainer(containerName);
            if (!container.FileExists(fileName))
                return false;
            using (Stream stream = container.OpenFile(fileName, FileMode.Open))
                loadAction(stream);
            return true;
        }

        public bool Delete(string containerName, string fileName)
        {
            StorageContainer container = new StorageContainer(containerName);
            if (!container.FileExists(fileName))
                return false;
            container.DeleteFile(fileName);
            return true;
        }
    }
}
