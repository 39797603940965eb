/*
 * Pairs a column setting name with an enabled flag.
 */
namespace Dralevik.GradeBook.Entity.LocalEntity
{
    public class AddColumnModel
    {
        public string columnSettingName { get; set; }
        public bool isEnabled { get; set; }
    }
}
