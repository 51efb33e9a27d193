/*
 * Result row with the same columns as TApp and TAOI: mode flags, begin and end times, tact time, a
 * one-character grade, two defect codes, a defect count and an operator ID. AVIDB has no save
 * method for it, and every column except FID accepts null.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PG_SERVER2.SQL
{
    [Table("TMura")]
    public class TMura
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
