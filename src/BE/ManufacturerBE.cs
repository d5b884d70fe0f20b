namespace ZENTEVEL.BE
{
    /// <summary>
    /// A manufacturer of equipment.
    /// </summary>
    public class ManufacturerBE
    {
        public int ManufacturerID { get; set; }
        public string ManufacturerName { get; set; }
    }
}
