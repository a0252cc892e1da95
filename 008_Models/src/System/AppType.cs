/*
 * Lists app categories; declared in System, so it resolves without a using directive.
 */
namespace System
{
    public enum AppType
    {
        None,
        User,
        Admin,
        Favorites,
        Menu,
        Citrix,
    }
}
