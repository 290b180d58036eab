/*
 * Holds a location's name, address fields and description, and a link row that pairs a job ID with
 * a VRN and a nominal-owner flag.
 */
namespace Priveno.Net.Fp.Exporter.QualaTo.Model
{
    public class Location
    {
        public int LocationID { get; set; }
        public string LocationName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string County { get; set; }
        public string Postcode { get; set; }
        public bool Home { get; set; }
        public string Description  { get; set; }
    }

    /// <summary>
    /// Has the same three members as JobVehicleLink, VRN included.
    /// </summary>
    public class JobLocationLink
    {
        public int JobID { get; set; }
        public string VRN { get; set; }
        public bool NominalOwner { get; set; }
    }
}
