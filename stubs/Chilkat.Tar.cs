// Stand-in for Chilkat's Tar component (not served), a locked component: no unlock code is valid
// here, so UnlockComponent refuses and the locked component writes nothing.
namespace Chilkat
{
    public class Tar
    {
        public string WriteFormat { get; set; }

        public bool UnlockComponent(string unlockCode)
        {
            return false;
        }

        public bool AddDirRoot(string dirPath)
        {
            return false;
        }

        public bool WriteTarGz(string tarGzPath)
        {
            return false;
        }
    }
}
