/*
 * Key-value detail row shaped like TAOIEx, but with FValue capped at 50 characters. A longer value
 * makes SaveChanges throw a validation exception before anything is written.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PG_SERVER2.SQL
{
    [Table("TCrimpingEx")]
    public class TCrimpingEx
    {
        [Key]
        public long FID { get; set; }

        public long? FParentID { get; set; }

        public int? FItemIndex { get; set; }

        [StringLength(30)]
        public string FFieldName { get; set; }

        [StringLength(30)]
        public string FFieldExplain { get; set; }

        [StringLength(50)]
        public string FValue { get; set; }
    }
}
