/*
 * Crimping result row with a nullable boolean outcome, an item count, timing and an operator.
 * FOptID is Required, so saving a row whose FOptID is null or empty fails EF validation and
 * nothing is written.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PG_SERVER2.SQL
{
    [Table("TCrimping")]
    public class TCrimping
    {
        [Key]
        public long FID { get; set; }

        public long? FParentID { get; set; }

        public int? FJudgeMode { get; set; }

        public bool? FResult { get; set; }

        public int? FItemCount { get; set; }

        public System.DateTime? FBeginDT { get; set; }

        public System.DateTime? FEndDT { get; set; }

        public double? FTactTime { get; set; }

        [Required]
        [StringLength(10)]
        public string FOptID { get; set; }

        public System.DateTime? FDT { get; set; }
    }
}
