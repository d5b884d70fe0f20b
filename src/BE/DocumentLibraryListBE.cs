namespace ZENTEVEL.BE
{
    /// <summary>
    /// A manual or certificate in a manufacturer's document library.
    /// </summary>
    public class DocumentLibraryListBE
    {
        public int DocumentLibraryFileID { get; set; }
        public string ManufacturerName { get; set; }
        public string DocumentType { get; set; }
        public string FileName { get; set; }
    }
}
