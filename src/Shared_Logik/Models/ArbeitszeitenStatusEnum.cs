/*
 * Enum with the single member Offen at 0, which is also the value of any unset field of this type.
 */
namespace Shared_Logik.Models
{
    public enum ArbeitszeitenStatusEnum
    {
        Offen = 0
    }
}
