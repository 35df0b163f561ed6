namespace Shared_Logik.Models
{
    /// <summary>
    /// Ids of the activity types (SD_Taetigkeiten) that the code names.
    /// </summary>
    public enum TaetigkeitEnum
    {
        Tour = 1,
        Warten = 2,
        LadezeitPersonal = 3,
        Tourbegleitung = 18
    }
}
