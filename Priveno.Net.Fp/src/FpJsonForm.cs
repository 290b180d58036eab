/*
 * Flattens an IFpForm into a serializable shape with short property names. Populate copies
 * identifiers, form-definition details and string properties, turns date strings into day counts
 * from the 1899-12-30 epoch and coordinate strings into doubles, picks one best latitude and
 * longitude, then adds one FpJsonField per form field. Until Populate runs, every property holds
 * its default value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Priveno.Net.Fp
{
    internal class FpJsonForm
    {
        public List<FpJsonField> Fields { get; set; }
        public string Id { get; set; }
        public string Frmdid { get; set; }
        public string Ref { get; set; }
        public string Clonid { get; set; }
        public string Sharid { get; set; }
        public string Title { get; set; }
        public string Name { get; set; }
        public string Namea { get; set; }
        public string Inits { get; set; }
        public string Type { get; set; }
        public int Catid { get; set; }
        public int Level { get; set; }
        public string Prot { get; set; }
        public int Retn { get; set; }
        public string State { get; set; }
        public double Cdtu { get; set; }
        public string Desc { get; set; }
        public double Value { get; set; }
        public string Vunit { get; set; }
        public string User { get; set; }
        public string Userid { get; set; }
        public string Userem { get; set; }
        public string Udev { get; set; }
        public string Epoch { get; set; }
        public double Dtua { get; set; }
        public double Dtuc { get; set; }
        public double Dtul { get; set; }
        public double Lata { get; set; }
        public double Latc { get; set; }
        public double Latl { get; set; }
        public double Lat { get; set; }
        public double Lona { get; set; }
        public double Lonc { get; set; }
        public double Lonl { get; set; }
        public double Lon { get; set; }

        public void Populate(IFpForm form)
        {
            // The all-zero custom format pads the decimal ID with leading zeros to a fixed width,
            // so equal-width non-negative IDs compare as text in numeric order.
            Id = form.FormId.ToString("0000000000000000000000000000");
            Frmdid = form.FormDef.FormDefId.ToString("0000000000000000000000000000");
            Ref = form.GetFormProperty(FormProperty.FormRef);
            Clonid = form.GetFormProperty(FormProperty.ClonedFromId);
            Sharid = form.GetFormProperty(FormProperty.ShareId);
            Title = form.Title;
            Name = form.FormDef.FormName;
            Namea = form.FormDef.AltFormName;
            Inits = form.FormDef.FormInits;
            Type = form.FormDef.FormType.ToString();
            Catid = form.FormDef.FormCategoryId;
            Level = form.FormDef.AccessLevel;
            Prot = form.FormDef.ProtectiveMarking;
            Retn = form.FormDef.RetentionPeriodDays;
            State = form.GetFormProperty(FormProperty.FormState);
            // Cdtu and Dtuc both come from CreateDateTimeUtc and so always hold the same value.
            Cdtu = DateTimeStringToDouble(form.GetFormProperty(FormProperty.CreateDateTimeUtc));
            Desc = form.FormDescription;
            // A missing or unparseable Value becomes 0.
            Value = FpLib.StringToDouble(form.GetFormProperty(FormProperty.Value), 0);
            Vunit = form.GetFormProperty(FormProperty.ValueUnit);
            User = form.GetFormProperty(FormProperty.User);
            Userid = form.GetFormProperty(FormProperty.UserId);
            Userem = form.GetFormProperty(FormProperty.UserEmail);
            Udev = form.GetFormProperty(FormProperty.Device);
            // Publishes the epoch that the Cdtu, Dtua, Dtuc and Dtul day counts are measured from.
            Epoch = new FpDateTime(FpLib.DateEpoch()).DateTimeString;
            Dtua = DateTimeStringToDouble(form.GetFormProperty(FormProperty.AcceptDateTimeUtc));
            Dtuc = DateTimeStringToDouble(form.GetFormProperty(FormProperty.CreateDateTimeUtc));
            Dtul = DateTimeStringToDouble(form.GetFormProperty(FormProperty.LockDateTimeUtc));
            Lata = FpLib.StringToDouble(form.GetFormProperty(FormProperty.AcceptLatitude), 0.0);
            Latc = FpLib.StringToDouble(form.GetFormProperty(FormProperty.CreateLatitude), 0.0);
            Latl = FpLib.StringToDouble(form.GetFormProperty(FormProperty.LockLatitude), 0.0);
            // Precedence is lock, then accept, then create. Example: Latl 0, Lata 51.5, Latc 51.4
            // gives Lat 51.5. A genuine coordinate of exactly 0.0 counts as absent.
            Lat = GetBest(Latl, Lata, Latc);
            Lona = FpLib.StringToDouble(form.GetFormProperty(FormProperty.AcceptLongitude), 0.0);
            Lonc = FpLib.StringToDouble(form.GetFormProperty(FormProperty.CreateLongitude), 0.0);
            Lonl = FpLib.StringToDouble(form.GetFormProperty(FormProperty.LockLongitude), 0.0);
            Lon = GetBest(Lonl, Lona, Lonc);
            Fields = new List<FpJsonField>();
            // Each field's Frmdid is read through field.ParentForm rather than from the form
            // passed in.
            foreach (var field in form.Fields)
            {
                var jsonField = new FpJsonField()
                {
                    Adefn = field.FieldDef.DataDef.AltDefName,
                    Afldn = field.FieldDef.AltFieldName,
                    Defn = field.FieldDef.DataDef.DefName,
                    Fdfid = field.FieldDef.FieldDefId.ToString(CultureInfo.InvariantCulture),
                    Fldid = field.FieldId.ToString(CultureInfo.InvariantCulture),
                    Fldtd = field.FieldDef.DataDef.FieldTypeDef.FieldTypeDesc,
                    Fnoe = field.FieldDef.FormIfNoOrEmpty.ToString("0000000000000000000000000000"),
                    Frmdid = field.ParentForm.FormDef.FormDefId.ToString("0000000000000000000000000000"),
                    Fyop = field.FieldDef.FormIfYesOrPop.ToString("0000000000000000000000000000"),
                    Ifrom = field.InputFrom,
                    Imode = field.InputMode.ToString(),
                    Inoe = field.IsNoOrEmpty,
                    Islk = field.IsLocked,
                    Isvl = field.IsValidated,
                    Iyop = field.IsYesOrPop,
                    Mchk = field.MediaChecksum,
                    Mid = field.MediaId.ToString("0000000000000000000000000000"),
                    Mt = field.MediaType,
                    Prmpt = field.FieldDef.Prompt,
                    Secid = field.FieldDef.SectionId,
                    Sfrom = field.SkippedFrom,
                    Srchid = field.SearchId.ToString("0000000000000000000000000000")
                };
                Fields.Add(jsonField);
            }
        }

        /// <summary>
        /// Null or empty input gives 0.0; otherwise the string goes through FpDateTime and becomes
        /// fractional days since 1899-12-30, so 1900-01-01 12:00 gives 2.5.
        /// </summary>
        private double DateTimeStringToDouble(string utcDateTimeString)
        {
            if (!String.IsNullOrEmpty(utcDateTimeString))
            {
                return FpLib.DateTimeToDouble(new FpDateTime(utcDateTimeString).DateTime);
            }
            return 0.0;
        }

        /// <summary>
        /// 0.0 marks "not recorded", so the first non-zero argument in order wins and all zeros
        /// give 0.0.
        /// </summary>
        private double GetBest(double lockValue, double acceptValue, double createValue)
        {
            if (lockValue != 0.0)
            {
                return lockValue;
            }
            if (acceptValue != 0.0)
            {
                return acceptValue;
            }
            if (createValue != 0.0)
            {
                return createValue;
            }
            return 0.0;
        }
    }
}
