namespace Aldavo.Common
{
    /// <summary>
    /// Error codes returned by the engines.
    /// </summary>
    public enum AldavoError
    {
        OK = 0,
        NotImplemented = 1,
        NotFound = 2,
        NotCreated = 3,
        BadType = 4,
        ExceptionError = 5,
        AlreadyActive = 6,
        OffLine = 7,
        InitializeError = 8,
        ObjectNull = 9,
        QueueFull = 10,
        QueueNotificationLimit = 11,
        DeviceNotConnected = 12,
        DeviceFileSystemError = 13,
        DeviceConnectionLost = 14,
        IncompatibleClient = 15,
        NeedToConfirmCompatibility = 16,
        NetworkInfoInvalid = 17,
        ClientInfoInvalid = 18,
        SIMCardMissing = 19,
        Quit = 20,
        Overboundaries = 21,
        TimeOut = 22,
        CreateRequestFailed = 23,
        ParseResponseFailed = 24,
        BrowseFailed = 25,
        RequestFailed = 26,
        ResponseFailed = 27,
        GetCatalogsReqFailed = 28,
        GetCatalogsResFailed = 29,
        BrowseCatalogReqFailed = 30,
        BrowseCatalogResFailed = 31,
        GetCatalogChildNodesReqFailed = 32,
        GetCatalogChildNodesResFailed = 33,
        GetPaymentMethodsReqFailed = 34,
        GetPaymentMethodsResFailed = 35,
        MakePaymentReqFailed = 36,
        MakePaymentResFailed = 37,
        ProxyError = 38,
        SendHttpRequestError = 39,
        ReceivingHttpResponseError = 40,
        DownloadFailedError = 41,
        MasterUriNotFoundError = 42,
        ConvertStringToXmlObjectFailed = 43,
        ConvertXMLObjectToStringFailed = 44,
        AlreadyInUse = 45,
        InvalidKey = 46,
        BrowseCatalogsFailed = 47,
        BrowsePCClientConfigurationsFailed = 48,
        GetPaymentMethodsFailed = 49,
        MakePaymentFailed = 50,
        GetHttpResponseFailed = 51,
        InvalidCertificate = 52,
        GetDownloadsFolderPathFailed = 53,
        DeviceRequestUnsupported = 54,
        DeviceOperationFailed = 55,
        DeviceMemoryFull = 56,
        DeviceFolderNotFound = 57,
        QueueClosed = 58,
        CancelOperation = 59,

        // The same errors under the names that the engine (002) uses
        None = OK,
        ID_NOT_FOUND = NotFound,
        Invalid_Argument_Object_Null = ObjectNull,
        Invalid_Arguments_Exception = BadType,
        Implementation_Error = ExceptionError,

        // The same errors under the names that ServerComm (005) uses
        NO_ERROR = OK,
        ErrorNone = OK,
        NONE = OK,
        ALDAVO_ERROR_OK = OK,
        SYSTEM_ERROR = RequestFailed,             // the exchange with the server failed
        GeneralServerCommError = RequestFailed,
        ALDAVO_ERROR_UNABLE_TO_CONNECT_TO_URL = RequestFailed,
        ErrorHttpStatus = RequestFailed,
        ALDAVO_GENERAL_ERROR = RequestFailed,
        HTTP_ERROR = SendHttpRequestError,
        ServerCommHttpConnectionFailed = SendHttpRequestError,
        SERVER_ERROR = ParseResponseFailed,
        CORRUPT_OR_INVALID_XML = ConvertStringToXmlObjectFailed,
        CATALOG_SERVICE_ERROR = CreateRequestFailed,
        APPLICATION_ERROR = GetCatalogsResFailed,      // the server answered with errors
        ServerCommGetCatalogsFailed = GetCatalogsResFailed,
        ServerCommBrowseCatalogChildNodesFailed = GetCatalogChildNodesResFailed,
        ALDAVO_ERROR_SERVER_ERROR_CODE_PRESENT = GetPaymentMethodsResFailed,
        ServerCommBrowseCatalogFailed = BrowseCatalogsFailed,
        ServerCommBrowsePCClientConfigurationFailed = BrowsePCClientConfigurationsFailed,
        ServerCommGetPaymentMethodsFailed = GetPaymentMethodsFailed,
        ServerCommMakePaymentFailed = MakePaymentFailed,
        ServerCommGetHttpResponseFailed = GetHttpResponseFailed,
        ServerCommInvalidCertificate = InvalidCertificate,
        COMMUNICATION_CANCELED = CancelOperation,
        MASTER_NOT_AVAILABLE = MasterUriNotFoundError,
        UNSUPPORTED_DEVICE = IncompatibleClient,
        InvalidConfig = IncompatibleClient,
        ErrorNodeNotFound = NotFound
    }

    /// <summary>
    /// Message type bits kept in the upper part of a message number.
    /// </summary>
    public enum AldavoMessageType : ulong
    {
        EngineCommandMsg = 0x00000000,
        UiCommandMsg = 0x10000000,
        PhoneCommandMsg = 0x20000000,
        ServerCommandMsg = 0x30000000,
        DbCommandMsg = 0x40000000,
        CacheCommandMsg = 0x50000000,
        NotificationMsg = 0x60000000,
        SystemErrorMsg = 0xE0000000,
        MessageTypeMask = 0xF0000000
    }
}
