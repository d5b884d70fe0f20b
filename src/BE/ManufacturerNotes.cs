using System;

namespace ZENTEVEL.BE
{
    /// <summary>
    /// A note kept on a manufacturer.
    /// </summary>
    public class ManufacturerNotes
    {
        public int ManufacturerNoteID { get; set; }
        public int ManufacturerID { get; set; }
        public string Notes { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
