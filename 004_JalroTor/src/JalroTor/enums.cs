namespace JalroTor
{
    public enum ButtonId
    {
        EHome = 0,

        ECatalogs,
        EGuidesManuals,
        EMyDownloads,
        EMyNokia,
        EGetConnected,

        ECopyToPC,
        ECopyToMobile,
        EDelete,
        EBuy,
        ENext,
        EBack,
        ECancel,
        EImage,
        EPreview,
        ESizer,
        EOnlineIcon,
        ECommit,
        EDownload,    
        EMobileTab,
        EPCTab,
        EDownloadHistoryTab,
        EManageSubscriptionsTab,
        EOk,
        EView,
        EUpdate,
        ESMSPurchase,
        ECreditCardPurchase,
        EAccountPurchase,
        ESubscriptionPurchase,
        EDirectPurchase,
        ENone,
        ERenew,
        ETerminate,
        EAccept,
        EDecline,
        EFavorites,
        EPurchaseOption,
        ECustomPurchase,
        ELock,
        ESettings
    }

    internal enum UpdateTypes
    {
        UT_BATCH,
        UT_ITEM
    }
    public enum DrawMode
    {
        ENormal,
        ETile,
        EStrech,
        ESolidColor,
        ENone

    }
    public enum GradientType
    {
        ELinearTwoColors,
        ELinearThreeColors
    }
    public enum ShowMode
    {
        EModeList,
        EModeGrid
    }

    public enum SizeMode
    {
        EModeBig,
        EModeSmall
    }

    public enum ViewMode
    {
        EModeNormal,
        EModeIcon
    }

    public enum ConnectionType
    {
        EInfrared,
        EBluetooth,
        EUsb,
        ENotSupported
    }

    public enum EDevicePathKey
    {
        Images,
        Videos,
        DigitalSounds,
        SimpleSounds,
        Games,
        Others,
        MCImages,
        MCVideos,
        MCDigitalSounds,
        MCSimpleSounds,
        MCGames,
        MCOthers,
        HDImages,
        HDVideos,
        HDDigitalSounds,
        HDSimpleSounds,
        HDGames,
        HDOthers,
        PhoneMemoryRoot,
        MemoryCardRoot,
        Applications,
        HardDiskRoot,
        Sounds,     
        MCSounds,
        HDSounds
	}

    public enum VirtualType
    {
        EButton,
        ECheckbox,
        EToggleButton,
        ERadioButton,
        EIconButton,
        EOther,
        EPlusMinus
    }

    public enum SKINNINGMODE
    {
        EWindows,
        EThemed,
        ESkinned,

        // Other spellings of the same modes
        EDefault = EWindows,
        COMPONENTS_DISABLED = EWindows,
        STANDARD = EWindows,
        EDisabled = EWindows,
        ENone = EWindows,
        ENotSkinned = EWindows,
        Windows = EWindows,
        ENoCaret = ESkinned,
        EFull = ESkinned,
        ERendering = ESkinned
    }

    public enum OverlayIcon
    {
        ENone = -1,
        EService = 0,
        EProtected = EService,
        EMobile,
        EPC
    }

    public enum ObjectState
    {
        ENormal,
        EHover,
        EPushed,
        EDimmed,
        EPushedHover
    }

    public enum SkinProgressBarMode
    {
        EContinous,
        EBlock,
        EAnimated
    }

    public enum SkinProgressBarType
    {
        EVertical,
        EHorizontal
    }

    public enum SkinIconButtonType
    {
        ESmall,
        EBig
    }

    public enum TextBoxType
    {
        EAny,
        ENotEmpty,
        ECreditCardNumber,
        ECreditCardExpMonth,
        ECreditCardExpYear
    }

    public enum ButtonGroupMode
    {
        EModeTopToBottom,
        EModeLeftToRight
    }

    public enum SystemButtonId
    {
        EIdClose,
        EIdMaximize,
        EIdRestore,
        EIdMinimize
    }

    public enum PanelId
    {
        EPurchaseOptions,
        ESelectPayment,
        EShowDisclaimer,
        EConfirmation,
        EReceipt,
        ESelectPaymentInfo = EPurchaseOptions
    }

    public enum PreminetCommands_e : ulong
    {
        CMD_CATALOG_BROWSE = (ulong)global::Aldavo.Common.Queueing.ECommandNumber.SCBrowseCatalogChildNodes
    }

    /// <summary>
    /// A download's end status as its listeners get it (the uint of Common.EDownloadStatus).
    /// </summary>
    public enum EFileDownloadStatus
    {
        EFinished = (int)global::Common.EDownloadStatus.OK,
        ENetworkError = (int)global::Common.EDownloadStatus.Failed,
        EClientError = (int)global::Common.EDownloadStatus.PostProcessFailed
    }

    /// <summary>
    /// Indexes of a catalog panel's controls (SkinNodeGroup's list of controls).
    /// </summary>
    public static class ECatalogPanelControl
    {
        public const int CheckBox = 0;
    }

    

    public enum SystemObjectState
    {
        EStateNormal,
        EStateHover,
        EStatePushed,
        EStateDimmed
    }

    public enum BackgroundRenderingDirection
    {
        ELeftToRight,
        ETopToBottom
    }

    public enum UiCmdMsg : ulong
    {
        SetUiReady,
        RequestDeviceList,
        RequestEntitys,
        RequestChildNodes,
        RequestSCBrowseCatalog,
        RequestPaymentMethods,
        SendPurchaseConfirmation,
        SetActiveDevice,
        RequestDeviceFileListning,
        RequestGetCatalogs,
        ReguestPCClientConfigurations,
        TransferFile,
        RequestMemoryStatus,
        PurchaseProcessed,
        DevicePaths,
        QuitApplication,
        DeleteFile,
        ListApplications,
        UninstallApplication,
        SetAsWallpaper,
        SetAsRingtone,
        SetAsTheme      
    }
}
