/*
 * Builds a minimal Job for a document upload from the form's job ID, subject's name and operative
 * names. The observation, vehicle, location and address lists are always sent empty. Field names
 * come from the mappings whose LocalName is set, with "operativelist" as the only fallback, and
 * the operative list begins with the logged-in operative. GetDocTypeIDDerived reports a fixed ID
 * of 4.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priveno.Net.Fp.Exporter.QualaTo.TelbefenService;

namespace Priveno.Net.Fp.Exporter.QualaTo.Helpers
{
    internal sealed class UploadDocument : WebServiceSenderBase
    {

        public UploadDocument(String strEndpointBaseUri) : base(strEndpointBaseUri) { }

        protected override Job ProcessMappingsDerived(IFpExportForm frm, IEnumerable<IFpMapping> _mappings)
        {
            var job = new Job();
            Int32 id = 0;
            String mappedField = null;
            String fieldName = String.Empty;

            try
            {
                // Empty lists are set before any field is read, so the returned Job carries empty
                // rather than null collections even when nothing maps.
                job.Observations = new List<Observation>();
                job.Vehicles = new List<Vehicle>();
                job.Locations = new List<Location>();
                job.Addressess = new List<Location>();

                Operative operative = null;
                GetLoggedInOperative(frm, out operative);
                // logged in user will always be an operative
                var operatives = new List<Operative> { operative };
                job.OperativesName = operative.OperativeName;

                // Mappings with a null LocalName are dropped before the lower-cased comparison
                // below; the query is deferred, so Count and each field's lookup enumerate
                // _mappings again.
                var namedMappings = _mappings.Where(b => b.LocalName != null);
                // With no named mappings the field loop is skipped entirely, and the Job holds
                // only the logged-in operative.
                if (namedMappings.Count() > 0)
                {

                    foreach (var fld in frm.ExportableFields)
                    {

                        String txtAltFieldName = fld.AltFieldName.ToLower() + "|ftxt";

                        mappedField = namedMappings.Where(d => d.LocalName.ToLower() == txtAltFieldName).Select(d => d.RemoteName).FirstOrDefault();
                        if (!String.IsNullOrEmpty(mappedField))
                        {
                            mappedField = mappedField.ToUpper();
                        }
                        else
                        {
                            // This is the only fallback here, and it routes to OPNAME, so
                            // operatives from the list also get an ID from CodeValue.
                            if (fld.AltFieldName.ToLower() == "operativelist")
                            {
                                mappedField = "OPNAME";
                            }
                        }

                        switch (mappedField)
                        {
                            case "JOBID":
                                // JobID comes from the raw TextValue; a value that does not parse,
                                // such as "A12", sets 0.
                                if (Int32.TryParse(fld.TextValue, out id))
                                {
                                    job.JobID = id;
                                }
                                else
                                {
                                    job.JobID = 0;
                                }
                                break;

                            case "SUBJECTSNAME":
                                job.SubjectsName = String.IsNullOrEmpty(fld.TextValueFormatted) ? null : fld.TextValueFormatted.Trim();
                                break;

                            case "OPERATIVESNAMES":
                                // Adds a name without an ID, whereas OPNAME below also parses
                                // CodeValue into OperativeID when it is an integer.
                                if (!String.IsNullOrEmpty(fld.TextValueFormatted))
                                {
                                    // The comparison trims and lower-cases only the new value, so
                                    // " sam lee " matches an existing "Sam Lee" and is not added
                                    // again.
                                    int found = operatives.Where(d => d.OperativeName.ToLower() == fld.TextValueFormatted.ToLower().Trim()).Count();
                                    if (found == 0)
                                    {
                                        Operative newOperative = new Operative();
                                        newOperative.OperativeName = fld.TextValueFormatted;
                                        operatives.Add(newOperative);
                                    }
                                }
                                break;

                            case "OPNAME":
                                if (!String.IsNullOrEmpty(fld.TextValueFormatted))
                                {
                                    int found = operatives.Where(d => d.OperativeName.ToLower() == fld.TextValueFormatted.ToLower().Trim()).Count();
                                    if (found == 0)
                                    {
                                        Operative op = new Operative();
                                        op.OperativeName = fld.TextValueFormatted;
                                        if (Int32.TryParse(fld.CodeValue, out id))
                                        {
                                            op.OperativeID = id;
                                        }
                                        operatives.Add(op);
                                    }
                                }
                                break;
                        }
                    }
                }
                // The list is copied onto the Job after the loop, with the logged-in operative
                // first.
                job.Operatives = operatives.ToList();
            }
            catch (Exception ex)
            {
                // The original exception type and stack are dropped; only its message is carried
                // in the new Exception.
                throw new Exception(ex.Message);
            }

            return job;
        }

        /// <summary>
        /// Always reports 4 through the out parameter.
        /// </summary>
        protected override void GetDocTypeIDDerived(out Int32 intID)
        {
            intID = 4;
            return;
        }
    }
}
