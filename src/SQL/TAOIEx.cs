/*
 * Key-value detail row: FItemIndex numbers the entries, FFieldName and FFieldExplain label them,
 * and FValue holds up to 200 characters. FParentID is a plain nullable column with no configured
 * relation.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PG_SERVER2.SQL
{
    [Table("TAOIEx")]
    public class TAOIEx
    {
        [Key]
        public long FID { get; set; }

        public long? FParentID { get; set; }

        public int? FItemIndex { get; set; }

        [StringLength(30)]
        public string FFieldName { get; set; }

        [StringLength(30)]
        public string FFieldExplain { get; set; }//解释

        [StringLength(200)]
        public string FValue { get; set; }
    }
}
