/*
 * Names the section, marking period and staff member that a request for all gradebook columns
 * targets.
 */
namespace Dralevik.GradeBook.Entity.GradeBook
{
    /// <summary>
    /// AllColumn Request
    /// </summary>
    public class AllColumnRequest
    {
        public int SectionID { get; set; }
        public int MarkingPeriodID { get; set; }
        public int StaffID { get; set; }
    }
}
