// Stand-in for Plugin.Permissions' PermissionStatus enum: the answer to a permission request.
namespace Plugin.Permissions.Abstractions
{
    public enum PermissionStatus
    {
        Denied,
        Granted
    }
}
