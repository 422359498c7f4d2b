// Stand-in for Plugin.Permissions' Permission enum: the permissions the app asks for.
namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Storage
    }
}
