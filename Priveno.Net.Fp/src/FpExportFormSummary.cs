/*
 * A property bag for one form: its ids, share id, names, title and state, its creation time, and
 * latitude/longitude at creation and completion. It has no logic.
 */
using System;

namespace Priveno.Net.Fp
{
    public class FpExportFormSummary : IFpExportFormSummary
    {
        public DateTime CreateDateTime { get; set; }

        public decimal FormId { get; set; }

        public decimal ClonedFromId { get; set; }

        public string ShareId { get; set; }

        public string FormName { get; set; }

        public string AltFormName { get; set; }

        public string FormTitle { get; set; }

        public string FormState { get; set; }

        public double CreateLat { get; set; }

        public double CreateLon { get; set; }

        public double CompleteLat { get; set; }

        public double CompleteLon { get; set; }
    }
}
