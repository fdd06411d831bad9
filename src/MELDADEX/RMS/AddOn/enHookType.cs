/*
 * Numbers the sixteen hook events from 0 to 15 as int values, each small enough for the Int16 that
 * hook types are converted to before storage.
 */
namespace MELDADEX.RMS.AddOn
{
    public enum enHookType : int
    {
        PostTransaction = 0,
        PrintReceipt = 1,
        TenderBegin = 2,
        ExportAccounting = 3,
        AddItem = 4,
        RefreshDisplay = 5,
        InitializeTransaction = 6,
        StartPOS = 7,
        QuitPOS = 8,
        SavePurchaseOrder = 9,
        SaveSupplier = 10,
        SaveCustomer = 11,
        StartManager = 12,
        QuitManager = 13,
        SaveItem = 14,
        TenderEnd = 15
    }
}
