/*
 * Short form summary returned by IFpExportResources.FormSummariesByClonedFromId and
 * FormSummariesByShareId; FormState here is a string, not the FormState enum.
 */
using System;

namespace Priveno.Net.Fp
{
    public interface IFpExportFormSummary
    {
        DateTime CreateDateTime { get; set; }
        decimal FormId { get; set; }
        decimal ClonedFromId { get; set; }
        string ShareId { get; set; }
        string FormName { get; set; }
        string AltFormName { get; set; }
        string FormTitle { get; set; }
        string FormState { get; set; }
        double CreateLat { get; set; }
        double CreateLon { get; set; }
        double CompleteLat { get; set; }
        double CompleteLon { get; set; }
    }
}
