/*
 * Holds an assignment category's id and name, plus a status flag.
 */
namespace Dralevik.GradeBook.Entity.LocalEntity
{
    public class AssignmentCategory
    {
        public int CategoryID { get; set; }
        public string Category { get; set; }
        public bool CategoryStatus { get; set; }
    }
}
