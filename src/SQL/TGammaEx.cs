/*
 * Detail row written by SaveTGammaExDB, one named field per row, numbered by FItemIndex. A FValue
 * longer than 50 characters fails validation and the save returns false.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PG_SERVER2.SQL
{
    [Table("TGammaEx")]
    public class TGammaEx
    {
        [Key]
        public long FID { get; set; }

        public long? FParentID { get; set; }

        public int? FItemIndex { get; set; }

        [StringLength(30)]
        public string FFieldName { get; set; }

        [StringLength(30)]
        public string FFieldExplain { get; set; }//解释

        [StringLength(50)]
        public string FValue { get; set; }
    }
}
