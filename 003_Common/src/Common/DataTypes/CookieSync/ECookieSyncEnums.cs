namespace Common.DataTypes.CookieSync
{
    public enum ETargetBrowser
    {
        MINI_VIEW,
        LANDING_VIEW,
        BOTH,
        NONE,

        // Names used by the engine (002): the browsers to update after a cookie change
        IE = BOTH,
        Firefox = LANDING_VIEW,
        Miniview = MINI_VIEW,
        None = NONE,

        // Names used by the UI (004): the Home mini view, the My Nokia page, both
        eDownloadsMiniView = MINI_VIEW,
        eDownloads = LANDING_VIEW,
        eBoth = BOTH
    };

    public enum ECookieSource
    {
        COOKIE_SOURCE_CDB,
        COOKIE_SOURCE_LANDING_VIEW,
        COOKIE_SOURCE_MINI_VIEW,

        // Names used by the engine (002)
        Preminet = COOKIE_SOURCE_CDB,
        IE = COOKIE_SOURCE_MINI_VIEW,
        Firefox = COOKIE_SOURCE_LANDING_VIEW,

        // Names used by the UI (004)
        ECookieSourcePreminet = COOKIE_SOURCE_MINI_VIEW,
        ECS_MyNokia = COOKIE_SOURCE_LANDING_VIEW
    }
	
}
