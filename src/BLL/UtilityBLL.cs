namespace ZENTEVEL.BLL
{
    /// <summary>
    /// Lookups shared by the admin pages.
    /// </summary>
    public class UtilityBLL
    {
    }
}
