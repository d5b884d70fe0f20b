namespace ZENTEVEL.BE
{
    /// <summary>
    /// A general document (not tied to a manufacturer) with its title and keywords.
    /// </summary>
    public class GeneralDocumentBE
    {
        public int GeneralDocumentID { get; set; }
        public string Title { get; set; }
        public string Keywords { get; set; }
        public string FileName { get; set; }
    }
}
