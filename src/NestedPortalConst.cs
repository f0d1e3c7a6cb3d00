/// <summary>
/// Constant string keys for nested portal world-cache entries and portal lists; every reader and
/// writer of an entry must use the same exact string.
/// </summary>
public static class NestedPortalConst 
{
    public const string WORLD_CACHE_ASSOCIATED_PERSIST_CREATE = "AssociatedPersistCreate";
    public const string WORLD_CACHE_PERSIST_BYTES = "NestedProtalPersistCache";
    public const string WORLD_CACHE_LAST_ID = "NestedProtalLastID";
    public const string WORLD_CACHE_LAST_TYPE = "NestedProtalLastType";

    public const string NESTED_PORTALS = "NestedPortals";
    public const string DYNAMIC_NESTED_PORTALS = "DynamicNestedPortals";
}
