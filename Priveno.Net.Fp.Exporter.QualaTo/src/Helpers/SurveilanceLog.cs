/*
 * Builds one Job for the web service from a filled-in export form. Each exportable field gets a
 * remote field name, either from the supplied mappings or from a built-in fallback list of
 * AltFieldName values, and a switch on that name copies the field's value into the Job. Plain
 * fields set scalar properties, and several fields are appended as labelled lines to the Witness
 * text. Subform fields are expanded row by row into observation, vehicle, subject-address and
 * visited-location lists. The operative list starts with the logged-in operative and gains each
 * further name not already in it. The lists are attached to the Job only after every field has
 * been read, and GetDocTypeIDDerived reports a fixed document type ID alongside.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Priveno.Net.Fp.Exporter.QualaTo.TelbefenService;

namespace Priveno.Net.Fp.Exporter.QualaTo.Helpers
{
    /// <summary>
    /// Sender whose two overrides supply the field-to-Job mapping and a fixed document type ID of
    /// 1; the endpoint URI is handed straight to the base class.
    /// </summary>
    internal class SurveilanceLog : WebServiceSenderBase
    {
        public SurveilanceLog(String strEndpointBaseUri) : base(strEndpointBaseUri) { }

        /// <summary>
        /// Walks frm.ExportableFields once, in order, so where two fields map to the same scalar
        /// property the later one wins, while Witness lines, subform rows and extra operatives
        /// accumulate in field order.
        /// </summary>
        protected override Job ProcessMappingsDerived(IFpExportForm frm, IEnumerable<IFpMapping> _mappings)
        {
            var job = new Job();
            // Shared by every DateTime.TryParse below, so it holds no meaning between cases.
            DateTime result;
            // Reused for the JobID and OperativeID parses; TryParse resets it to 0 on failure, so
            // no value leaks from one field to the next.
            Int32 id = 0;
            String mappedField = null;
            String fieldName = String.Empty;

            try
            {
                Operative operative = null;
                // The operative is dereferenced on the next lines, so this relies on
                // GetLoggedInOperative returning one through the out parameter.
                GetLoggedInOperative(frm, out operative);
                // logged in user will always be an operative
                var operatives = new List<Operative> { operative };
                // Only the logged-in operative's name goes into OperativesName; names added later
                // from form fields appear only in job.Operatives.
                job.OperativesName = operative.OperativeName;
                // The four collections are filled during the loop and only copied onto the Job at
                // the end, so a field that throws leaves the Job without any of them.
                var observations = new List<Observation>();
                var vehicles = new List<Vehicle>();
                var locations = new List<Location>();
                var addresses = new List<Location>();

                foreach (var fld in frm.ExportableFields)
                {
                    // Mapping keys are the field's AltFieldName lower-cased with "|ftxt" appended,
                    // e.g. "JobRef" becomes "jobref|ftxt", which matches a LocalName of
                    // "JobRef|FTXT" because both sides are lower-cased.
                    String txtAltFieldName = fld.AltFieldName.ToLower() + "|ftxt";

                    // The first matching mapping wins, and mappedField is reassigned for every
                    // field, so a field with no match gets null here rather than the previous
                    // field's name.
                    mappedField = _mappings.Where(d => d.LocalName.ToLower() == txtAltFieldName).Select(d => d.RemoteName).FirstOrDefault();
                    if (!String.IsNullOrEmpty(mappedField))
                    {
                        // Upper-casing the RemoteName lets the case labels below match regardless
                        // of how the mapping spelled it, e.g. "jobId" becomes "JOBID".
                        mappedField = mappedField.ToUpper();
                    }
                    else
                    {
                        // Fallback used only when no mapping matched or its RemoteName was empty:
                        // these AltFieldName values are routed to the subform and operative cases
                        // even without a mapping, and any other unmapped field leaves mappedField
                        // null and hits no case.
                        if (fld.AltFieldName.ToLower() == "operativelist")
                        {
                            mappedField = "LOGENTRYOPERATIVES";
                        }
                        else if (fld.AltFieldName.ToLower() == "jobitemsubform" || fld.AltFieldName.ToLower() == "observation")
                        {
                            mappedField = "JOBITEMSUBFORM";
                        }
                        else if (fld.AltFieldName.ToLower() == "vehiclesubform" || fld.AltFieldName.ToLower() == "subjectvehicle")
                        {
                            mappedField = "VEHICLESUBFORM";
                        }
                        else if (fld.AltFieldName.ToLower() == "locationsubform" || fld.AltFieldName.ToLower() == "visitedaddress")
                        {
                            mappedField = "LOCATIONSUBFORM";
                        }
                        else if (fld.AltFieldName.ToLower() == "addresssubform" || fld.AltFieldName.ToLower() == "subjectaddress")
                        {
                            mappedField = "ADDRESSSUBFORM";
                        }
                    }

                    // A name that matches no label, including null, is skipped without error.
                    switch (mappedField)
                    {
                        case "JOBID":
                            // JobID is read from the raw TextValue, not the formatted one; a value
                            // that does not parse as an integer, such as "A12", sets JobID to 0.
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
                            // Empty or null names become null, and anything else is trimmed, so "
                            // Smith " is stored as "Smith".
                            job.SubjectsName = String.IsNullOrEmpty(fld.TextValueFormatted) ? null : fld.TextValueFormatted.Trim();
                            break;
                        case "LOGENTRYDATE":
                            // DateTime.TryParse uses the current culture, so how "03/04/2020" is
                            // read depends on the machine; an unparsable value leaves LogDate as
                            // it was.
                            if (DateTime.TryParse(fld.TextValueFormatted, out result))
                            {
                                job.LogDate = result;
                            };
                            break;
                        case "SUBJECTSCLOTHING":
                            job.SubjectsClothing = fld.TextValueFormatted;
                            break;
                        case "DIRECTVISUAL":
                            // Only the exact, case-sensitive text "Yes" gives true; "yes", "Y" or
                            // an empty value all give false.
                            if (fld.TextValueFormatted == "Yes")
                            {
                                job.DirectVisual = true;
                            }
                            else
                            {
                                job.DirectVisual = false;
                            }
                            break;
                        case "SUBJECTSIGHTED":
                            if (fld.TextValueFormatted == "Yes")
                            {
                                job.SubjectSighted = true;
                            }
                            else
                            {
                                job.SubjectSighted = false;
                            }
                            break;
                        case "DISTANCEWALKED":
                            // These cases build Witness by appending one labelled line each;
                            // appending to a null Witness in C# just yields the new text, so the
                            // first line needs no initialisation, and lines appear in the form's
                            // field order.
                            job.Witness = job.Witness + "Distance Subject Walked : " + fld.TextValueFormatted + Environment.NewLine;
                            break;
                        case "DISTANCETRAVELLED":
                            job.Witness = job.Witness + "Distance Travelled" + fld.TextValueFormatted + Environment.NewLine; ;
                            break;
                        case "DISTANCEDRIVERPASSENGER":
                            job.Witness = job.Witness + "Distance as passenger/driver : " + fld.TextValueFormatted + Environment.NewLine;
                            break;
                        case "IDCONFIRMED":
                            job.Witness = job.Witness + "ID Confirmed : " + fld.TextValueFormatted + Environment.NewLine;
                            break;
                        case "METHODOFIDENTIFICATION":
                            job.Witness = job.Witness + "Method of Identificaton : " + fld.TextValueFormatted + Environment.NewLine;
                            break;
                        case "SDCARDSUSED":
                            job.Witness = job.Witness + "SD Cards Used : " + fld.TextValueFormatted + Environment.NewLine;
                            break;
                        // Listed so the signature field is recognised yet contributes nothing to
                        // the Job.
                        case "OPERATIVESIGNATURE":
                            break;
                        case "OBSERVATION":
                        case "JOBITEMSUBFORM":
                            // Each subform row becomes one Observation, added even when none of
                            // its fields matched, so an empty row yields an Observation with no
                            // properties set.
                            foreach (var observation in fld.ExportableSubForms)
                            {
                                var observationContainer = new Observation();
                                foreach (var detail in observation.ExportableFields)
                                {
                                    // Detail names are upper-cased for the switch; a null
                                    // AltFieldName stays null and matches no case.
                                    fieldName = detail.AltFieldName;
                                    if (fieldName != null) fieldName = fieldName.ToUpper();
                                    switch (fieldName)
                                    {
                                        case "OBSTIME":
                                            if (DateTime.TryParse(detail.TextValueFormatted, out result))
                                            {
                                                observationContainer.Time = result;
                                            }
                                            break;
                                        // Both time aliases write the same property, so if a row
                                        // carries both, the later one in field order wins; an
                                        // unparsable value leaves Time unset.
                                        case "JOBITEMTIME":
                                            if (DateTime.TryParse(detail.TextValueFormatted, out result))
                                            {
                                                observationContainer.Time = result;
                                            }
                                            break;
                                        // Two alternative field names feed Details, and two more
                                        // feed OperativeInitials below, so forms using either
                                        // naming scheme map the same way.
                                        case "G4S.LOGDETAIL":
                                        case "JOBITEMDETAILS":
                                            observationContainer.Details = detail.TextValueFormatted;
                                            break;
                                        case "OPINIT":
                                        case "JOBITEMINITIALS":
                                            observationContainer.OperativeInitials = detail.TextValueFormatted;
                                            break;
                                    }
                                }
                                observations.Add(observationContainer);
                            }
                            break;
                        case "SUBJECTVEHICLE":
                        case "VEHICLESUBFORM":
                            // Each vehicle row becomes one Vehicle, with the same pattern of
                            // paired aliases as the observation rows.
                            foreach (var vehicle in fld.ExportableSubForms)
                            {
                                var vehicleContainer = new TelbefenService.Vehicle();
                                foreach (var detail in vehicle.ExportableFields)
                                {
                                    fieldName = detail.AltFieldName;
                                    if (fieldName != null) fieldName = fieldName.ToUpper();
                                    switch (fieldName)
                                    {
                                        case "VEHVRN":
                                        case "VRN":
                                            vehicleContainer.VRN = detail.TextValueFormatted;
                                            break;
                                        case "VEHMAKE":
                                        case "VEHICLEMAKE":
                                            vehicleContainer.Make = detail.TextValueFormatted;
                                            break;
                                        case "VEHMODEL":
                                        case "VEHICLEMODEL":
                                            vehicleContainer.Model = detail.TextValueFormatted;
                                            break;
                                        case "VEHCOLOUR":
                                        case "VEHICLECOLOUR":
                                            vehicleContainer.Colour = detail.TextValueFormatted;
                                            break;
                                        case "VEHICLENOTES":
                                            vehicleContainer.Notes = detail.TextValueFormatted;
                                            break;
                                        // Insured, Claimant and Owner below are true only for the
                                        // exact text "Yes".
                                        case "INSURED":
                                            if (detail.TextValueFormatted == "Yes")
                                            {
                                                vehicleContainer.Insured = true;
                                            }
                                            else
                                            {
                                                vehicleContainer.Insured = false;
                                            }
                                            break;
                                        case "CLAIMANT":
                                            if (detail.TextValueFormatted == "Yes")
                                            {
                                                vehicleContainer.Claimant = true;
                                            }
                                            else
                                            {
                                                vehicleContainer.Claimant = false;
                                            }
                                            break;
                                        case "VEHICLEOWNER":
                                            if (detail.TextValueFormatted == "Yes")
                                            {
                                                vehicleContainer.Owner = true;
                                            }
                                            else
                                            {
                                                vehicleContainer.Owner = false;
                                            }
                                            break;
                                        case "VEHTXMSSN":
                                        case "TRANSMISSION":
                                            vehicleContainer.Transmission = detail.TextValueFormatted;
                                            break;
                                    }
                                }
                                // The container is added whatever it holds, so a row with no
                                // recognised fields still adds a blank Vehicle.
                                vehicles.Add(vehicleContainer);
                            }
                            break;
                        case "SUBJECTADDRESS":
                        case "ADDRESSSUBFORM":
                            // Subject addresses go into the addresses list, which ends up in
                            // job.Addressess, while visited addresses below use the same field
                            // parsing but go into locations and job.Locations.
                            foreach (var address in fld.ExportableSubForms)
                            {
                                var addressContainer = new TelbefenService.Location();
                                foreach (var detail in address.ExportableFields)
                                {
                                    fieldName = detail.AltFieldName;
                                    if (fieldName != null) fieldName = fieldName.ToUpper();
                                    switch (fieldName)
                                    {
                                        case "ADDRLINEA":
                                        case "LOCATIONNAME":
                                            addressContainer.LocationName = detail.TextValueFormatted;
                                            break;
                                        case "ADDRELINEB":
                                        case "LOCATIONADDRESS1":
                                            addressContainer.Address1 = detail.TextValueFormatted;
                                            break;
                                        case "ADDRELINEC":
                                        case "LOCATIONADDRESS2":
                                            addressContainer.Address2 = detail.TextValueFormatted;
                                            break;
                                        case "ADDRCITY":
                                        case "LOCATIONCITY":
                                            addressContainer.City = detail.TextValueFormatted;
                                            break;
                                        case "ADDRPOSTCODE":
                                        case "LOCATIONPOSTCODE":
                                            addressContainer.Postcode = detail.TextValueFormatted;
                                            break;
                                        case "ADDRCOUNTY":
                                        case "LOCATIONCOUNTY":
                                            addressContainer.County = detail.TextValueFormatted;
                                            break;
                                        case "ADDRDESC":
                                        case "LOCATIONDESCRIPTION":
                                            addressContainer.Description = detail.TextValueFormatted;
                                            break;
                                        case "SUBJECTHOME":
                                            if (detail.TextValueFormatted == "Yes")
                                            {
                                                addressContainer.Home = true;
                                            }
                                            else
                                            {
                                                addressContainer.Home = false;
                                            }
                                            break;
                                    }
                                }
                                // One Location is added per subject-address row, even if no field
                                // in the row was recognised.
                                addresses.Add(addressContainer);
                            }
                            break;
                        case "VISITEDADDRESS":
                        case "LOCATIONSUBFORM":
                            // Same parsing as the subject-address rows; only the target list
                            // differs.
                            foreach (var address in fld.ExportableSubForms)
                            {
                                var addressContainer = new TelbefenService.Location();
                                foreach (var detail in address.ExportableFields)
                                {
                                    fieldName = detail.AltFieldName;
                                    if (fieldName != null) fieldName = fieldName.ToUpper();
                                    switch (fieldName)
                                    {
                                        case "ADDRLINEA":
                                        case "LOCATIONNAME":
                                            addressContainer.LocationName = detail.TextValueFormatted;
                                            break;
                                        case "ADDRELINEB":
                                        case "LOCATIONADDRESS1":
                                            addressContainer.Address1 = detail.TextValueFormatted;
                                            break;
                                        case "ADDRELINEC":
                                        case "LOCATIONADDRESS2":
                                            addressContainer.Address2 = detail.TextValueFormatted;
                                            break;
                                        case "ADDRCITY":
                                        case "LOCATIONCITY":
                                            addressContainer.City = detail.TextValueFormatted;
                                            break;
                                        case "ADDRPOSTCODE":
                                        case "LOCATIONPOSTCODE":
                                            addressContainer.Postcode = detail.TextValueFormatted;
                                            break;
                                        case "ADDRCOUNTY":
                                        case "LOCATIONCOUNTY":
                                            addressContainer.County = detail.TextValueFormatted;
                                            break;
                                        case "SUBJECTHOME":
                                            if (detail.TextValueFormatted == "Yes")
                                            {
                                                addressContainer.Home = true;
                                            }
                                            else
                                            {
                                                addressContainer.Home = false;
                                            }
                                            break;
                                        case "ADDRDESC":
                                        case "LOCATIONDESCRIPTION":
                                            addressContainer.Description = detail.TextValueFormatted;
                                            break;
                                    }
                                }
                                // Visited locations end up in job.Locations, separate from
                                // job.Addressess.
                                locations.Add(addressContainer);
                            }
                            break;
                        case "OPNAME":
                        case "OPERATIVESNAMES":
                            // An empty or null name is skipped.
                            if (!String.IsNullOrEmpty(fld.TextValueFormatted))
                            {
                                // Duplicates are found by comparing each existing name,
                                // lower-cased, with the field value lower-cased and trimmed: with
                                // a logged-in operative "Sam Lee", a value " sam lee " is skipped,
                                // while "Sam  Lee" with two spaces is added.
                                int found = operatives.Where(d => d.OperativeName.ToLower() == fld.TextValueFormatted.ToLower().Trim()).Count();
                                if (found == 0)
                                {
                                    Operative newOperative = new Operative();
                                    // The name is stored exactly as entered, untrimmed, and these
                                    // names get no OperativeID.
                                    newOperative.OperativeName = fld.TextValueFormatted;
                                    operatives.Add(newOperative);
                                }
                            }
                            break;
                        // Reached through a mapping or through the "operativelist" fallback; it
                        // differs from the case above only in taking an ID from CodeValue.
                        case "LOGENTRYOPERATIVES":
                            if (!String.IsNullOrEmpty(fld.TextValueFormatted))
                            {
                                int found = operatives.Where(d => d.OperativeName.ToLower() == fld.TextValueFormatted.ToLower().Trim()).Count();
                                if (found == 0)
                                {
                                    Operative op = new Operative();
                                    op.OperativeName = fld.TextValueFormatted;
                                    // OperativeID is set only when CodeValue parses as an integer;
                                    // otherwise it keeps its default.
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
                // ToList copies each list onto the Job, and the operative list keeps the logged-in
                // operative first, followed by extra names in field order.
                job.Observations = observations.ToList();
                job.Vehicles = vehicles.ToList();
                job.Locations = locations.ToList();
                job.Addressess = addresses.ToList();
                job.Operatives = operatives.ToList();
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception carrying only the original message,
                // so callers see the text but not the original exception type or stack.
                throw new Exception(ex.Message);
            }

            return job;
        }

        /// <summary>
        /// Always reports 1 through the out parameter.
        /// </summary>
        protected override void GetDocTypeIDDerived(out Int32 intID)
        {
            intID = 1;
        }
    }
}
