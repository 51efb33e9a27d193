/*
 * Plain data record: a type, two pattern names with their lv values, and an X range held as
 * fields.
 */
namespace PG_SERVER2
{
    /// <summary>
    /// 通过lv area 查询判断lvA lvB的范围
    /// </summary>
    public class LvJudgeInfo
    {
        public string Type { get; set; }
        public string PatternA { get; set; }
        public string PatternB { get; set; }
        public double LvA { get; set; }
        public double LvB { get; set; }
        public double XMin;
        public double XMax;
    }
}
