/*
 * Bundles a work-time record, an activity record and a night-shift flag into one object.
 */
namespace Shared_Logik.Models
{
    public class ZeiterfassungModel
    {
        public BD_Arbeitszeiten Arbeitszeit { get; set; }

        public BD_Taetigkeiten Tätigkeit { get; set; }

        public bool Nachtschicht { get; set; }
    }
}
