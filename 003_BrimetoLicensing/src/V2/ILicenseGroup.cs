/*
 * Contract for the licenses held for one application and user, with group-level expiry, issue and
 * fetch-age figures, messages, and device-locking details.
 */
using System.Collections.Generic;
namespace Brimeto.Licensing.V2
{
    public interface ILicenseGroup
    {
        string AppID { get; }

        string UserTID { get; }

        bool HasExpired { get; }

        IList<ILicenseInfo> Licenses { get; }

        IList<Message> Messages { get; }

        string Expires { get; }

        string Issued { get; }

        int DaysSinceLastFetched();

        int DaysUntilExpired();

        bool IsAppKnown(string callingPackage);

        bool IsFieldLockedToDevice { get; }

        string FieldLockedEndDate { get; }

        int MaxFieldLockingAllowanceInDays { get; }
    }
}
