/*
 * Declares the enums shared across the library: app, device and connection states, roles, check-in
 * and authentication outcomes, cloning, default text values, field and form properties, font
 * styles and export status. Most members have explicit numbers, so each member's stored number
 * stays fixed. FormPropertyWriteable instead takes its numbers from declaration order.
 * CheckInState is the only enum marked Flags.
 */
namespace Priveno.Net.Fp
{
  public enum AppNames
  {
    MIG = 0,
    BIG = 1,
    WebPortal = 2,
    AdminPortal = 3
  }

  public enum AppRoles
  {
    AppUsers = 0,
    Auditors = 1,
    Designers = 2,
    Exporters = 3,
    Managers = 4,
    Publishers = 5
  }

  public enum AppState
  {
    None = 0,
    ConnectionSettingsRequired = 1,
    SystemKeyRequired = 2,
    DeviceRegistrationRequired = 3,
    ServerLoginRequired = 4,
    LoginRequired = 5,
    LoggedIn = 6,
    TimedOut = 7,
    LoginFailed = 8,
    LoginError = 9,
    Exiting = 10,
    Stunned = 11,
    Disabled = 12
  }

  public enum AuthenticationResult
  {
    None = 0,

    Authenticated = 1,

    InvalidUserNameOrCredential = 2,

    InvalidToken = 3,

    TimedOutToken = 4,
  }

  /// <summary>
  /// Each member after None is a distinct power of two, so several can be combined. For example, Ok
  /// | AppUpdateAvailable | Alert is 1 + 2 + 32 = 35, and a bitwise AND or HasFlag tests each part.
  /// </summary>
  [System.Flags]
  public enum CheckInState
  {
    None = 0,

    Ok = 1,

    AppUpdateAvailable = 2,

    NewConfigAvailable = 4,

    UserProfileUpdated = 8,

    PasswordChanged = 16,

    Alert = 32,

    CallHome = 64,

    Stunned = 128,

    Disabled = 256
  }

  public enum CloneMode
  {
    Overwrite = 0,

    Append = 1,

    Allowed = 2
  }

  public enum CloneResponse
  {
    Pass = 0,

    InsufficientSpaceError = 1,

    NoMatchError = 2,

    AmbiguousMatchError = 3
  }

  public enum DefaultTextValue
  {
    DateTimeNow = 0,

    DateNow = 1,

    TimeNow = 2
  }

  public enum DeviceRegState
  {
    None = 0,
    Unregistered = 1,
    Failed = 2,
    Registered = 3,
    Stunned = 4,
    Disabled = 5
  }

  /// <summary>
  /// Each member has an explicit number, running 0 to 21 in declaration order.
  /// </summary>
  public enum FieldProperty
  {
    CODE = 0,
    CTXT = 1,
    CVAL = 2,
    EMBD = 3,
    FCHK = 4,
    FTS = 5,
    FTXT = 6,
    IFRM = 7,
    IMAG = 8,
    IVAL = 9,
    MCHK = 10,
    MFIL = 11,
    MID = 12,
    MTYP = 13,
    RIDX = 14,
    RTXT = 15,
    SIGD = 16,
    SIGI = 17,
    SFRM = 18,
    SID = 19,
    SKSHA = 20,
    TRAN = 21
  }

  /// <summary>
  /// No member has an explicit value, so None is 0 and each later member is one more than the one
  /// before, which puts LockLocationAccuracyM at 45. Inserting or reordering members changes the
  /// number of every member after that point.
  /// </summary>
  public enum FormPropertyWriteable
  {
    None,
    AcceptDateTimeLocal,
    AcceptDateTimeUtc,
    AcceptDateTimeMigUtc,
    AcceptGpsRaw,
    AcceptLatitude,
    AcceptLongitude,
    AcceptReason,
    ClonedFromId,
    CreateDateTimeLocal,
    CreateDateTimeUtc,
    CreateDateTimeMigUtc,
    CreateGpsRaw,
    CreateLatitude,
    CreateLongitude,
    CreateReason,
    Device,
    FormDescription,
    FormId,
    FormRef,
    FormState,
    LockDateTimeLocal,
    LockDateTimeUtc,
    LockDateTimeMigUtc,
    LockGpsRaw,
    LockLatitude,
    LockLongitude,
    LockReason,
    ParentId,
    ParentFieldIndex,
    SearchId,
    SearchStateData,
    SearchFormDefId,
    ShareId,
    TargetLatitudeWgs84,
    TargetLongitudeWgs84,
    TargetAddress,
    Title,
    User,
    UserEmail,
    UserId,
    Value,
    ValueUnit,
    AcceptLocationAccuracyM,
    CreateLocationAccuracyM,
    LockLocationAccuracyM
  }

  /// <summary>
  /// Values are sums of Bold = 1, Italic = 2 and Underline = 4; for example, UnderlineBoldItalic is
  /// 4 + 1 + 2 = 7. The enum is not marked Flags, so each combination is listed as its own member.
  /// </summary>
  public enum FpFontStyle
  {
    Regular = 0,   // Normal Font No Attributes
    Bold = 1,      // Bold Font
    Italic = 2,    // Italic Font
    BoldItalic = 3,   // Bold Italic
    Underline = 4,   // Underline
    UnderlineBold = 5, // Underline Bold
    UnderlineItalic = 6, // Underline Italic
    UnderlineBoldItalic = 7 // Underline Bold italic
  }

  public enum ConnectionState
  {
    None = 0,
    Unverified = 1,
    Verified = 2
  }

  public enum ExportQueueStatus
  {
    Unqueued = 0,
    Queuing = 1,
    Queued = 2,
    Failed = 3
  }

  public enum ExportStatus
  {
    Unexported = 0,
    Exporting = 1,
    Exported = 2,
    Failed = 3,
    AwaitingRetry = 4,
    Processed = 5
  }


}
