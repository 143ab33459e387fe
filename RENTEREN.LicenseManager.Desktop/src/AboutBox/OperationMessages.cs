/*
 * Supplies the display text for the outcome of each license operation, keyed by an enum of
 * operation results. The dictionary is filled once, when the static class is initialized, by
 * calling one string table accessor per result, so each text is fixed at that moment and later
 * changes to what the accessors return are not reflected. Every enum member has exactly one entry,
 * and most operations come as a Success and Failed pair kept side by side in the same order as the
 * enum. A caller looks up a text by its MessageID, and the dictionary indexer throws
 * KeyNotFoundException for a member added without a matching entry.
 */
using App.Strings;
using System.Collections.Generic;

namespace AboutBox
{
    /// <summary>
    /// Message texts of the license operations.
    /// </summary>
    internal static class OperationMessages
    {
        /// <summary>
        /// Message text of each operation result.
        /// </summary>
        public static IDictionary<MessageID, string> MessageTexts = new Dictionary<MessageID, string>()
        {
            { MessageID.InitializeLicenseServiceOperationSuccess, StringTable.StringEntry273() },
            { MessageID.InitializeLicenseServiceOperationFailed, StringTable.StringEntry274() },
            { MessageID.DetectWriteFilterOperation, StringTable.StringEntry275() },
            { MessageID.SynchronizeOperationSuccess, StringTable.StringEntry276() },
            { MessageID.SynchronizeOperationFailed, StringTable.StringEntry277() },
            { MessageID.InquireOperationSuccess, StringTable.StringEntry278() },
            { MessageID.InquireOperationFailed, StringTable.StringEntry279() },
            { MessageID.ActivateOperationSuccess, StringTable.StringEntry280() },
            { MessageID.ActivateOperationFailed, StringTable.StringEntry281() },
            { MessageID.DeactivateOperationSuccess, StringTable.StringEntry282() },
            { MessageID.DeactivateOperationFailed, StringTable.StringEntry283() },
            { MessageID.CreateActivateRequestOperationSuccess, StringTable.StringEntry284() },
            { MessageID.CreateActivateRequestOperationFailed, StringTable.StringEntry285() },
            { MessageID.CreateDeactivateRequestOperationSuccess, StringTable.StringEntry286() },
            { MessageID.CreateDeactivateRequestOperationFailed, StringTable.StringEntry287() },
            { MessageID.SendActivateRequestOperationSuccess, StringTable.StringEntry288() },
            { MessageID.SendActivateRequestOperationFailed, StringTable.StringEntry289() },
            { MessageID.SendDeactivateRequestOperationSuccess, StringTable.StringEntry290() },
            { MessageID.SendDeactivateRequestOperationFailed, StringTable.StringEntry291() },
            { MessageID.LoadActivateResponseOperationSuccess, StringTable.StringEntry292() },
            { MessageID.LoadActivateResponseOperationFailed, StringTable.StringEntry293() },
            { MessageID.LoadDeactivateResponseOperationSuccess, StringTable.StringEntry294() },
            { MessageID.LoadDeactivateResponseOperationFailed, StringTable.StringEntry295() },
            { MessageID.RemoveActivatingActivationIDOperationSuccess, StringTable.StringEntry296() },
            { MessageID.RemoveActivatingActivationIDOperationFailed, StringTable.StringEntry297() },
            { MessageID.RemoveDeactivatingActivationIDOperationSuccess, StringTable.StringEntry298() },
            { MessageID.RemoveDeactivatingActivationIDOperationFailed, StringTable.StringEntry299() },
            { MessageID.SaveOperationSuccess, StringTable.StringEntry300() },
            { MessageID.SaveOperationFailed, StringTable.StringEntry301() },
            { MessageID.RemoveOperationSuccess, StringTable.StringEntry302() },
            { MessageID.RemoveOperationFailed, StringTable.StringEntry303() },
            { MessageID.FetchDeviceIDOperationSucess, StringTable.StringEntry304() },
            { MessageID.FetchDeviceIDOperationFailed, StringTable.StringEntry305() },
            { MessageID.ActivateProxyOperationSuccess, StringTable.StringEntry306() },
            { MessageID.ActivateProxyOperationFailed, StringTable.StringEntry307() },
            { MessageID.DeactivateProxyOperationSuccess, StringTable.StringEntry308() },
            { MessageID.DeactivateProxyOperationFailed, StringTable.StringEntry309() },
            { MessageID.ActivateUSBOperationSuccess, StringTable.StringEntry310() },
            { MessageID.ActivateUSBOperationFailed, StringTable.StringEntry311() },
        };

        /// <summary>
        /// Identifies the result of a license operation.
        /// </summary>
        public enum MessageID
        {
            /// <summary>
            /// No member sets an explicit value, so values are assigned from zero in declaration
            /// order: this member is 0, its Failed partner is 1 and DetectWriteFilterOperation is
            /// 2. Inserting a member shifts every value after it, which matters wherever these
            /// values are stored or cast to integers.
            /// </summary>
            InitializeLicenseServiceOperationSuccess,
            InitializeLicenseServiceOperationFailed,
            /// <summary>
            /// Unlike its neighbours, this result has no Success or Failed variant, so a single
            /// text covers it and the pairs that follow start at value 3.
            /// </summary>
            DetectWriteFilterOperation,
            SynchronizeOperationSuccess,
            SynchronizeOperationFailed,
            InquireOperationSuccess,
            InquireOperationFailed,
            ActivateOperationSuccess,
            ActivateOperationFailed,
            DeactivateOperationSuccess,
            DeactivateOperationFailed,
            CreateActivateRequestOperationSuccess,
            CreateActivateRequestOperationFailed,
            CreateDeactivateRequestOperationSuccess,
            CreateDeactivateRequestOperationFailed,
            SendActivateRequestOperationSuccess,
            SendActivateRequestOperationFailed,
            SendDeactivateRequestOperationSuccess,
            SendDeactivateRequestOperationFailed,
            LoadActivateResponseOperationSuccess,
            LoadActivateResponseOperationFailed,
            LoadDeactivateResponseOperationSuccess,
            LoadDeactivateResponseOperationFailed,
            /// <summary>
            /// These results about removing an activation ID that is activating or deactivating are
            /// separate keys from RemoveOperationSuccess and RemoveOperationFailed further down,
            /// and each of the four maps to its own text.
            /// </summary>
            RemoveActivatingActivationIDOperationSuccess,
            RemoveActivatingActivationIDOperationFailed,
            RemoveDeactivatingActivationIDOperationSuccess,
            RemoveDeactivatingActivationIDOperationFailed,
            SaveOperationSuccess,
            SaveOperationFailed,
            RemoveOperationSuccess,
            RemoveOperationFailed,
            /// <summary>
            /// The member is used exactly as declared, including this spelling, and the dictionary
            /// key names the same identifier, so renaming it means changing both places together.
            /// </summary>
            FetchDeviceIDOperationSucess,
            FetchDeviceIDOperationFailed,
            ActivateProxyOperationSuccess,
            ActivateProxyOperationFailed,
            DeactivateProxyOperationSuccess,
            DeactivateProxyOperationFailed,
            /// <summary>
            /// The last pair holds the highest values, 37 and 38, which gives 39 members in all and
            /// matches the 39 dictionary entries, StringEntry273 through StringEntry311.
            /// </summary>
            ActivateUSBOperationSuccess,
            ActivateUSBOperationFailed,
        }
    }
}
