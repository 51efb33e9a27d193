using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PG_SERVER2.SQL
{
    /// <summary>
    /// Overall result row; FParentID presumably links the TAOIEx detail rows, though no relation is
    /// configured for it.
    /// </summary>
    [Table("TAOI")]
    public class TAOI
    {
        /// <summary>
        /// Key by convention, so EF treats FID as database-generated identity and ignores any value
        /// set before saving.
        /// </summary>
        [Key]
        public long FID { get; set; }

        public long? FParentID { get; set; }

        public int? FJudgeMode { get; set; }

        public int? FInspectionMode { get; set; }

        public System.DateTime? FBeginDT { get; set; }

        public System.DateTime? FEndDT { get; set; }

        public double? FTactTime { get; set; }//节拍时间

        /// <summary>
        /// One character only; longer grades fail validation on SaveChanges.
        /// </summary>
        [StringLength(1)]
        public string FGrade { get; set; }//判级

        [StringLength(6)]
        public string FDefectCode1 { get; set; }

        [StringLength(6)]
        public string FDefectCode2 { get; set; }

        public int? FDefectCount { get; set; }//不良数

        [StringLength(10)]
        public string FOptID { get; set; }//操作员

        public System.DateTime? FDT { get; set; }
    }
}
