/*
 * Flat data holder for one form field, filled by FpJsonForm.Populate with values copied from the
 * field, its definition and its data definition.
 */
namespace Priveno.Net.Fp
{
    public class FpJsonField
    {
        /// <summary>
        /// Frmdid, Mid, Srchid, Fyop and Fnoe hold decimal IDs zero-padded to a fixed width, while
        /// Fldid and Fdfid are formatted with the invariant culture and carry no padding.
        /// </summary>
        public string Frmdid { get; set; }
        public int Secid { get; set; }
        public string Fldid { get; set; }
        public string Fdfid { get; set; }
        public int Sfrom { get; set; }
        public string Ifrom { get; set; }
        public string Imode { get; set; }
        public string Srchid { get; set; }
        public string Fldtd { get; set; }
        public string Defn { get; set; }
        public string Adefn { get; set; }
        public string Afldn { get; set; }
        public string Prmpt { get; set; }
        public string Vn { get; set; }
        public string Vt { get; set; }
        public string Vtf { get; set; }
        public string Vc { get; set; }
        public string Mid { get; set; }
        public string Mt { get; set; }
        public string Mchk { get; set; }
        public bool Isvl { get; set; }
        public bool Islk { get; set; }
        public bool Iyop { get; set; }
        public bool Inoe { get; set; }
        public string Fyop { get; set; }
        public string Fnoe { get; set; }
    }
}
