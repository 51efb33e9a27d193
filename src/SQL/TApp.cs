/*
 * Result row holding mode flags, begin and end times, tact time, a one-character grade, two
 * six-character defect codes, a defect count and an operator ID of up to ten characters. Every
 * column except FID accepts null, and EF validation on SaveChanges rejects strings longer than
 * their StringLength.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PG_SERVER2.SQL
{
    [Table("TApp")]
    public class TApp
    {
        [Key]
        public long FID { get; set; }

        public long? FParentID { get; set; }

        public int? FJudgeMode { get; set; }

        public int? FInspectionMode { get; set; }

        public System.DateTime? FBeginDT { get; set; }

        public System.DateTime? FEndDT { get; set; }

        public double? FTactTime { get; set; }

        [StringLength(1)]
        public string FGrade { get; set; }

        [StringLength(6)]
        public string FDefectCode1 { get; set; }

        [StringLength(6)]
        public string FDefectCode2 { get; set; }

        public int? FDefectCount { get; set; }

        [StringLength(10)]
        public string FOptID { get; set; }

        public System.DateTime? FDT { get; set; }
    }
}
