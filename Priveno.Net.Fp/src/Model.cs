/*
 * Declares the model contracts as interfaces and enums. None of them carries behaviour; they fix
 * member shapes and value sets. Result sets hold records by string key and records hold fields by
 * string key, with a string property bag at each of the three levels. Many settable members are
 * paired with a get-only MaxLength or Max member that states a limit. Most of the enums leave
 * their values to the compiler, so the first member is 0 and is also the enum's default value.
 */
namespace Priveno.Net.Fp {

    /// <summary>
    /// Each settable member here is marked as a data member. The get-only MaxLength and Max
    /// companions carry no such marking, so they are limits to read and not values to store.
    /// </summary>
    public interface IFpPrintDef {
        [System.Runtime.Serialization.DataMemberAttribute()]
        int PrintDefId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        int FieldDefId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        decimal FormDefId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        int PrintOrderId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        string PrintFixedImage { get; set; }
        /// <summary>
        /// Implementers report the longest PrintFixedImage they accept. Nothing in the interface
        /// makes the setter enforce it.
        /// </summary>
        int PrintFixedImageMaxLength { get; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        string PrintPreText { get; set; }
        int PrintPreTextMaxLength { get; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        string PrintIfEmpty { get; set; }
        int PrintIfEmptyMaxLength { get; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        string PrintIfYesOrPop { get; set; }
        int PrintIfYesOrPopMaxLength { get; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        string PrintIfNo { get; set; }
        int PrintIfNoMaxLength { get; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        string PrintPostText { get; set; }
        int PrintPostTextMaxLength { get; }

        /// <summary>
        /// Count of carriage returns, capped by PrintCrCountMax. PrintFormFeed below has no
        /// matching limit because it is a flag.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        int PrintCrCount { get; set; }
        int PrintCrCountMax { get; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        bool PrintFormFeed { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        int FontSize { get; set; }
        int FontSizeMax { get; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        bool IsBold { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        bool IsItalic { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        bool IsUnderlined { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        bool IsChecksumShown { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        bool IsImageShown { get; set; }

        /// <summary>
        /// These two ints choose the next step by outcome. A yes or populated value follows
        /// NextIfYesOrPop, and a no or empty value follows NextIfNoOrEmpty.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        int NextIfYesOrPop { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        int NextIfNoOrEmpty { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        bool IsInvisible { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        FormProperty PrintFormProperty { get; set; }

        /// <summary>
        /// CompareTo is declared here directly, not through IComparable. Sorting code that expects
        /// IComparable will not find it through this interface alone.
        /// </summary>
        int CompareTo(object obj);
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// A record holds its own string properties plus its fields keyed by string. Both dictionaries
    /// are settable, so the whole collection can be swapped as well as edited.
    /// </summary>
    public interface IFpRecord {

        System.Collections.Generic.Dictionary<string, string> Properties { get; set; }
        System.Collections.Generic.Dictionary<string, IFpRecordField> Fields { get; set; }

    }
}
namespace Priveno.Net.Fp {
    /// <summary>
    /// A field carries only a string-to-string property bag, the innermost level below records and
    /// result sets.
    /// </summary>
    public interface IFpRecordField {
        System.Collections.Generic.Dictionary<string, string> Properties { get; set; }

    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// The four lists are marked for serialization. The two get-only flags are explicitly ignored,
    /// so they are never written out and only report this instance's serialization history.
    /// </summary>
    public interface IFpRefData {
        [System.Runtime.Serialization.DataMemberAttribute()]
        System.Collections.Generic.IList<string> UserGroups { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        System.Collections.Generic.IList<IFpSettingTemplate> ApplicationSettings { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        System.Collections.Generic.IList<IFpExportConnectorRegistration> ExportConnectors { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        System.Collections.Generic.IList<IFpSettingTemplate> ExportConnectorSettings { get; set; }
        [System.Runtime.Serialization.IgnoreDataMemberAttribute()]
        bool WasSerialized { get; }
        [System.Runtime.Serialization.IgnoreDataMemberAttribute()]
        bool WasDeserialized { get; }
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// Records are keyed by string like fields inside a record, giving a two-level tree of property
    /// bags.
    /// </summary>
    public interface IFpResultSet {
        System.Collections.Generic.Dictionary<string, string> Properties { get; set; }
        System.Collections.Generic.Dictionary<string, IFpRecord> Records { get; set; }

        /// <summary>
        /// Validate returns void, so its outcome is not reported through a return value.
        /// GenerateAuthCode takes the same crypto provider and shared key, plus a timestamp string.
        /// </summary>
        void Validate(IFpDateTimeProvider dateTimeProvider, IFpCryptoCompClientProvider cryptoComp, string sharedKey, bool checkTimestamp);
        string GenerateAuthCode(string timestamp, IFpCryptoCompClientProvider cryptoComp, string sharedKey);
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// One named role with five independent permission flags. RoleNameMaxLength bounds the name.
    /// </summary>
    public interface IFpRoleAllocation {
        string RoleName { get; set; }
        int RoleNameMaxLength { get; }
        bool CanBrowse { get; set; }
        bool CanCreate { get; set; }
        bool CanRead { get; set; }
        bool CanUpdate { get; set; }
        bool CanDelete { get; set; }
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// Holds a signature with the public key for it, plus a second signature and public key from an
    /// authority, named by AuthorityKeyIdentifier. All byte arrays are settable references.
    /// </summary>
    public interface IFpRsaSignature {
        string UserName { get; set; }
        string Device { get; set; }
        IFpDateTime SignatureDateTime { get; set; }
        byte[] Signature { get; set; }
        byte[] PublicKey { get; set; }
        byte[] AuthoritySignature { get; set; }
        byte[] AuthorityPublicKey { get; set; }
        string AuthorityKeyIdentifier { get; set; }
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// SectionOrderId is separate from SectionId, so display order can change without renumbering
    /// sections.
    /// </summary>
    public interface IFpSectionDef {
        int SectionId { get; set; }
        string SectionName { get; set; }
        int SectionNameMaxLength { get; }
        int SectionOrderId { get; set; }
    }
}
namespace Priveno.Net.Fp {
    /// <summary>
    /// With no access modifier this interface is internal, visible only inside its own assembly,
    /// unlike the public interfaces around it.
    /// </summary>
    interface IFpSession {
        IFpApp App { get; set; }
        IFpUser UserProfile { get; set; }
        IFpConfig Config { get; set; }
        System.Collections.Generic.List<IFpFormSummary> FormSummaries { get; set; }

        AppState LoginStatus { get; }
    }
}
namespace Priveno.Net.Fp {
    /// <summary>
    /// Combines account details, validity dates and comms timeouts with key material and the
    /// encrypt, decrypt, sign and verify operations that use it.
    /// </summary>
    public interface IFpUser {
        int LongCommsTimeoutSecs { get; set; }
        int ShortCommsTimeoutSecs { get; set; }
        System.Collections.Generic.List<string> UserRoleMembership { get; set; }
        System.Collections.Generic.List<IFpProperty> UserProperties { get; set; }
        IFpDateTime ValidFrom { get; set; }
        IFpDateTime ValidTo { get; set; }
        IFpDateTime RefreshAfter { get; set; }
        UserAccountType AccountType { get; set; }
        int SystemId { get; set; }
        string SystemName { get; set; }
        string RigOffPremUrl { get; set; }
        string RigOnPremUrl { get; set; }
        string LoginName { get; }
        string FullName { get; set; }
        string UserDetails { get; set; }
        string UserEmail { get; set; }
        string DirectoryResourceUri { get; set; }
        string DirectoryClientAppId { get; set; }

        bool IsValid { get; }
        bool IsRenewable { get; }

        // Encryption-related properties
        int CurrentKeyVersion { get; }
        /// <summary>
        /// Symmetric keys are keyed by int, so several keys can be held at once. CurrentKeyVersion
        /// is get-only and cannot be set through this interface.
        /// </summary>
        System.Collections.Generic.Dictionary<int, byte[]> SymmetricKeys { get; set; }
        byte[] HmacKey { get; set; }
        byte[] KeyPair { get; set; }
        byte[] AuthorityPublicKey { get; set; }
        byte[] AuthoritySignature { get; set; }

        void ClearAll();
        void AddSymmetricKey();
        string EncryptObjectToString<T>(T source);
        System.IO.Stream EncryptObjectToStream<T>(T source, System.IO.Stream stream);
        /// <summary>
        /// Every decrypt method takes an int keyTimestamp that the matching encrypt method does not
        /// take, so a caller must hold it alongside the ciphertext.
        /// </summary>
        T DecryptStringToObject<T>(string str, int keyTimestamp);
        T DecryptStreamToObject<T>(System.IO.Stream stream, int keyTimestamp);
        byte[] EncryptText(string text, bool compress);
        string DecryptText(byte[] cipherData, bool decompress, int keyTimestamp);
        byte[] EncryptData(byte[] data, bool compress);
        byte[] DecryptData(byte[] cipherData, bool decompress, int keyTimestamp);

        // Signature-related methods
        string SignTextHmac256(string text);
        /// <summary>
        /// The RSA methods return and accept IFpRsaSignature, while SignTextHmac256 returns a plain
        /// string.
        /// </summary>
        IFpRsaSignature SignText(string text);
        bool VerifyText(string text, IFpRsaSignature rsaSignature);
        IFpRsaSignature SignData(byte[] data);
        bool VerifyData(byte[] data, IFpRsaSignature rsaSignature);
    }
}namespace Priveno.Net.Fp {

    /// <summary>
    /// Unknown is 0 and so is the default value of an unset InputMode.
    /// </summary>
    public enum InputMode {
        Unknown,
        User,
        Cloned,
        PrePopulated,
        SearchResult,
        Default,
        ServerCreated,
        Other,
        SmartField,
        SmartFieldEdited,
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// Ok is 0, so a default-initialised IntegrityCheckResult reads as Ok, not as a failure.
    /// </summary>
    public enum IntegrityCheckResult {
        Ok,
        TimestampIncorrect,
        DigestIncorrect,
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// Mode of keyboard display and behaviour
    /// </summary>
    public enum KeyboardMode {
        /// <summary>
        /// Values are pinned explicitly from 0 to 6, so they stay stable if members are reordered.
        /// </summary>
        Default = 0,
        Text = 1,
        TextCaps = 2,
        Numeric = 3,
        Email = 4,
        Web = 5,
        Password = 6,
    }
}
namespace Priveno.Net.Fp {

    public enum LocationSource {
        GPS,
        Manual,
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// Ok is the first member and 0. The others name the layer that failed.
    /// </summary>
    public enum MigConnectionStatus {
        Ok,
        NetworkFail,
        MigFail,
        CommonDbFail,
        SystemFail,
        SystemDbFail,
        OtherError,
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// None is 0. The NonVal variants sit beside Prev and Next as separate moves.
    /// </summary>
    public enum MoveType {
        None,
        First,
        PrevSec,
        Prev,
        PrevNonVal,
        Next,
        NextNonVal,
        NextSec,
        Last,
        Jump,
        Done,
    }
}
namespace Priveno.Net.Fp {

    public enum NetworkState {
        None,
        Disconnected,
        Wan,
        Lan,
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// Nine members cover each pairing of bottom, middle or top with center, left or right.
    /// </summary>
    public enum PromptAlign {
        BottomCenter,
        BottomLeft,
        BottomRight,
        MiddleCenter,
        MiddleLeft,
        MiddleRight,
        TopCenter,
        TopLeft,
        TopRight,
    }
}
namespace Priveno.Net.Fp {

    public enum PromptPosition {
        Left,
        Right,
        Top,
        Bottom,
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// None is 0 and differs from Verified, so an unset result is not a success.
    /// </summary>
    public enum PublicKeyVerificationResult {
        None,
        Verified,
        NotFound,
        Mismatch,
        Error,
    }
}
namespace Priveno.Net.Fp {

    /// <summary>
    /// The failure members distinguish the signature from the authority signature, and a failed
    /// check from an error.
    /// </summary>
    public enum RsaVerificationOutcome {
        None,
        Verified,
        SignatureFail,
        AuthSignatureFail,
        SignatureError,
        AuthSignatureError,
        InvalidAuthPublicKey,
    }
}
namespace Priveno.Net.Fp {

    public enum SmartFieldSource {
        AnylineDriversLicence,
        AnylineVRM,
        AnylinePassport,
    }
}
namespace Priveno.Net.Fp {

    public enum SyncState {
        Unsynced,
        Synced,
    }
}
namespace Priveno.Net.Fp {

    public enum TextStyle {
        None,
        LeadCap,
        CapFirst,
        ToUpper,
        ToLower,
        CapsNoSpace,
        LowerNoSpace,
        AutoCaps,
    }
}
namespace Priveno.Net.Fp {

    public enum UserAccountType {
        None,
        Database,
        Directory,
    }
}
namespace Priveno.Net.Fp {
    /// <summary>
    /// Invisible is pinned to 2 while Visible is 0, so the value 1 has no name.
    /// </summary>
    public enum VisibleMode {
        Visible,
        Invisible = 2
    }
}
