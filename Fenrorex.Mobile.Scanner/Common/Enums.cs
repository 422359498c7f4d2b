/*
 * Shared enumerations for the scanner: message box kinds, dialog callback results, printer
 * document kinds, printing scenarios and sound cues, plus string identifiers for help messages.
 * None of the enums sets explicit values, so each member's number is its position starting at
 * zero, and inserting or reordering members shifts the numbers of those after it.
 */
namespace Fenrorex.Mobile.Scanner.Common
{
    public enum MessageBoxTypes
    {
        Alert,
        Error,
        Information,
        Question,
        Warning,
        /// <summary>
        /// Listed after the general kinds, so its underlying value is 5.
        /// </summary>
        ErrorProductNotFound,
    }

    public enum CallBackTypes
    {
        Ok,
        Cancel,
    }

    /// <summary>
    /// Used as the key type of IConfig.GetUserPrinters.
    /// </summary>
    public enum PrinterType
    {
        /// <summary>
        /// Paragon fiskalny
        /// </summary>
        FiscalReceipt,
        /// <summary>
        /// Faktura fiskalna
        /// </summary>
        FiscalInvoice,
        /// <summary>
        /// Dokument sprzedażowy (WZ, MM)
        /// </summary>
        SalesDocument,
        /// <summary>
        /// Etykieta kurierska
        /// </summary>
        CourierLabel
    }

    /// <summary>
    /// Member names are lower snake case, so ToString returns them as written, for example
    /// verify_packed_done; renaming a member changes that text, and empty, declared last, has value
    /// 14.
    /// </summary>
    public enum PrinterScenario
    {
        unverify_ready,
        verify_ready,
        unverify_finished,
        verify_finished,
        unverify_packed,
        verify_realized,
        unverify_realized,
        verify_packed,
        verify_packed_done,
        unverify_packed_done,
        set_package_number,
        packing,
        verify_order,
        set_all_serial_number,
        empty
    }

    public enum SoundType
    {
        Info,
        Error,
        Success,
        SuccessScanByCamera,
        SuccessIdentifyScannedProd,
        ErrorIdentifyScannedProd
    }
}

namespace Fenrorex.Mobile.Scanner.Common.Popups
{
    /// <summary>
    /// Values are decimal strings from "1" to "41", each unique, with "17" unassigned; being const,
    /// they are compiled into every assembly that uses them.
    /// </summary>
    public static class HelpMessageIdents
    {
        public const string OrderReady = "1";
        public const string OrderReadyVerify = "2";
        public const string OrderPacked = "3";
        public const string OrderPackedVerify = "4";
        public const string OrderRealized = "5";
        public const string OrderRealizedVerify = "6";
        public const string OrderFinish = "7";
        public const string OrderFinishVerify = "8";
        public const string OrderVerify = "9";
        public const string OrderPackage = "10";
        public const string ProductDetails = "11";
        public const string ProductCheckLocation = "12";
        public const string ProductAssignLocation = "13";
        public const string PZNew = "14";
        public const string PZEdit = "15";
        public const string PZVerify = "16";
        public const string Stocktaking = "18";
        public const string SetOrdersSerialNumbers = "19";
        public const string ReturnStatus = "20";
        public const string ReturnVerify = "21";
        public const string PackageOrder = "22";
        public const string MMVerifyIssuance = "23";
        public const string MMVerifyAcceptance = "24";
        public const string MMNew = "25";
        public const string MMEdit = "26";
        public const string PWVerify = "27";
        public const string PWNew = "28";
        public const string PWEdit = "29";
        public const string RWVerify = "30";
        public const string RWNew = "31";
        public const string RWEdit = "32";
        public const string PXVerify = "33";
        public const string PXNew = "34";
        public const string PXEdit = "35";
        public const string RXVerify = "36";
        public const string RXNew = "37";
        public const string RXEdit = "38";
        public const string LocationSku = "39";
        public const string OrderPackedDone = "40";
        public const string OrderPackedDoneVerify = "41";
    }
}
