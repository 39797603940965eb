/*
 * Holds one named column statistic with its id and a flag saying whether it is enabled.
 */
namespace Dralevik.GradeBook.Entity.DBEntity
{
    /// <summary>
    /// ColumnStatisticsDB
    /// </summary>
    public class ColumnStatisticsDB
    {
        public int Id { get; set; }
        public string StatisticsName { get; set; }
        public bool isEnabled { get; set; }
    }
}
