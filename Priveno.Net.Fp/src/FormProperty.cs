/*
 * Names the form properties that IFpExportForm.GetFormProperty(FormProperty) can read; the string
 * overload takes a property name instead. Each group of date, time, position, accuracy and reason
 * values covers an accept, create or lock event, and target coordinates are named for the WGS 84
 * datum.
 */
namespace Priveno.Net.Fp
{
    public enum FormProperty
    {
        None = 0,
        AcceptDateLocal = 1,
        AcceptDateTimeLocal = 2,
        AcceptDateTimeUtc = 3,
        AcceptDateUtc = 4,
        AcceptTimeLocal = 5,
        AcceptTimeUtc = 6,
        AcceptLatitude = 7,
        AcceptLongitude = 8,
        AcceptReason = 9,
        AccessLevel = 10,
        AltFormName = 11,
        ClonedFromId = 12,
        CreateDateLocal = 13,
        CreateDateTimeLocal = 14,
        CreateDateTimeUtc = 15,
        CreateDateUtc = 16,
        CreateTimeLocal = 17,
        CreateTimeUtc = 18,
        CreateLatitude = 19,
        CreateLongitude = 20,
        CreateReason = 21,
        Device = 22,
        FormDefId = 23,
        FormDescription = 24,
        FormId = 25,
        FormInits = 26,
        FormName = 27,
        FormRef = 28,
        FormState = 29,
        LockDateLocal = 30,
        /// <summary>
        /// LockDateUtc sits at 31, ahead of the LockDateTime pair, unlike the Accept and Create
        /// groups; code that works by number must not assume the same layout in every group.
        /// </summary>
        LockDateUtc = 31,
        LockDateTimeLocal = 32,
        LockDateTimeUtc = 33,
        LockTimeLocal = 34,
        LockTimeUtc = 35,
        LockLatitude = 36,
        LockLongitude = 37,
        LockReason = 38,
        ParentId = 39,
        ParentFieldIndex = 40,
        ProtectiveMarking = 41,
        RetentionPeriodDays = 42,
        SearchId = 43,
        SearchFormDefId = 44,
        SearchStateData = 45,
        ShareId = 46,
        TargetLatitudeWgs84 = 47,
        TargetLongitudeWgs84 = 48,
        TargetAddress = 49,
        Title = 50,
        User = 51,
        UserEmail = 52,
        UserId = 53,
        Value = 54,
        ValueUnit = 55,
        /// <summary>
        /// The three accuracy values take 56 to 58 at the end rather than slots beside their
        /// groups, so a new name gets the next free number.
        /// </summary>
        AcceptLocationAccuracyM = 56,
        CreateLocationAccuracyM = 57,
        LockLocationAccuracyM = 58
    }
}
