/*
 * Gamma result row holding a grade, an item count, begin and end times, tact time and a required
 * operator ID. FOptID must be non-empty and at most ten characters; otherwise validation throws
 * and SaveGammaDB returns false after showing the error.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PG_SERVER2.SQL
{
    [Table("TGamma")]
    public class TGamma
    {
        [Key]
        public long FID { get; set; }

        public long? FParentID { get; set; }

        public int? FJudgeMode { get; set; }

        public int? FInspectionMode { get; set; }

        [StringLength(1)]
        public string FGrade { get; set; }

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
