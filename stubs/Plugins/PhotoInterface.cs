// Stand-in for the native photo-album bridge: saving copies the image into
// persistentDataPath/Album, the stand-in's album.
using System.IO;
using UnityEngine;

public static class PhotoInterface
{
    public static void SaveImageToPhotosAlbum_W(string readAddr)
    {
        string album = Path.Combine(Application.persistentDataPath, "Album");
        Directory.CreateDirectory(album);
        File.Copy(readAddr, Path.Combine(album, Path.GetFileName(readAddr)), true);
    }
}
