namespace Common.DataTypes.CookieSync
{
    public enum ETargetBrowser
    {
        MINI_VIEW,
        LANDING_VIEW,
        BOTH,
        NONE
    };

    public enum ECookieSource
    {
        COOKIE_SOURCE_CDB,
        COOKIE_SOURCE_LANDING_VIEW,
        COOKIE_SOURCE_MINI_VIEW
    }
	
}
