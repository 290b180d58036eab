/*
 * Plain name and capability pairs for resources and users, plus records that pair a source and a
 * target name (and, for capabilities, the capability) with a merge action string. Every class here
 * holds only public string auto-properties, so values are whatever callers or serializers put in.
 */
namespace Priveno.Net.Fp
{
    /// <summary>
    /// Formalised resource capabilities
    /// </summary>
    public class ApiResourceCapability
    {
        public string ResourceName { get; set; }
        public string ResourceCapability { get; set; }
    }
    /// <summary>
    /// Pairs source and target resource names with the action string but carries no capability,
    /// unlike ApiResourceCapabilityMergeResult.
    /// </summary>
    public class ApiResourceMergeResult
    {
        public string MergeAction { get; set; }
        public string SourceResourceName { get; set; }
        public string TargetResourceName { get; set; }
    }
    public class ApiResourceCapabilityMergeResult
    {
        public string MergeAction { get; set; }
        public string SourceResourceName { get; set; }
        public string SourceResourceCapability { get; set; }
        public string TargetResourceName { get; set; }
        public string TargetResourceCapability { get; set; }
    }

    public class ApiResourceName
    {
        public string ResourceName { get; set; }
    }

    /// <summary>
    /// Formalised user capabilities
    /// </summary>
    public class ApiUserCapability
    {
        public string UserName { get; set; }
        public string UserCapability { get; set; }
    }
    public class ApiUserResourceName
    {
        public string UserName { get; set; }
        public string ResourceName { get; set; }
    }
    /// <summary>
    /// User counterpart of ApiResourceCapabilityMergeResult, with user names in place of resource
    /// names.
    /// </summary>
    public class ApiUserCapabilityMergeResult
    {
        public string MergeAction { get; set; }
        public string SourceUserName { get; set; }
        public string SourceUserCapability { get; set; }
        public string TargetUserName { get; set; }
        public string TargetUserCapability { get; set; }
    }
}
