/// <summary>
/// An Android runtime permission, by its manifest name.
/// </summary>
public class AndroidPermission
{
    /// <summary>
    /// The manifest name the permission is requested by, for example android.permission.CAMERA.
    /// </summary>
    public string permissionValue;

    /// <summary>
    /// Protected, so outside subclasses the only instances are the static fields below.
    /// </summary>
    protected AndroidPermission(string value)
    {
        permissionValue = value;
    }

    /// <summary>
    /// Static but not readonly, so each can be reassigned at run time.
    /// </summary>
    public static AndroidPermission CAMERA = new AndroidPermission("android.permission.CAMERA");
    public static AndroidPermission READ_EXTERNAL_STORAGE = new AndroidPermission("android.permission.READ_EXTERNAL_STORAGE");
    public static AndroidPermission WRITE_EXTERNAL_STORAGE = new AndroidPermission("android.permission.WRITE_EXTERNAL_STORAGE");
    public static AndroidPermission CALL_PHONE = new AndroidPermission("android.permission.CALL_PHONE");
}
