/// <summary>
/// The user profile's levels and states.
/// </summary>
public class ProfileData
{
    public enum UserLevel
    {
        LEVEL_OPEN = 0,
    }

    public enum UserStatus
    {
        USER_NORMAL = 0,
    }
}
