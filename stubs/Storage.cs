/*
 * Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage: the console's storage device. Here the
 * device is this machine's disk, and a title's storage container is a real folder of that name
 * under the user's data folder ($XDG_DATA_HOME, or ~/.local/share), so that what is saved lasts
 * from one run to the next.
 */
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageContainer
    {
        public StorageContainer(string name)
        {
            Path = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), name);
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }

        public bool FileExists(string file)
        {
            return File.Exists(System.IO.Path.Combine(Path, file));
        }

        public Stream OpenFile(string file, FileMode mode)
        {
            return File.Open(System.IO.Path.Combine(Path, file), mode);
        }

        public void DeleteFile(string file)
        {
            File.Delete(System.IO.Path.Combine(Path, file));
        }
    }
}
