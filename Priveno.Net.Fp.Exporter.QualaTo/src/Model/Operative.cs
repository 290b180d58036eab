/*
 * Pairs an operative's numeric ID with a name.
 */
namespace Priveno.Net.Fp.Exporter.QualaTo.Model
{
    public class Operative
    {

        public int OperativeID { get; set; }
        public string OperativeName { get; set; }

    }
}
