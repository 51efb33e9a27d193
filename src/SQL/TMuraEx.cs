/*
 * Key-value detail row with the same shape as TAOIEx, with FValue allowed up to 200 characters.
 * FParentID carries no configured foreign key.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PG_SERVER2.SQL
{
    [Table("TMuraEx")]
    public class TMuraEx
    {
        [Key]
        public long FID { get; set; }

        public long? FParentID { get; set; }

        public int? FItemIndex { get; set; }

        [StringLength(30)]
        public string FFieldName { get; set; }

        [StringLength(30)]
        public string FFieldExplain { get; set; }

        [StringLength(200)]
        public string FValue { get; set; }
    }
}
