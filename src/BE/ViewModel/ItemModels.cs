using System;
using System.Collections.Generic;

namespace ZENTEVEL.BE.ViewModel
{
    /// <summary>A specification of an item's category with the item's value; Options are the choices of a drop-down one (Type 2).</summary>
    public class Specification
    {
        public int ItemSpecificationID { get; set; }
        public string SpecificationName { get; set; }
        public int Type { get; set; }
        public string Value { get; set; }
        public List<string> Options { get; set; } = new List<string>();
    }

    /// <summary>An image of an item, stored in the Itemimg folder; ImagePath is its URL.</summary>
    public class ObjectImage
    {
        public int ObjectImageID { get; set; }
        public string APMOBJECTID { get; set; }
        public string FileName { get; set; }
        public string ImagePath { get; set; }
        public bool IsDefault { get; set; }
        public int SortOrder { get; set; }
    }

    /// <summary>A document attached to an item; FilePath is its URL.</summary>
    public class ItemAttachment
    {
        public int ItemAttachmentID { get; set; }
        public string APMOBJECTID { get; set; }
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }

    /// <summary>A selling point listed under an item.</summary>
    public class BulletPoint
    {
        public int BulletID { get; set; }
        public string APMOBJECTID { get; set; }
        public string Detail { get; set; }
        public int SortOrder { get; set; }
    }

    /// <summary>A staff comment on an item, not shown on the public site.</summary>
    public class EquipmentInternalComment
    {
        public int EquipmentInternalCommentID { get; set; }
        public string APMOBJECTID { get; set; }
        public string Comment { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    /// <summary>A stage an item can be in (APMOBJSTAGE; 3 and 4 are sold).</summary>
    public class ObjectStatus
    {
        public int APMOBJSTAGE { get; set; }
        public string StatusName { get; set; }
    }
}
