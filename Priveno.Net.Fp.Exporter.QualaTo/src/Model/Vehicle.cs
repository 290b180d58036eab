/*
 * Holds a vehicle keyed by its VRN, with make, colour, model, transmission, notes and role flags,
 * and a link row that joins a job ID to a VRN.
 */
namespace Priveno.Net.Fp.Exporter.QualaTo.Model
{
    public class Vehicle
    {
        public string VRN { get; set; }
        /// <summary>
        /// MakeID and Make are stored side by side, and nothing here keeps them consistent.
        /// </summary>
        public int MakeID { get; set; }
        public string Make { get; set; }
        public string Colour { get; set; }
        public string Model { get; set; }
        public string Transmission { get; set; }
        public string Notes { get; set; }
        public bool Claimant { get; set; }
        public bool Insured { get; set; }
        public bool Owner { get; set; }
    }

    public class JobVehicleLink
    {
        public int JobID { get; set; }
        public string VRN { get; set; }
        public bool NominalOwner { get; set; }
    }
}
